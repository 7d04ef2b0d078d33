/*
 * Top-level object that JsonUtility fills from a localization file; items holds one entry per key.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}

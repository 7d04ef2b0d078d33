/*
 * Serializable weighted link to a neighbouring Tile.
 */
using System;
using UnityEngine;

[Serializable]
public class Edge{
    public int weight;
    public Tile  node;
}

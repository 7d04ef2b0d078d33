/*
 * Asset holding each player colour's yard base and blink colours, plus the blink tween duration.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New PlayerYardData", menuName = "PlayerYard Color Data", order = 51)]
public class PlayerYardColors : ScriptableObject
{
    public float mBlinkDuration;
    [SerializeField]
    public Color mRedColor, mGreenColor, mYellowColor, mBlueColor;
    [SerializeField]
    public Color mRedBlinkColor, mGreenBlinkColor, mYellowBlinkColor, mBlueBlinkCOlor; 
}

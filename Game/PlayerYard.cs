/*
 * One colour's yard: its start tile, yard slot tiles and the images for walking out and winning.
 * It maps its colour to a tint from mPlayerYardColors, both to paint the yard image and, through
 * GetPlayerYardColor, for pawn hop effects.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerYard : MonoBehaviour {

	public PlayerColor color;

	public Tile startTile;

	public Tile[] mYardTiles;

    public PlayerYardColors mPlayerYardColors;

    public Image WalkedOut;
    public Image Win;
    public int WinPosition;
    public Text WinPositionText;

    public Image mPlayerYardImg;

	// Use this for initialization
	void Start () {
        ResetPlayerYardColor();
        // WinPosition stays -1 until something else sets it.
        WinPosition = -1;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ResetPlayerYardColor()
    {
        // A colour outside the four cases leaves the image tint unchanged.
        switch (color)
        {
            case PlayerColor.RED:
                mPlayerYardImg.color = mPlayerYardColors.mRedColor;
                break;
            case PlayerColor.GREEN:
                mPlayerYardImg.color = mPlayerYardColors.mGreenColor;
                break;
            case PlayerColor.YELLOW:
                mPlayerYardImg.color = mPlayerYardColors.mYellowColor;
                break;
            case PlayerColor.BLUE:
                mPlayerYardImg.color = mPlayerYardColors.mBlueColor;
                break;
        }
    }

    public Color GetPlayerYardColor()
    {
        switch (color)
        {
            case PlayerColor.RED:
                return mPlayerYardColors.mRedColor;

            case PlayerColor.GREEN:
               return  mPlayerYardColors.mGreenColor;

            case PlayerColor.YELLOW:
                return mPlayerYardColors.mYellowColor;

            case PlayerColor.BLUE:
                return mPlayerYardColors.mBlueColor;

            // Any colour outside the four cases gets the red tint.
            default:
                return mPlayerYardColors.mRedColor;
        }
    } 
}

/*
 * Builds a name-keyed lookup of the child Tile components, then reads the saved color from
 * PlayerPrefs and turns the board so that color takes a fixed position. It then relabels the four
 * player profiles to match and raises BoardLoaded. Integer indices 0 to 3 map to R/G/Y/B and to
 * RED/GREEN/YELLOW/BLUE, and any other index falls back to red.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Board : MonoBehaviour {
    public Dictionary<String, Tile> mTileMap;
    public PlayerYard[] mPlayerYards;
    public GameObject[] mInnerBoundary;
    public PlayerColor mPlayerColor;
    public int[] mPlayerOrder;
    public Sprite[] mComputerImage;
    public PlayerProfile[] mPlayerProfile;
    public event Action BoardLoaded;

    void Start() {
        FillTileMap();

        // GetInt returns 0 when the key was never saved, which selects red.
        mPlayerColor = GetColor(PlayerPrefs.GetInt("PlayerColor"));

        AdjustBoardToPlayer(mPlayerColor);

        // Guarded because the event is null while nothing has subscribed.
        if (BoardLoaded != null)
            BoardLoaded();
    }
    void Update() {  }

    /// <summary>
    /// Fill tile map with all the tiles data from Hierarchy. Key => Tile name.
    /// </summary>
    public void FillTileMap() {
        mTileMap = new Dictionary<string, Tile>();
        foreach(Tile tile in GetComponentsInChildren<Tile>()) {
            // Add throws if two tiles share mTileName, and GetTile throws on an unknown name.
            mTileMap.Add(tile.mTileName, tile);
        }
    }
    public Tile GetTile(String key)
    {
        return mTileMap[key];
    }

    public void AdjustBoardToPlayer(PlayerColor playerColor) {
        // rotate the board
        transform.Rotate(0, 0, (int)playerColor * 90);
        for(int i = 0; i < 4; i++) {
            // Example: for integer color 2, the board turns 180 degrees and profile 3 gets
            // GetColor((2+3)%4), which is green; inner boundaries are turned back by the same
            // angle.
            mPlayerProfile[i].mPlayerProfileColor = GetColor(((int)playerColor + i) % 4);
            mInnerBoundary[i].transform.Rotate(0, 0, -(int)playerColor*90);
        }
    }
    public PlayerYard GetPlayerYard(PlayerColor c) {
        foreach(PlayerYard py in mPlayerYards) {
            if(py.color == c) {
                return py;
            }
        }
        // Null when no yard has the color.
        return null;
    }

    /// <summary>
    /// returns index color in string form
    /// </summary>
    public string GetColorIndex(int index) {
        switch (index) {
            case 0: return "R";
            case 1: return "G";
            case 2: return "Y";
            case 3: return "B";
            default: return "R";
        }
    }

    /// <summary>
    /// returns index color in CustomColor format
    /// </summary>
    public PlayerColor GetColor(int index) {
        switch (index) {
            case 0: return PlayerColor.RED;
            case 1: return PlayerColor.GREEN;
            case 2: return PlayerColor.YELLOW;
            case 3: return PlayerColor.BLUE;
            default: return PlayerColor.RED;
        }
    }
}

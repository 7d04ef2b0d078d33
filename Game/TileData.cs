/*
 * Shared lookup from tile name to Tile, created in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileData : MonoBehaviour {


	public static Dictionary<string, Tile> mTileData;
	// Use this for initialization
	void Awake () {
		
		mTileData = new Dictionary<string, Tile> ();
	}
	
}

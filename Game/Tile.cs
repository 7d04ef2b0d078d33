/*
 * A board square that holds the pawns on it and its edges to neighbouring squares; named tiles
 * register themselves in TileData's lookup in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tile : MonoBehaviour {

	public string mTileName;

	public Edge[] mEdges;

	public Edge[] mBackTrackEdges;

	public TileType mTileType=TileType.NORMAL;

	private ArrayList mPawns;

	public ArrayList Pawns {
		get {
			return mPawns;
		}
	}
	// Use this for initialization
	void Start () {
		mPawns = new ArrayList ();
		if (mTileName != string.Empty) {
			// Dictionary.Add throws if two tiles share a name.
			TileData.mTileData.Add (mTileName, this.gameObject.GetComponent<Tile>());
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void PutPawn(Pawn p)
	{
		mPawns.Add (p);
	}

	public void removePawn(Pawn p)
	{
		mPawns.Remove (p);
	}

	public bool IsEmpty()
	{
		if (mPawns.Count == 0) {
			return true;
		} else {
			return false;
		}
	}
}

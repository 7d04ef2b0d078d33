/*
 * Walks the board's tile graph by following each Tile's edges. Forward moves take the edge whose
 * weight has the moving colour's bit set, backward moves take a tile's backtrack edge regardless
 * of colour, and multi-step walks repeat single moves, returning null once a tile has no matching
 * edge. IsMovePossibleForSteps and PathFromHomeToTile are built on that null result.
 */
using System.Collections;
using UnityEngine;

public class Graph : MonoBehaviour {

    public Tile startTile;

    public Tile endTile;

    public Tile startTile1;
    public Tile endTile1;

    public PlayerColor color;

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Colour c owns bit 3 - (int)c of an edge weight; a colour whose value is 1 tests bit 2, mask
	/// 4.
	/// </summary>
	public int GetBitShiftValForColor(PlayerColor c)
	{
		return 3-(int)c;
	}

    public bool IsMovePossibleForSteps(Tile currentTile, int steps, PlayerColor c)
    {
        Tile stepTile = GetTileAfterSteps(currentTile, c, steps);

        if(stepTile != null)
        {
            return true;
        }
        return false;
    }

    public Tile GetNextTile(Tile currentTile, PlayerColor c)
    {
       return GetNextTile(currentTile, c, PathDirection.FORWARD);
    }

    public Tile GetPreviousTile(Tile currentTile, PlayerColor c)
    {
        return GetNextTile(currentTile, c, PathDirection.BACKWARD);
    }
    
    public Tile GetNextTile(Tile currentTile, PlayerColor c, PathDirection direction)
    {
        Tile nextTile = null;

        if(direction == PathDirection.FORWARD)
        {
            // If several edges match, the last matching one in mEdges is taken; none gives null.
            foreach (Edge e in currentTile.mEdges)
            {
                //masked value
                if ((e.weight & (1 << GetBitShiftValForColor(c))) != 0)
                {
                    nextTile = e.node;
                }
            }
        }
        else
        {
            // Colour is ignored here and the last backtrack edge wins; a tile with no backtrack
            // edges gives null.
            foreach (Edge e in currentTile.mBackTrackEdges)
            {
                nextTile = e.node;
            }
        }

        return nextTile;
    }

    public Tile GetPreviousTileAfterSteps(Tile currentTile, PlayerColor c, int steps)
    {
        return GetTileAfterSteps(currentTile, c, steps, PathDirection.BACKWARD);
    }

	public Tile GetTileAfterSteps(Tile currentTile, PlayerColor c, int steps)
	{
        return GetTileAfterSteps(currentTile, c, steps, PathDirection.FORWARD);
	}

    public Tile GetTileAfterSteps(Tile currentTile, PlayerColor c, int steps, PathDirection direction)
    {
        Tile stepTile = currentTile;

        // Zero steps returns currentTile itself; a null tile ends the walk early and null is
        // returned.
        for (int i = 0; stepTile != null && i < steps; i++)
        {
            stepTile = GetNextTile(stepTile, c, direction);
        }
        return stepTile;
    }

    public void PrintPath(Tile currentTile, Tile endTile, PathDirection direction)
    {
        Tile stepTile = currentTile;
        while (stepTile != null && stepTile != endTile)
        {
            stepTile = GetNextTile(stepTile, color, direction);
            if (stepTile != null)
            {
                RTLog.Log(stepTile);
            }
        }

        if (stepTile != null)
        {
            RTLog.Log("Path found");
        }
        else
            RTLog.Log("Path not found");
    }

    /* from home to current pawn position*/
    public ArrayList PathFromHomeToTile(Pawn pawn)
    {
        // The result runs from the yard's start tile to the pawn's tile inclusive, so a pawn on
        // the start tile gives a one-tile list; null means the forward walk ran out before
        // reaching the pawn.
        ArrayList path = new ArrayList();
        Tile end = pawn.Tile;
        Tile start = pawn.Player.PlayerYard.startTile;
        path.Add(start);
        Tile stepTile = start;
        while(stepTile != null && stepTile != end)
        {
            stepTile = GetNextTile(stepTile, pawn.Player.PlayerYard.color);
            if (stepTile != null)
            {
                path.Add(stepTile);
            }
        }

        if(stepTile != null)
        {
            return path;
        }
        else
            return null;   
    }
}

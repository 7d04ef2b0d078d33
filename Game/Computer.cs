using UnityEngine;
using System.Collections;

/// <summary>
/// AI player: rolls without user input and picks pawns by a fixed priority list.
/// </summary>
public class Computer : Player {

    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }

    public override void RollDice(UnityEngine.GameObject mDiceMesh, long time)
    {
        mDiceMesh.transform.parent.gameObject.SetActive(true);
        // Passes false so the dice manager reports a non-human roll.
        mDice.RollDice(mDiceMesh, false);
    }

    public override bool PromptToChoosePawn(int num)
    {
        // The computer never waits for a pawn choice.
        return false;
    }

    public override Pawn GetPawnToMove(int num)
    {
        //set of pawns to be checked
        ArrayList PawnSet = new ArrayList();

        //if six and has already spined three times
        if (num == 6 && this.mGameManager.mCurrenPlayerSpinCount >= 3)
        {
            //stop altogether
            return null;
        }
        //adding all pawns that have a valid move according to dice number
        foreach (Pawn p in mPawns)
        {
            // Pawns at home or in the yard are skipped here; yard pawns join only on a six.
            if (p.Tile.mTileType != TileType.HOME && p.Tile.mTileType != TileType.YARD_SLOT && IsMovePossibleForPawn(p, num))
            {
                PawnSet.Add(p);
            }
        }

        //adding pawns placed in yard slot 
        if (num == 6)
        {
            foreach (Pawn p in mPawns)
            {
                if (p.Tile.mTileType == TileType.YARD_SLOT)
                {
                    PawnSet.Add(p);
                }
            }
        }
        /* if even one of your pawns cuts adversory this is the best move*/
        //checking if a pawn can cut some other's pawn
        Pawn cutPawn = null;
        foreach (Pawn p in PawnSet)
        {

            // Yard pawns step from their slot tile along the same colour path.
            Tile nextTile = this.GameManager.LudoGame.mGraph.GetTileAfterSteps(p.Tile, mPlayerYard.color, num);
            foreach (Pawn pawn in nextTile.Pawns)
            {
                if (pawn.Player.PlayerYard.color != p.Player.PlayerYard.color)
                {
                    // Break leaves only the inner loop, so the last capturing pawn in the set is
                    // chosen.
                    cutPawn = p;
                    break;
                }
            }
        }
        //returning the cutting pawn
        if (cutPawn != null)
        {
            return cutPawn;
        }

        //getting pawn placed in yard slot
        if (num == 6)
        {
            foreach (Pawn p in PawnSet)
            {
                if (p.Tile.mTileType == TileType.YARD_SLOT)
                {
                    // On a six with no capture, leaving the yard beats every later rule.
                    return p;
                }
            }
        }
        //checking if there are pieces to be cut by other pieces
        bool Block = false;
        Pawn threatenedPawn = null;
        foreach (Pawn p in PawnSet)
        {
            //if not in home column or safe tile
            if (p.Tile.mTileType != TileType.Home_COLUMN && p.Tile.mTileType != TileType.SAFE)
                //this loop is to check if any pawns can cut back
                for (int i = 1; i < 7; i++)
                {
                    // Looks one to six tiles behind for rivals within one roll of this pawn.
                    Tile prevTile = this.GameManager.LudoGame.mGraph.GetPreviousTileAfterSteps(p.Tile, mPlayerYard.color, i);

                    foreach (Pawn pawn in prevTile.Pawns)
                    {
                        if (pawn.Player.PlayerYard.color != p.Player.PlayerYard.color)
                        {
                            // The first threatened pawn is moved to escape.
                            threatenedPawn = p;
                            Block = true;
                            break;
                        }
                    }
                }
            if (Block)
            {
                break;
            }

        }

        if (Block)
        {
            return threatenedPawn;
        }

        //get safe or move towards home
        foreach (Pawn p in PawnSet)
        {
            Tile nextTile = this.GameManager.LudoGame.mGraph.GetTileAfterSteps(p.Tile, mPlayerYard.color, num);
            // Landing on a safe square or home is preferred next.
            if (nextTile.mTileType == TileType.SAFE)
            {
                return p;
            }
            if (nextTile.mTileType == TileType.HOME)
            {
                return p;
            }
        }

        //Avoiding any pieces being cut back, by moving the ahead pieces
        foreach (Pawn p in PawnSet)
        {
            if (p.Tile.mTileType != TileType.Home_COLUMN)
            {
                bool Back = true;
                // Checks only the 6-num tiles behind; e.g. num 4 checks 1 and 2 tiles back.
                for (int i = 1; i < (7 - num); i++)
                {
                    Tile prevTile = this.GameManager.LudoGame.mGraph.GetPreviousTileAfterSteps(p.Tile, mPlayerYard.color, i);

                    foreach (Pawn pawn in prevTile.Pawns)
                    {
                        if (pawn.Player.PlayerYard.color != p.Player.PlayerYard.color)
                        {
                            Back = false;
                        }
                    }
                }

                if (Back)
                {
                    return p;
                }
            }
        }

        //if only one normal pawn, play it
        int normalPawns = 0;
        Pawn tempPawn = null;

        //counting normal pawns
        foreach (Pawn p in PawnSet)
        {
            if (p.Tile.mTileType == TileType.NORMAL)
            {
                normalPawns++;
                tempPawn = p;
            }
        }

        // A single pawn on a normal tile is played outright.
        if (normalPawns == 1)
        {
            return tempPawn;
        }

        //multiple pawns, play the one that has progressed the most
        int toProgress = 0;
        Pawn progressPawn = null;

        foreach (Pawn p in PawnSet)
        {
            // Strictly greater than zero, so pawns with no progress never win here.
            if (p.stepsProgressed > toProgress)
            {
                toProgress = p.stepsProgressed;
                progressPawn = p;
            }
        }
        if (progressPawn != null)
        {
            return progressPawn;
        }
        else
        {
            if (PawnSet.Count > 0)
            {
                // Fallback when no pawn has progressed: the last pawn in the set.
                return (Pawn)PawnSet[PawnSet.Count - 1];
            }
        }

        return null;

    }

    //not used for computer
    public override ArrayList GetPawnsToHighlight(int num)
    {
        return null;
    }

    public override void AnimatePawnHighlight(int num)
    {
    }

    public override void PawnSelected(Pawn p)
    {
    }
}

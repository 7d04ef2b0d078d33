/*
 * Turn logic for a human player's dice and pawn choice. Rolling only shows the dice, plus a turn
 * timer in remote games, without rolling it; pawn choice lists the movable pawns, highlights them
 * and passes the tapped pawn to the game manager. Picking a pawn, or reaching a prompt with no
 * real choice, switches auto-play off.
 */
using UnityEngine;
using System.Collections;

public class Human : Computer
{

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
        // The turn timer is shown only in remote games.
        if (mGameManager is RemoteGameManager)
        {
            AnimateTimer(mPlayerProfile, time);
        }
        mDiceMesh.transform.parent.gameObject.SetActive(true);
    }

    public override bool PromptToChoosePawn(int num)
    {
        //in case of human player
        if (!IsMe)
        {
            // When IsMe is false, true is returned without checking any pawns.
            return true;
        }
        if (mTimerRunning || mGameManager is LocalGameManager)
        {
            // A prompt is needed only when more than one choice remains after GetPawnsToHighlight
            // merges stacked pawns.
            if (GetPawnsToHighlight(num).Count > 1)
            {
                return true;
            }
            else
            {
                if (mAutoPlay)
                {
                    mAutoPlay = false;
                    mPlayerProfile.mBotImage.SetActive(false);
                    GameData.mGameData.GetComponent<ToastMessage>().showToastOnUiThread("Bot mode deactivated");
                }
            }
        }

        return false;
    }

    public override ArrayList GetPawnsToHighlight(int num)
    {
        //set of pawns to be checked
        ArrayList PawnSet = new ArrayList();

        //if six and has already spined three times
        if (num == 6 && this.mGameManager.mCurrenPlayerSpinCount >= 3)
        {
            //stop altogether
            return PawnSet;
        }
        //adding all pawns that have a valid move according to dice number
        foreach (Pawn p in mPawns)
        {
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

        // differentPositions becomes true as soon as two candidates sit on different tiles.
        bool differentPositions = false;
        foreach(Pawn a in PawnSet)
        {
            foreach(Pawn b in PawnSet)
            {
                if (b != a && b.Tile != a.Tile)
                {
                    differentPositions = true;
                    break;
                }
            }

            if (differentPositions)
            {
                break;
            }
        }

        // Example: two pawns stacked on one tile and no others give one candidate, so the player
        // is not asked to choose between identical moves.
        if (!differentPositions && PawnSet.Count > 1)
        {
            Pawn singlePawn = (Pawn)PawnSet[0];
            PawnSet.Clear();
            PawnSet.Add(singlePawn);
        }
        return PawnSet;
    }

    public override void AnimatePawnHighlight(int num)
    {
        foreach (Pawn p in GetPawnsToHighlight(num))
        {
            p.AnimateCircleEffect();
            p.transform.localScale = Vector3.one;
        }
    }

    public override void PawnSelected(Pawn p)
    {
        // Highlights are turned off before the choice is passed on.
        DisablePlayerPawns();

        if (mAutoPlay)
        {
            mAutoPlay = false;
            mPlayerProfile.mBotImage.SetActive(false);
            GameData.mGameData.GetComponent<ToastMessage>().showToastOnUiThread("Bot mode deactivated");
        }
        mGameManager.PawnChosen(p, false);

    }
}

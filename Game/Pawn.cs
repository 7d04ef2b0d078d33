/*
 * A single pawn: its owner, its current tile, its sprite and a highlight ring. AllotSlot moves it
 * between tiles, keeping each tile's pawn list in step, then either snaps it there or animates it
 * through PawnHop. AnimateCircleEffect and DisablePawn turn its clickable highlight on and off,
 * and a click is forwarded to the owning Player.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.U2D;

public class Pawn : MonoBehaviour
{

    public GameObject mPawnImage;

    public GameObject mHighlight;

    public GameObject mChallengeHighlight;

    public bool isUsedInChallenge;

    private Player mPlayer;

    public Player Player
    {
        get
        {
            return mPlayer;
        }
        set
        {
            mPlayer = value;
        }
    }

    private Tile mTile;

    public Tile Tile
    {
        get
        {
            return mTile;
        }
        set
        {
            mTile = value;
        }
    }

    /// <summary>
    /// The computer player reads this to prefer the pawn that has gone furthest.
    /// </summary>
    public int stepsProgressed;

    private Vector3 mRotVector;

    public SpriteAtlas mSpriteAtlas;

    // Use this for initialization
    void Start()
    {
        isUsedInChallenge = false;
        mChallengeHighlight.SetActive(false);

        DOTween.Init();
        mHighlight.SetActive(false);
        mRotVector = new Vector3(0, 0, 360);
        DisablePawn();
        // Player must be set before Start runs; only pawns whose owner IsMe get a click listener.
        if (mPlayer.IsMe)
        {
            GetComponent<Button>().onClick.AddListener(PawnSelected);
        }

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetPawnColor(PlayerYard mPlayerYard)
    {
        switch (mPlayerYard.color)
        {
            case PlayerColor.RED:
                mPawnImage.GetComponent<SpriteRenderer>().sprite = mSpriteAtlas.GetSprite("Pawn_Red");
                break;
            case PlayerColor.GREEN:
                mPawnImage.GetComponent<SpriteRenderer>().sprite = mSpriteAtlas.GetSprite("Pawn_Green");
                break;
            case PlayerColor.YELLOW:
                mPawnImage.GetComponent<SpriteRenderer>().sprite = mSpriteAtlas.GetSprite("Pawn_Yellow");
                break;
            case PlayerColor.BLUE:
                mPawnImage.GetComponent<SpriteRenderer>().sprite = mSpriteAtlas.GetSprite("Pawn_Blue");
                break;
        }
    }

    public void SetPosition(Vector2 pos)
    {
        transform.position = pos;
    }

    public void AllotSlot(Tile s)
    {
        AllotSlot(s, MoveType.NONE);
    }

    public void AllotSlot(Tile s, MoveType type)
    {
        // The pawn leaves its old tile's list before joining the new one, so it is never counted
        // on two tiles; the lists change at once, before any hop or slide finishes.
        if (mTile != null)
        {
            mTile.removePawn(this);
        }
        s.PutPawn(this);
        mTile = s;
        if (type == MoveType.HOP)
        {
            GetComponent<PawnHop>().Hop(s.gameObject.transform, mPlayer.PlayerYard.GetPlayerYardColor());
        }
        else if (type == MoveType.SLIDE)
        {
            GetComponent<PawnHop>().Slide(s.gameObject.transform, mPlayer.PlayerYard.GetPlayerYardColor());
        }
        else
        {
            SetPosition(s.gameObject.transform.position);
        }
    }

    public void AnimateCircleEffect()
    {
        GetComponent<Button>().interactable = true;
        mHighlight.SetActive(true);
        // Spins the ring a full turn each second without end; the shared id lets DisablePawn stop
        // it.
        mHighlight.transform.DORotate(mRotVector, 1, RotateMode.WorldAxisAdd).SetEase(Ease.Linear).SetLoops(-1).SetId("PawnHighlight");
    }

    public void PawnSelected()
    {
        mPlayer.PawnSelected(this);
    }

    public void DisablePawn()
    {
        // Killing by id stops the spin on every pawn using that id, not only this one.
        DOTween.Kill("PawnHighlight", false);
        mHighlight.SetActive(false);
        GetComponent<Button>().interactable = false;
    }
}

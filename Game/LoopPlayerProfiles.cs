/*
 * Shows one player's profile inside a looping vertical scroll view whose size and update overrides
 * all defer to LoopVerticalScrollRect. In multiplayer, Start hides the add button and coin effect,
 * calls SrollToCell(0, 1000) and clears endMovement. SetPlayerDetails sets endMovement again
 * before filling in the name and photo. ResetPlayerDetails returns the view to the guest name and
 * default images. While enabled, the room's MoveToGameRoom event starts the coin effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoopPlayerProfiles : LoopVerticalScrollRect
{
	public GameObject mPlayerName;
	public string rdsid;
    public Button AddButton;
    public EchoEffect mCoinEffect;
    /// <summary>
    /// True once a player's details are set. It decides whether a null sprite is ignored or
    /// restores default images.
    /// </summary>
    public bool isFilled;
    RtWWW mWww;

	protected override float GetSize(RectTransform item)
	{
		return base.GetSize (item);
	}


	protected override float GetDimension(Vector2 vector)
	{
		return base.GetDimension (vector);
	}

	protected override Vector2 GetVector(float value)
	{
		return base.GetVector (value);		
	}


	protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
	{
		return base.UpdateItems (viewBounds,contentBounds);
	}

    protected override void Awake()
    {
        base.Awake();
        isFilled = false;
    }

    void Start()
    {
        if(GameData.mGameData.mGameType == GameType.MultiPlayer)
        {
            if (AddButton != null)
            {
                AddButton.gameObject.SetActive(false);
            }
            mCoinEffect.gameObject.SetActive(false);
            SrollToCell(0, 1000);
            // Cleared after SrollToCell; KillCoroutine sets it back to true.
            endMovement = false;
        }
        if(GameData.mGameData.mGameType == GameType.PlayWithFriends)
        {
            AddButton.gameObject.SetActive(true);
        }
    }

    private void OnEnable()
    {
        GameRoom.mGameRoom.MoveToGameRoom += StartCoinEffect;
    }

    private void OnDisable()
    {
        if (mWww != null)
        {
            mWww.cancel();
        }
        GameRoom.mGameRoom.MoveToGameRoom -= StartCoinEffect;
    }

    public void KillCoroutine()
    {
        endMovement = true;
    }

    public void SetPlayerDetails(PlayerInfo pinfo)
	{
        // Stops the scroll movement before the player's details are shown.
        KillCoroutine();
        isFilled = true;
		mPlayerName.GetComponent<DynamicTextTeset> ().staticBmpCreated (pinfo.playerName);
		rdsid = pinfo.rdsid;
		// A null or empty URL keeps the current pictures; otherwise the photo arrives later
		// through CreateSpriteFromTexture.
		if (pinfo.ImageUrl == null || pinfo.ImageUrl == string.Empty) {
			return;
		}		
			mWww = new RtWWW (pinfo.ImageUrl, this.CreateSpriteFromTexture, this);
			StartCoroutine(mWww.fetchImage());

	}

    public void ResetPlayerDetails()
    {
        isFilled = false;
        mPlayerName.GetComponent<DynamicTextTeset>().staticBmpCreated("Guest!123");
        // isFilled is already false, so the null sprite makes every cell fall back to its first
        // random image.
        CreateSpriteFromTexture(null);
    }

	/// <summary>
	/// Applies a fetched sprite to every child cell's ScrollIndexCallback1. A null sprite (a failed
	/// fetch) leaves a seated player's pictures in place; after ResetPlayerDetails it puts back each
	/// cell's default image.
	/// </summary>
	private void CreateSpriteFromTexture(Sprite sprite)
	{
        if (sprite == null && isFilled) {
			return;
		}
		for (int i=0;i<content.childCount;i++){			
            content.GetChild(i).GetComponent<ScrollIndexCallback1>().playerImage = sprite == null ? 
                                            content.GetChild(i).GetComponent<ScrollIndexCallback1>().randomImages[0] : sprite;
            content.GetChild (i).GetComponent<ScrollIndexCallback1> ().SetPlayerImage ();
		}
	}

    void StartCoinEffect()
    {
        mCoinEffect.gameObject.SetActive(true);
        StartCoroutine(mCoinEffect.StartAnimation());
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A cell of the player reel (LoopPlayerProfiles). While the reel rolls it shows a random face;
/// once a player is found it shows that player's picture.
/// </summary>
public class ScrollIndexCallback1 : MonoBehaviour
{
	public Sprite playerImage;
	public Sprite[] randomImages;

	void ScrollCellIndex (int idx)
	{
		if (playerImage != null) {
			SetPlayerImage ();
		} else if (randomImages != null && randomImages.Length > 0) {
			GetComponentInChildren<Image> (true).sprite = randomImages [Random.Range (0, randomImages.Length)];
		}
		gameObject.name = idx.ToString ();
	}

	/// <summary>
	/// Shows playerImage on the cell's Image (its own, or else its first child's).
	/// </summary>
	public void SetPlayerImage ()
	{
		GetComponentInChildren<Image> (true).sprite = playerImage;
	}
}

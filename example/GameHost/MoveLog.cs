using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's text view of the board (a player would see it on the screen): prints each finished pawn
/// move with the owner's profile name and the tile, e.g. "PAWN: You 1 -> R1" or "PAWN: amir 1 -> Y5".
/// </summary>
public class MoveLog : MonoBehaviour
{
    void OnEnable() => MovePawnState.Instance.PawnMoved += Print;

    void OnDisable() => MovePawnState.Instance.PawnMoved -= Print;

    static void Print(Pawn pawn) =>
        Settings.Output("PAWN: " + pawn.Player.mPlayerProfile.mPlayerName.GetComponent<Text>().text + " " + (pawn.Player.Pawns.IndexOf(pawn) + 1) + " -> " + pawn.Tile.mTileName);
}

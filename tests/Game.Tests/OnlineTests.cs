using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : RoomTest
{
    PlayerData Me => GameData.mGameData.mPlayerData;

    [Fact]
    public void TwoPlayersOfOneFeeMeetAndPlayTheServersTurnsAndTheOneLeftWins()
    {
        StompPlayer friend = Friend("amir");
        friend.Join(1000, false, false);
        Until(() => friend.Last("JOINED") != null);
        Connect("MultiPlayerButton");
        Run("click TwoPlayersToggle", "click RoomCostUp", "click PlayButton");
        Assert.Equal(4000, Me.mPlayerChips);
        Until(() => In("PlayerMatchingScene"));
        Until(() => Get<Text>("Seat1/Name").text == "amir");
        Until(() => In("GameScene"));

        int last = 0;
        Player mine = null, theirs = null;
        Until(() => {
            friend.PlayTurn(ref last);
            if (Get<Button>("DiceButton").interactable) Run("click DiceButton", "wait 1", "click Pawn(Clone)");
            if (Game?.mPlayers == null) return false;
            mine = (Player)Game.mPlayers[0];
            theirs = (Player)Game.mPlayers[1];
            return friend.Pawns != null && friend.Pawns.Any(t => t[1] != 'Y') && Game.GameManager.CurrentPlayer == mine
                && theirs.Pawns.Select(p => Game.GameManager.ChangeClientTileNameToServerBoard(p.Tile.mTileName)).SequenceEqual(friend.Pawns);
        }, 60);
        int[] drawn = friend.All("SPIN").Select(m => (int)m["sn"]).ToArray();
        int[] shown = Output.Where(l => l.Contains("dice rolled num")).Select(l => int.Parse(l.Split(':').Last().Trim())).ToArray();
        Assert.Equal(drawn, shown.Take(drawn.Length));

        friend.Send("DISCONNECT", new System.Text.Json.Nodes.JsonObject());
        Until(() => Find("GameOverPanel") != null && Get<Text>("Header").text == "VICTORY!");
        Assert.Equal(1, mine.PlayerYard.WinPosition);
        Assert.Equal("2000", Get<Text>("ChipsWon").text);
        Assert.Equal(6000, Me.mPlayerChips);
    }
}

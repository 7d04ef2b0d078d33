/*
 * Drives the play-with-friends flow from this client's screens, with StompPlayer friends joining
 * the same room through the server. The tests cover the creator's room code and share intent, who
 * gets the Play button, when the entry fee is taken, chat shown on the right profile and dropped
 * while paused, a room that starts by itself at four players, and refusals for too few chips or an
 * unknown code. Each step waits with Until for the scene, text or message it needs, so the asserts
 * rely on the order in which the room fills.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FriendsTests : RoomTest
{
    bool Shown(string name) => Find(name) != null;

    [Fact]
    public void AFriendJoinsByTheSharedCodeTheCreatorStartsAndChatShowsOnTheSendersProfile()
    {
        Connect("PlayWithFriendsButton");
        // Raising the cost once before Play makes this room's fee 1000; the JOINED message and the
        // drop from 5000 to 4000 chips confirm it later.
        Run("click CreateRoomCostUp", "click PlayButton");
        Until(() => In("PlayerMatchingScene") && Get<Text>("RoomCode").text != "");
        string code = Get<Text>("RoomCode").text;
        // The code shown to the player must be the name GameRoom holds for the room.
        Assert.Equal(code, GameRoom.mGameRoom.mName);
        Assert.False(Shown("PlayButton"));
        Run("click ShareCodeButton");
        Assert.Contains(Output, l => l.StartsWith("INTENT: ") && l.Contains("Your Cludo Private Online Multiplayer Code is :" + code));

        StompPlayer friend = Friend("amir");
        friend.Join(0, true, true, code);
        Until(() => Shown("PlayButton") && TextOf("Seat1/Name") == "amir");
        // Chips are still 5000 with the friend seated, so the fee is not taken until the game
        // starts.
        Assert.Equal(5000, Me.mPlayerChips);
        Run("click PlayButton");
        Until(() => In("GameScene") && Game.GameManager?.CurrentPlayer != null);
        Assert.Equal(1000, friend.Last("JOINED")["p"]["fee"].GetValue<long>());
        Assert.Equal(4000, Me.mPlayerChips);

        // A text from here shows on this player's profile, an emoji from the friend on the friend's.
        Run("click ChatMessage2");
        Until(() => Find("Profile0/ChatMessage") != null && friend.Last("CHAT") != null);
        Assert.Equal("Well played!", Get<Text>("Profile0/ChatMessage/ChatText").text);
        Assert.False(Shown("ChatButton"));   // while this player's own message shows
        // The ChatMessage2 button sends a text chat whose m index is 2.
        Assert.Equal(("text", 2), ((string)friend.Last("CHAT")["type"], (int)friend.Last("CHAT")["m"]));
        friend.Send("CHAT", new JsonObject { ["type"] = "emoji", ["m"] = 1, ["lvl"] = 0 });
        PlayerProfile theirs = ((Player)Game.mPlayers[1]).mPlayerProfile;
        Until(() => theirs.mEmojiMessage.activeSelf);
        Assert.Equal(1, theirs.mAnimator.GetInteger("Id"));
        // After 5.5 s both messages must have gone and the chat button must be back.
        Run("wait 5.5");
        Assert.False(theirs.mEmojiMessage.activeSelf || Shown("Profile0/ChatMessage"));
        Assert.True(Shown("ChatButton"));

        // Chat that comes while the game is paused is dropped.
        Run("pause");
        friend.Send("CHAT", new JsonObject { ["type"] = "text", ["m"] = 0, ["lvl"] = 0 });
        // The client reports that the chat came in while paused, and after resuming the friend's
        // text must not show.
        Until(() => Printed("received during pause : true"));
        Run("resume", "wait 1");
        Assert.False(theirs.mChatMessage.activeSelf);
    }

    [Fact]
    public void ACreatorWithoutEnoughChipsIsRefusedBeforeAnythingIsSentAndACodeNotOpenIsTold()
    {
        Connect("PlayWithFriendsButton");
        // With 400 chips the player cannot pay the creation fee, so the toast appears and no JOIN
        // is ever logged.
        Me.mPlayerChips = 400;
        Run("click PlayButton", "wait 0.5");
        Assert.Contains("TOAST: Not Enough Chips To Create Room.", Output);
        Assert.False(Logged("JOIN"));

        Me.mPlayerChips = 5000;
        // An unknown code must give the invalid or expired toast and leave the player on the game
        // selection scene.
        Run("click JoinToggle", "type RoomCode ZZZZZZ", "click PlayButton");
        Until(() => Printed("TOAST: ROOM CODE INVALID / EXPIRED"));
        Assert.True(Logged("no open room ZZZZZZ, NOTFOUND"));
        Assert.True(In("GameSelectionScene"));
    }

    [Fact]
    public void AJoinerGetsNoPlayButtonAndTheRoomStartsByItselfAtFour()
    {
        StompPlayer amir = Friend("amir"), bea = Friend("bea"), chen = Friend("chen");
        // amir creates a room with a fee of 500, and the code to join it is read from the n field
        // of his JOINED reply.
        amir.Join(500, true, true);
        Until(() => amir.Last("JOINED") != null);
        string code = (string)amir.Last("JOINED")["n"];

        Connect("PlayWithFriendsButton");
        Run("click JoinToggle", "type RoomCode " + code, "click PlayButton");
        Until(() => In("PlayerMatchingScene") && TextOf("Seat1/Name") == "amir");
        Assert.Equal(code, Get<Text>("RoomCode").text);
        bea.Join(0, true, true, code);
        Until(() => TextOf("Seat2/Name") == "bea");
        // Only the creator starts a room, so a joiner never gets the Play button.
        Assert.False(Shown("PlayButton"));

        chen.Join(0, true, true, code);
        Until(() => Logged("ignored START of " + Me.mPlayerName));   // sent by itself at four; the server had begun
        Until(() => In("GameScene") && Game.mPlayers?.Count == 4);
        // The fee of 500 is taken once the room starts: 5000 - 500 = 4500.
        Assert.Equal(4500, Me.mPlayerChips);
    }
}


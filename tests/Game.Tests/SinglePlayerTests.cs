/*
 * Tests play single-player Ludo games from the home screen with a fixed seed and then step engine
 * frames until a wanted game state is reached. The helpers read LudoGame and its GameManager from
 * the scene, where seat 0 is the human. Waiting is true when that player is current and the state
 * machine waits for a roll. Until advances frames of Host.FrameTime for at most a set amount of
 * game time. Tests force dice through SpinNumber and place pawns with AllotSlot on tiles named by
 * colour letter and number, with "H" as home. They check moves, captures, the computer's choice of
 * pawn, ranking and chip payouts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SinglePlayerTests : HostTest
{
    // A seed whose two-player game the human (tapping its first highlighted pawn) wins.
    const int Seed = 36;

    public SinglePlayerTests()
    {
        // The seed is set before any Start, so the dice and the computer's play repeat in every
        // test.
        Settings.Seed = Seed;
    }

    /// <summary>
    /// This is looked up on each use because the game object only exists once Play has started a
    /// match.
    /// </summary>
    LudoGame Game => UnityEngine.Object.FindObjectOfType<LudoGame>();
    GameManager Manager => Game.GameManager;
    Player Human => (Player)Game.mPlayers[0];
    Player Computer(int seat) => (Player)Game.mPlayers[seat];
    Tile Tile(string name) => Game.mBoard.GetTile(name);

    /// <summary>From the home screen: Single Player, a colour, a player count, Play; then the first turn.</summary>
    void Play(string colour, int players)
    {
        Start("HomeScene");
        // Any count other than 2 picks the four-player toggle. The method returns once the human
        // may make the first roll.
        Run("click SinglePlayerButton", "click " + colour + "Toggle", "click " + (players == 2 ? "Two" : "Four") + "PlayersToggle", "click PlayButton");
        Until(() => Waiting(Human));
    }

    bool Waiting(Player player) => Manager.CurrentPlayer == player && Manager.GetCurrentState() == WaitForRollState.Instance;

    void Until(Func<bool> done, float seconds = 20)
    {
        // Game time rather than real time advances. With the default 20 s and Host.FrameTime per
        // frame, the loop stops at the deadline and the final assert fails the test if the
        // condition was never met.
        for (float t = 0; !done() && t < seconds; t += Host.FrameTime) EngineLoop.Frame(Host.FrameTime);
        Assert.True(done());
    }

    [Fact]
    public void ASinglePlayerGameIsPlayedFromTheHomeScreenToTheGameOverPanel()
    {
        Play("Blue", 2);
        Assert.Equal(PlayerColor.BLUE, Game.mBoard.mPlayerColor);
        Assert.Equal(PlayerColor.GREEN, Computer(1).PlayerYard.color);
        // Find returns null for the empty seats, which converts to false, so a two-player game
        // shows no profiles at seats 1 and 3.
        Assert.False(Find("Profile1") || Find("Profile3"));
        Assert.True(Get<Button>("DiceButton").interactable);

        // At most 150 turns are played, each clicking the dice and then the first pawn that can
        // move. With seed 36 the human reaches the game-over panel within them.
        for (int i = 0; i < 150 && !Find("GameOverPanel"); i++) {
            Run("click DiceButton", "wait 1", "click Pawn(Clone)", "wait 4");
        }

        Assert.Same(GameOverState.Instance, Manager.GetCurrentState());
        Assert.Equal(1, Human.PlayerYard.WinPosition);
        // A WinPosition of -1 marks a player who never finished.
        Assert.Equal(-1, Computer(1).PlayerYard.WinPosition);
        Assert.Equal("1", Get<Text>("BlueYard/Win/WinPosition").text);
        Assert.Equal("VICTORY!", Get<Text>("Header").text);
        Assert.Equal("500", Get<Text>("ChipsWon").text);
        Assert.Equal("PlayerPicture", Get<Image>("Place1/Picture").sprite.name);
        Assert.Equal("Computer2", Get<Image>("Place2/Picture").sprite.name);
        Assert.Equal(1, GameData.mGameData.mPlayerData.mCludoData.mWinsVsComputer);
        Assert.True(GameData.mGameData.mPlayerData.mPlayerXp > 10);
        Assert.Contains("\\u0022mPlayerChips\\u0022:5500", File.ReadAllText(Path.Combine(DataFolder, "playerprefs.json")));

        Run("click HomeButton", "wait 0.5");
        Assert.Equal("5500", Get<Text>("PlayerChips").text);
    }

    [Fact]
    public void ASixBringsAPawnOutAndRollsAgainAndTheThirdSixPassesTheTurn()
    {
        Play("Red", 2);
        // This forces the human's rolls to be 6 from now on.
        Human.SpinNumber = 6;
        Run("click DiceButton", "wait 1");
        Assert.Equal(3, Human.Pawns.Count(p => p.GetComponent<Button>().interactable));

        Run("click Pawn(Clone)");
        Until(() => Waiting(Human));
        // The first six brings the first pawn out onto R1, and the bonus roll's six then moves it
        // six tiles to R7.
        Assert.Equal("R1", Human.Pawns[0].Tile.mTileName);

        Run("click DiceButton", "wait 1", "click Pawn(Clone)");
        Until(() => Waiting(Human));
        Assert.Equal("R7", Human.Pawns[0].Tile.mTileName);
        Run("wait 0.5");
        Assert.Null(Find("HopEffect(Clone)"));   // each hop's burst is gone

        // The third six in a row moves nothing: the turn passes to the computer, and the other
        // pawns stay in their yard slots.
        Run("click DiceButton");
        Until(() => Manager.CurrentPlayer == Computer(1));
        Assert.Equal("R7", Human.Pawns[0].Tile.mTileName);
        Assert.All(Human.Pawns.Skip(1), p => Assert.Equal(TileType.YARD_SLOT, p.Tile.mTileType));
    }

    [Fact]
    public void ACaptureOnANormalTileSendsThePawnHomeAndRollsAgainButNotOnASafeTile()
    {
        Play("Red", 2);
        Player computer = Computer(1);
        Pawn mine = Human.Pawns[0], theirs = computer.Pawns[0];
        // The human's pawn is three tiles behind the computer's, so a forced 3 lands it on R6.
        mine.AllotSlot(Tile("R3"));
        theirs.AllotSlot(Tile("R6"));
        Human.SpinNumber = 3;

        Run("click DiceButton");
        // The capture sends the computer's pawn to its first yard tile, adds one to the capture
        // count and gives the human another roll.
        Until(() => theirs.Tile.mTileType == TileType.YARD_SLOT && Waiting(Human));
        Assert.Same(Tile("R6"), mine.Tile);
        Assert.Same(computer.PlayerYard.mYardTiles[0], theirs.Tile);
        Assert.Equal(1, GameData.mGameData.mPlayerData.mCludoData.mPawnCaptured);

        // R9 is a safe star: both pawns stay, and the turn passes.
        theirs.AllotSlot(Tile("R9"));
        Run("click DiceButton");
        Until(() => Manager.CurrentPlayer == computer);
        Assert.Same(Tile("R9"), mine.Tile);
        Assert.Same(Tile("R9"), theirs.Tile);
    }

    [Fact]
    public void OnlyItsOwnColourEntersAHomeColumnAndOvershootingHomeIsNoMove()
    {
        Play("Red", 2);
        Player computer = Computer(1);
        Pawn mine = Human.Pawns[0], theirs = computer.Pawns[0];
        mine.AllotSlot(Tile("B10"));
        theirs.AllotSlot(Tile("B10"));
        // Both players start on the same tile with the same forced 4, so only their colours decide
        // where they end up.
        Human.SpinNumber = computer.SpinNumber = 4;

        // B12 is red's last main-track tile: red turns into its column, yellow goes on.
        Run("click DiceButton");
        Until(() => Waiting(Human));
        Assert.Equal("R21", mine.Tile.mTileName);
        Assert.Equal("R1", theirs.Tile.mTileName);

        // From R21 home is four steps away, so a 5 overshoots: the pawn stays and the turn passes,
        // while a 4 later lands it on RH.
        Human.SpinNumber = 5;
        Run("click DiceButton");
        Until(() => Manager.CurrentPlayer == computer);
        Assert.Equal("R21", mine.Tile.mTileName);

        Until(() => Waiting(Human));
        Human.SpinNumber = 4;
        Run("click DiceButton");
        Until(() => mine.Tile.mTileName == "RH" && Waiting(Human));
    }

    [Fact]
    public void TheComputerPrefersACaptureThenLeavingTheYardOnASixThenEscapingAThreat()
    {
        Play("Red", 2);
        Player computer = Computer(1);
        Pawn ahead = computer.Pawns[0], other = computer.Pawns[1], mine = Human.Pawns[0];
        // GetPawnToMove is called directly, so no dice are rolled. Each case sets where the
        // human's pawn stands relative to the computer's pawns.
        ahead.AllotSlot(Tile("Y5"));
        other.AllotSlot(Tile("B2"));

        mine.AllotSlot(Tile("Y11"));
        // With the human's pawn on Y11, a 6 from Y5 captures it, and capturing comes first.
        Assert.Same(ahead, computer.GetPawnToMove(6));

        mine.AllotSlot(Tile("Y3"));
        // With no capture possible, a 6 takes a yard pawn out, while a 3 moves the pawn that has
        // the human's pawn close behind it on Y3.
        Assert.Same(computer.Pawns[2], computer.GetPawnToMove(6));
        Assert.Same(ahead, computer.GetPawnToMove(3));

        // Now the other pawn has a rival close behind it: that one runs.
        mine.AllotSlot(Tile("B1"));
        Assert.Same(other, computer.GetPawnToMove(3));
    }

    [Fact]
    public void TheGameEndsWhenAllButOneAreHomeWithRanksAndWinChips()
    {
        Play("Red", 4);
        foreach (Player player in Game.mPlayers) {
            string letter = Game.mBoard.GetColorIndex((int)player.PlayerYard.color);
            // Each player's first pawn sits on its colour's tile 24 and the rest are already home,
            // so a forced roll of 1 finishes a player in one move.
            for (int i = 0; i < player.Pawns.Count; i++) player.Pawns[i].AllotSlot(Tile(letter + (i == 0 ? "24" : "H")));
            player.SpinNumber = 1;
        }

        Run("click DiceButton");
        Until(() => Human.PlayerYard.WinPosition == 1);
        Assert.Equal(500, Manager.GetWinChips());
        // At rank 1 a 100-chip room pays 200, 200 and 300 with 2, 3 and 4 players; at rank 2 it
        // pays 0, 100 and 100.
        Assert.Equal(new long[] { 200, 200, 300 }, RoomPayouts());
        Until(() => Computer(1).PlayerYard.WinPosition == 2);
        Assert.Equal(new long[] { 0, 100, 100 }, RoomPayouts());

        Until(() => Manager.GetCurrentState() == GameOverState.Instance);
        // The game ends once all but one player are home, so the last computer keeps rank -1 and
        // its pawn stays on B24.
        Assert.Equal(new[] { 1, 2, 3, -1 }, Game.mPlayers.Cast<Player>().Select(p => p.PlayerYard.WinPosition));
        Assert.Equal("B24", Computer(3).Pawns[0].Tile.mTileName);
        Run("wait 0.5");
        Assert.Equal("VICTORY!", Get<Text>("Header").text);
        Assert.Equal("500", Get<Text>("ChipsWon").text);
        Assert.Equal("Computer3", Get<Image>("Place4/Picture").sprite.name);
        // Only the human's 500 single-player win is credited on top of the 5000 start.
        Assert.Equal(5500, GameData.mGameData.mPlayerData.mPlayerChips);
    }

    /// <summary>What a room of 100 chips would pay the rank just reached, with 2, 3 and 4 players.</summary>
    long[] RoomPayouts()
    {
        // This switches to a multiplayer room for the check only. ToArray runs the lazy Select
        // before the game type and the four-player count are restored for the running game.
        GameData.mGameData.mGameType = GameType.MultiPlayer;
        GameData.mGameData.mRoomEntry = 100;
        long[] payouts = new[] { 2, 3, 4 }.Select(n => { PlayerPrefs.SetInt("PlayerCount", n); return Manager.GetWinChips(); }).ToArray();
        GameData.mGameData.mGameType = GameType.SinglePlayer;
        PlayerPrefs.SetInt("PlayerCount", 4);
        return payouts;
    }
}

using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChallengeTests : HostTest
{
    // The seed of example/scripts/challenges.txt: the human's first roll is a 4.
    const int Seed = 36;

    public ChallengeTests()
    {
        Settings.Seed = Seed;
    }

    LudoGame Game => UnityEngine.Object.FindObjectOfType<LudoGame>();
    ChallengeManager Challenges => Game.mChallengeManager;
    Player Human => (Player)Game.mPlayers[0];
    Player Rival => (Player)Game.mPlayers[1];
    Tile Tile(string name) => Game.mBoard.GetTile(name);
    Tile RivalTile(string number) => Tile(Game.mBoard.GetColorIndex((int)Rival.PlayerYard.color) + number);
    int Said(string line) => Output.Count(l => l == line);

    /// <summary>Red against one computer, from the home screen to the human's first roll.</summary>
    void Play()
    {
        Start("HomeScene");
        Run("click SinglePlayerButton", "click RedToggle", "click TwoPlayersToggle", "click PlayButton");
        UntilHumanRolls();
    }

    void Until(Func<bool> done, float seconds = 20)
    {
        for (float t = 0; !done() && t < seconds; t += Host.FrameTime) EngineLoop.Frame(Host.FrameTime);
        Assert.True(done());
    }

    void UntilHumanRolls() =>
        Until(() => Game.GameManager.CurrentPlayer == Human && Game.GameManager.GetCurrentState() == WaitForRollState.Instance);

    /// <summary>Rolls the human's dice and waits for the panel's offer.</summary>
    void RollAndOffer(int number)
    {
        int spins = Game.GameManager.mCurrenPlayerSpinCount;
        Human.SpinNumber = number;
        Run("click DiceButton");
        Until(() => Game.GameManager.mCurrenPlayerSpinCount != spins && Find("0/TakeButton"));
    }

    /// <summary>Taps the take button of the panel's cell for that challenge.</summary>
    void Take(string key)
    {
        int index = ChallengePanel.mChallenges.IndexOf(Challenges.mChallenges[key]);
        Assert.True(index >= 0, key + " is not offered");
        Run("click " + index + "/TakeButton");
        Assert.Same(Challenges.mChallenges[key], Challenges.GetCurrentChallenge());
    }

    bool Shown(string mark) => Find(mark) != null;

    /// <summary>The keys of the challenges offered for the board as it stands.</summary>
    string[] Offered()
    {
        var offered = Challenges.GetAvailableChallenges();
        return Challenges.mChallenges.Where(kv => offered.Contains(kv.Value)).Select(kv => kv.Key).ToArray();
    }

    [Fact]
    public void AChallengeTakenFromThePanelIsTimedRecordedJudgedRewardedAndEnded()
    {
        Play();
        Run("click DiceButton", "wait 1");
        Assert.Equal("Four Rolls Challenge", Get<Text>("ChallengePanel/Content/0/ChallengeName").text);

        Run("click 0/TakeButton", "wait 5");
        Assert.Equal(1, Said("DEVICE: StartRecording()"));
        Assert.Null(Find("ChallengePanel"));
        Assert.Equal("4Rolls_in_a_turn", Get<Image>("ChallengeTimer/ChallengeImage").sprite.name);
        Assert.InRange(Get<Image>("TimerFill").fillAmount, 0.85f, 0.95f);

        // Only the human's own rolls count: the computer's two rolls between do not win it.
        PlayerData data = GameData.mGameData.mPlayerData;
        float xp = data.mPlayerXp;
        long sp = data.mPlayerSp;
        for (int roll = 2; roll <= 4; roll++) {
            UntilHumanRolls();
            Assert.NotNull(Challenges.GetCurrentChallenge());
            Human.SpinNumber = 3;
            Run("click DiceButton", "wait 1");
        }
        Until(() => Shown("ChallengeWon"));
        Assert.Equal(1, Said("DEVICE: StopRecording(#4Rolls)"));
        Assert.Null(Challenges.GetCurrentChallenge());
        Assert.Equal(xp + 5, data.mPlayerXp);
        Assert.Equal((xp + 5).ToString(), Get<Text>("XpValue").text);
        Assert.Equal(sp + 5, data.mPlayerSp);
        Assert.Equal("+5", Get<Text>("SpValue").text);
        Run("wait 2");
        Assert.False(Shown("ChallengeWon") || Shown("ChallengeTimer"));

        // The pause of the recording request is forgiven; a later pause fails the challenge.
        UntilHumanRolls();
        RollAndOffer(3);
        Take(ChallengeManager.FOURROLLSCHALLENGE);
        Run("pause", "resume", "wait 1");
        Assert.NotNull(Challenges.GetCurrentChallenge());
        Run("pause", "resume", "wait 0.5");
        Assert.True(Shown("ChallengeLost"));
        Assert.Equal(2, Said("DEVICE: StopRecording(#4Rolls)"));

        // Game over ends a running challenge: the human's last pawn comes home with a 1.
        Run("wait 2");
        UntilHumanRolls();
        foreach (Pawn pawn in Human.Pawns) pawn.AllotSlot(Tile(pawn == Human.Pawns[0] ? "R24" : "RH"));
        RollAndOffer(1);
        Take(ChallengeManager.FOURROLLSCHALLENGE);
        Until(() => Game.GameManager.GetCurrentState() == GameOverState.Instance);
        Until(() => Shown("ChallengeLost"));
        Assert.Equal(3, Said("DEVICE: StopRecording(#4Rolls)"));
    }

    [Fact]
    public void TheChallengesOfferedFollowTheBoardAndTheRoll()
    {
        Play();
        Pawn mine = Human.Pawns[0], theirs = Rival.Pawns[0];
        // Before any roll: neither Four Rolls nor Magic Sequence; after one, Four Rolls.
        Assert.Empty(Offered());
        RollAndOffer(4);
        Assert.Equal(new[] { Challenges.mChallenges[ChallengeManager.FOURROLLSCHALLENGE] }, ChallengePanel.mChallenges);
        UntilHumanRolls();

        // A rival one to six tiles ahead is a target; seven is too far.
        mine.AllotSlot(Tile("R3"));
        theirs.AllotSlot(Tile("R4"));
        Assert.Equal(new[] { ChallengeManager.TARGETKILLCHALLENGE }, Offered());
        theirs.AllotSlot(Tile("R9"));
        Assert.Equal(new[] { ChallengeManager.TARGETKILLCHALLENGE }, Offered());
        theirs.AllotSlot(Tile("R10"));
        Assert.Empty(Offered());

        // A rival just behind is escaped, unless the pawn stands on a safe tile.
        theirs.AllotSlot(Tile("R2"));
        Assert.Equal(new[] { ChallengeManager.ESCAPECHALLENGE }, Offered());
        mine.AllotSlot(Tile("R9"));
        theirs.AllotSlot(Tile("R8"));
        Assert.Empty(Offered());
        theirs.AllotSlot(Rival.PlayerYard.mYardTiles[0]);

        // The home column's entrance offers Fastest Run (and, being in the column, Get Home 30).
        mine.AllotSlot(Tile("R20"));
        Assert.Contains(ChallengeManager.FASTESTRUNCHALLENGE, Offered());
        Assert.Contains(ChallengeManager.GETHOME30CHALLENGE, Offered());

        // Two pawns home and the last in the home column: Win Moment, not Get Home 30.
        mine.AllotSlot(Tile("RH"));
        Human.Pawns[1].AllotSlot(Tile("RH"));
        Human.Pawns[2].AllotSlot(Tile("R22"));
        Assert.Equal(new[] { ChallengeManager.WINMOMENTCHALLENGE }, Offered());

        // A rival about to win offers Frustu, once.
        Rival.Pawns[0].AllotSlot(RivalTile("H"));
        Rival.Pawns[1].AllotSlot(RivalTile("H"));
        Rival.Pawns[2].AllotSlot(RivalTile("23"));
        Assert.Contains(ChallengeManager.FRUSTUCHALLENGE, Offered());
        Challenges.AcceptChallenge(Challenges.mChallenges[ChallengeManager.FRUSTUCHALLENGE]);
        Assert.DoesNotContain(ChallengeManager.FRUSTUCHALLENGE, Offered());
        Challenges.ChallengeFailed();
        Run("wait 0.5");

        // A 6 opens all five magic sequences.
        RollAndOffer(6);
        Assert.Contains(Challenges.mChallenges[ChallengeManager.MAGICSEQUENCECHALLENGE], ChallengePanel.mChallenges);
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Challenges.sequence);
    }

    [Fact]
    public void MagicSequenceKeepsTheSequencesStillMatchingAndFailsWhenNoneIsLeft()
    {
        Play();
        RollAndOffer(6);
        Take(ChallengeManager.MAGICSEQUENCECHALLENGE);
        Run("click Pawn(Clone)");

        // The extra roll: a 1 keeps 6-1-1, 6-1-2 and 6-1-3.
        UntilHumanRolls();
        Human.SpinNumber = 1;
        Run("click DiceButton", "wait 1");
        Assert.Equal(new[] { 0, 1, 2 }, Challenges.sequence);

        // The computer's roll is not judged; the human's 4 matches none: failed.
        UntilHumanRolls();
        Assert.Equal(new[] { 0, 1, 2 }, Challenges.sequence);
        Human.SpinNumber = 4;
        Run("click DiceButton");
        Until(() => Shown("ChallengeLost"));
        Assert.Empty(Challenges.sequence);
        Assert.Equal(1, Said("DEVICE: StopRecording(#MagicSequence)"));
    }

    [Fact]
    public void EscapeIsWonOnlyWhenTheTimeRunsOutAndShortChallengesAreNotStarted()
    {
        Play();
        Pawn mine = Human.Pawns[0], theirs = Rival.Pawns[0];
        PlayerData data = GameData.mGameData.mPlayerData;
        long sp = data.mPlayerSp;

        // Caught while escaping: failed.
        mine.AllotSlot(Tile("R5"));
        theirs.AllotSlot(Tile("R4"));
        Rival.SpinNumber = 2;
        RollAndOffer(1);
        Take(ChallengeManager.ESCAPECHALLENGE);
        Until(() => Shown("ChallengeLost"));
        Until(() => mine.Tile.mTileType == TileType.YARD_SLOT);
        Assert.Equal(1, Said("DEVICE: StopRecording(#Escape)"));

        // Not caught for its 30 seconds: won.
        UntilHumanRolls();
        mine.AllotSlot(Tile("R5"));
        theirs.AllotSlot(Tile("R4"));
        Rival.SpinNumber = 5;
        RollAndOffer(1);
        Take(ChallengeManager.ESCAPECHALLENGE);
        Run("wait 29");
        Assert.NotNull(Challenges.GetCurrentChallenge());
        Run("wait 1.5");
        Assert.True(Shown("ChallengeWon"));
        Assert.Equal(2, Said("DEVICE: StopRecording(#Escape)"));
        Assert.Equal(sp + 5, data.mPlayerSp);

        // Five seconds or less leaves no time for the timer: not started.
        Run("wait 2");
        Challenges.AcceptChallenge(new FourRolls(null, "Short", 5, Challenges, "#Short"));
        Assert.Null(Challenges.GetCurrentChallenge());
        Challenges.AcceptChallenge(new FourRolls(null, "Longer", 6, Challenges, "#Longer"));
        Assert.Equal("Longer", Challenges.GetCurrentChallenge().GetName());
        Assert.Equal(3, Said("DEVICE: StartRecording()"));
    }
}

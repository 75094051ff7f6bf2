/*
 * Plays the roulette game through its UI against the simulated server. Tests enter it from the
 * playground, place chips on race groups or single slots, let rounds pass by stepping frames, and
 * check tokens, badges, the lock cover, the payout and where the wheel stops. Round turns
 * Time.time and the server period into the current round number, so a test reads it before waiting
 * in order to know which entry of RoundPrizes holds its result. RunUntil keeps the long waits for
 * the lock and the result bounded by failing with "timed out" when the condition never holds.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RouletteTests : GameTest
{
    const string Bets = "Roulette/BetPanel/Bets/";

    /// <summary>
    /// Signs in, opens the playground, picks its first item and confirms; the server user is
    /// returned so tests can compare its Tokens with the screen.
    /// </summary>
    static GameServer.User EnterRoulette()
    {
        GameServer.User me = SignIn();
        Open("PlayGround/PlayGroundInterface");
        PickRoulette();
        return me;
    }

    static void PickRoulette()
    {
        Click("PlayGroundInterface/Scroll/Grid/000", "OnClickItem");
        Click("PlayGroundInterface/Sure", "OnClickSure");
    }

    static void RunUntil(Func<bool> done, float seconds)
    {
        // The condition is checked before each step, so a condition that already holds costs no
        // frames; the final assert checks it once more after the time limit.
        for (float t = 0; t < seconds && !done(); t += Player.FrameTime) Player.Step(Player.FrameTime);
        Assert.True(done(), "timed out");
    }

    static RouletteRoller Roller { get { return Find("Roulette/Wheel").GetComponent<RouletteRoller>(); } }
    /// <summary>
    /// Returns null when the slot has no Badge object, which lets tests assert that a slot holds no
    /// bet.
    /// </summary>
    static string Badge(string slot) { GameObject badge = Find("Roulette/Wheel/Slots/" + slot + "/Badge"); return badge == null ? null : Text("Roulette/Wheel/Slots/" + slot + "/Badge/Count"); }
    /// <summary>
    /// Rounds count from 1: with a period of 60 and Time.time 125, (int)(125 / 60) + 1 gives 3.
    /// </summary>
    static int Round { get { return (int)(Time.time / GameServer.State.Period) + 1; } }

    [Fact]
    public void ARoundTakesBetsLocksRollsToThePrizePaysAndOpensTheNext()
    {
        GameServer.User me = EnterRoulette();
        Assert.Matches(@"^00:00:\d\d$", Text("Roulette/Top/Time"));
        Assert.Equal("500", Text("Roulette/Top/Tokens"));

        // A 50 chip on all four races and Race1 once more costs 5 × 50 = 250, leaving 250 of the
        // 500, with Race1 at 100.
        Click("Roulette/BetPanel/Chips/50", "OnClickToken");
        for (int race = 1; race <= 4; race++) Click(Bets + "Race" + race);
        Click(Bets + "Race1");
        Assert.Equal("100", Text(Bets + "Race1/Count"));
        Assert.Equal("250", Text("Roulette/Top/Tokens"));
        // A 500 chip is more than the 250 left, so the click changes nothing: Race2 stays at 50
        // and the tokens stay at 250.
        Click("Roulette/BetPanel/Chips/500", "OnClickToken");
        Click(Bets + "Race2");
        Assert.Equal(new[] { "50", "250" }, new[] { Text(Bets + "Race2/Count"), Text("Roulette/Top/Tokens") });

        int round = Round;
        RunUntil(() => Find("Roulette/BetPanel/Cover") != null, 70);
        // The lock cover carries no Message child, unlike the single-bet cover, which has one.
        Assert.Null(Find("Roulette/BetPanel/Cover/Message"));
        Player.Run(0.2f);
        Assert.Equal(250, me.Tokens);
        // Under the lock this click leaves Race3 at the 50 placed earlier.
        Click(Bets + "Race3");
        Assert.Equal("50", Text(Bets + "Race3/Count"));

        RunUntil(() => Server.State.RoundPrizes.ContainsKey(round), 20);
        int prize = Server.State.RoundPrizes[round];
        // A prize maps to a group by (prize - 101) % 4 + 1; for prize 105 that is 4 % 4 + 1 = 1,
        // so Race1's 100 pays 3 × 100 and the total is 250 + 300 = 550.
        int group = (prize - 101) % 4 + 1;
        Assert.Equal(250 + 3 * (group == 1 ? 100 : 50), me.Tokens);
        // Once the client's tokens match the server's, the wheel rests on slot index prize - 101
        // and the top bar shows the server's count.
        RunUntil(() => PlayGroundData.Instance.m_n32Tokens == me.Tokens, 60);
        Assert.Equal(prize - 101, Roller.Current);
        Assert.Equal(me.Tokens.ToString(), Text("Roulette/Top/Tokens"));

        // The bet counts stay for 5.5 seconds after the payout and are gone a second later,
        // together with the cover, when the next round opens for bets.
        Player.Run(5.5f);
        Assert.Equal("50", Text(Bets + "Race3/Count"));
        Player.Run(1f);
        Assert.Null(Find(Bets + "Race3/Count"));
        Assert.Null(Find("Roulette/BetPanel/Cover"));
        Click("Roulette/BetPanel/Chips/10", "OnClickToken");
        Click(Bets + "Race4");
        Assert.Equal((me.Tokens - 10).ToString(), Text("Roulette/Top/Tokens"));
    }

    [Fact]
    public void SingleBetModeBetsOnSlotsAndOutsideItASlotShowsItsCard()
    {
        EnterRoulette();
        // Single-bet mode shows a cover with a message, and clicking a slot places a 10 bet on it
        // instead of opening its card.
        Click("Roulette/BetPanel/Single", "OnSingleBet");
        Assert.NotNull(Find("Roulette/BetPanel/Cover/Message"));
        Click("Roulette/Wheel/Slots/03");
        Assert.Equal("10", Badge("03"));
        Assert.Null(Find("TiptopCardDetails"));

        Click("Roulette/BetPanel/Cover/Finish", "OnFinishSingleBet");
        Assert.Null(Find("Roulette/BetPanel/Cover"));
        Click("Roulette/Wheel/Slots/03");
        Assert.Equal("10", Badge("03"));
        // Slot 03 shows card "103", the same prize - 101 slot index used for the payout.
        Assert.Equal(CardDataBase.Instance.GetCardForID("103").CardName, Text("TiptopCardDetails/Name"));
    }

    [Fact]
    public void JoiningALockedRoundShowsTheBetsAlreadyPlaced()
    {
        GameServer.User me = EnterRoulette();
        Click(Bets + "Race2");
        // The server holding 490 tokens means the round has locked and taken the 10 bet; coming
        // back shows that bet under the cover without charging again.
        RunUntil(() => me.Tokens == 490, 70);
        Click("Roulette/Top/Quit", "OnClickQuit");
        Player.Run(1f);
        PickRoulette();
        Assert.Equal("10", Text(Bets + "Race2/Count"));
        Assert.NotNull(Find("Roulette/BetPanel/Cover"));
        Assert.Equal(490, me.Tokens);
    }

    [Fact]
    public void ClosedGameOrNoRoundShowsTheBoxAndClosingItLeaves()
    {
        EnterRoulette();
        Click("Roulette/Top/Quit", "OnClickQuit");
        // GameStats[1] set to 2 makes entry show the arcade_10007 box; after it is set back to 1,
        // RouletteEnd 0 gives the same box, and closing it leaves no Roulette screen.
        Server.State.GameStats[1] = 2;
        PickRoulette();
        Assert.Equal(LanguageSystem.Instance.IDTable.GetUIString("arcade_10007"), Text("Alpha_MsgBox/Text"));
        Server.State.GameStats[1] = 1;
        Server.State.RouletteEnd = 0;
        Click("Alpha_MsgBox/Button", "OnClickButton");
        Assert.Null(Find("Roulette"));

        PickRoulette();
        Assert.Equal(LanguageSystem.Instance.IDTable.GetUIString("arcade_10007"), Text("Alpha_MsgBox/Text"));
        Click("Alpha_MsgBox/Button", "OnClickButton");
        Assert.Null(Find("Roulette"));
    }

    [Fact]
    public void RefusedBetsAreClearedAndARefusedResultIsAskedAgainThreeSecondsLater()
    {
        GameServer.User me = EnterRoulette();
        Click(Bets + "Race1");
        // Five tokens cannot cover the 10 bet, so the lock refuses it: the count clears and the
        // display goes back to 500.
        me.Tokens = 5;
        int round = Round;
        RunUntil(() => Find("Roulette/BetPanel/Cover") != null, 70);
        Player.Run(0.2f);
        Assert.Null(Find(Bets + "Race1/Count"));
        Assert.Equal("500", Text("Roulette/Top/Tokens"));

        // Moving the server clock back 40 seconds makes the result request refused; the prize then
        // appears between 2.7 and 3.7 seconds after the refusal, when the request is made again.
        Server.State.Now = () => Time.time - 40;
        RunUntil(() => UISystem.Instance.IsLoading, 20);
        Player.Run(0.2f);
        Assert.False(Server.State.RoundPrizes.ContainsKey(round));
        Server.State.Now = () => Time.time;
        Player.Run(2.5f);
        Assert.False(Server.State.RoundPrizes.ContainsKey(round));
        Player.Run(1f);
        Assert.True(Server.State.RoundPrizes.ContainsKey(round));
    }

    [Fact]
    public void WheelClickSpinsToARandomSlotAndStopsThere()
    {
        EnterRoulette();
        Click("Roulette/Wheel");
        Assert.NotNull(Find("Roulette/Wheel/Effect"));
        // Reads the private m_bRolling field by name, so renaming that field breaks this test.
        System.Reflection.FieldInfo rolling = typeof(RouletteRoller).GetField("m_bRolling", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        RunUntil(() => !(bool)rolling.GetValue(Roller), 60);
        Player.Run(0.2f);
        // A lit slot sits at z -5; exactly one may be lit, and it is named Current + 1 as two
        // digits.
        Transform[] lit = Enumerable.Range(1, 12).Select(i => Find("Roulette/Wheel/Slots/" + i.ToString("00")).transform)
            .Where(t => t.localPosition.z == -5).ToArray();
        Assert.Single(lit);
        Assert.Equal((Roller.Current + 1).ToString("00"), lit[0].name);
    }

    [Fact]
    public void RecordsPageThroughEachRecordsOwnBets()
    {
        GameServer.User me = EnterRoulette();
        // The first record bets on race 1 and has prize 105; the second bets on slot 107 and wins
        // 100, and the first page shows the record added last.
        me.Records.Add(new { antes = new[] { new { id = 1, token = 10 } }, prize = new { bigPrize = 105, token = 30 }, time = 0 });
        me.Records.Add(new { antes = new[] { new { id = 107, token = 10 } }, prize = new { bigPrize = 107, token = 100 }, time = 0 });

        Click("Roulette/Top/MyRecords", "OnMyRecords");
        const string rec = "RouletteRecords/";
        Assert.Equal("1/2", Text(rec + "Bottom/Hint"));
        Assert.Equal("10", Text(rec + "Wheel/Slots/07/Badge/Count"));
        Assert.Null(Find(rec + "Bets/Race1/Badge"));
        Assert.Equal(string.Format(LanguageSystem.Instance.IDTable.GetUIString("arcade_record_win"), 100), Text(rec + "Bottom/Right"));

        Click(rec + "Bottom/Next", "OnClickRight");
        Assert.Equal("2/2", Text(rec + "Bottom/Hint"));
        Assert.Equal("10", Text(rec + "Bets/Race1/Badge/Count"));
        Assert.Null(Find(rec + "Wheel/Slots/07/Badge"));
        Assert.Equal(string.Format(LanguageSystem.Instance.IDTable.GetUIString("arcade_record_prize"), 105), Text(rec + "Bottom/Left"));
        Click(rec + "Bottom/Prev", "OnClickLeft");
        Assert.Equal("10", Text(rec + "Wheel/Slots/07/Badge/Count"));
        Assert.Null(Find(rec + "Bets/Race1/Badge"));

        // Add-token opens its own interface under the records screen and another under the
        // roulette screen.
        Click(rec + "Top/AddToken", "OnAddToken");
        Assert.NotNull(Find(rec + "AddTokenInterface"));
        Click("Roulette/Top/AddToken", "OnAddToken");
        Assert.NotNull(Find("Roulette/AddTokenInterface"));
    }

    [Fact]
    public void NoRecordShowsTheNoticeAndLeaves()
    {
        EnterRoulette();
        // With no records the arcade_g1_no_record notice appears and the roulette screen stays
        // open.
        Click("Roulette/Top/MyRecords", "OnMyRecords");
        Assert.Equal(LanguageSystem.Instance.IDTable.GetUIString("arcade_g1_no_record"), Text("Alpha_MsgBox/Text"));
        Assert.Null(Find("RouletteRecords"));
        Assert.NotNull(Find("Roulette"));
    }
}

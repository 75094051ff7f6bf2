/*
 * Drives the arcade screens end to end through the GameTest helpers. Each test signs in and opens
 * the PlayGroundInterface layout, then clicks objects by path and handler name, drags lists and
 * reads back label text, sprite names and found objects. Server.State and the signed-in user are
 * changed between steps to set what the server holds, and the checks cover both the screen and the
 * client singletons PlayGroundData and UserData. Player.Run(0.2f) comes before the first reads in
 * the tests whose screens must show their rows or values first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ArcadeTests : GameTest
{
    [Fact]
    public void HallListsGamesPicksOneAndOpensItsScreens()
    {
        // The user SignIn returns is the server's record, so setting its Tokens later stands for a
        // change made on the server.
        GameServer.User me = SignIn();
        Open("PlayGround/PlayGroundInterface");
        Player.Run(0.2f);
        // The hall opens with the signed-in user's 500 tokens and 100 cash.
        Assert.Equal("500", Text("PlayGroundInterface/Top/Tokens"));
        Assert.Equal("100", Text("PlayGroundInterface/Top/Cash"));
        Assert.Equal(new[] { "arcade_g1_name", "arcade_g2_name", "arcade_g3_name" }.Select(LanguageSystem.Instance.IDTable.GetUIString),
                     Column("PlayGroundInterface", "Title"));
        // Only the first game's row has a description, followed by a newline and an opening
        // bracket, while row 002's content stays empty.
        Assert.StartsWith(LanguageSystem.Instance.IDTable.GetUIString("arcade_g1_desc") + "\n(", Text("PlayGroundInterface/Scroll/Grid/000/Content"));
        Assert.Equal(string.Empty, Text("PlayGroundInterface/Scroll/Grid/002/Content"));

        // Picking row 001 leaves its background black, while picking row 000 turns it blue.
        Click("PlayGroundInterface/Scroll/Grid/001", "OnClickItem");
        Assert.Equal("black", Sprite("PlayGroundInterface/Scroll/Grid/001/Background"));
        Click("PlayGroundInterface/Scroll/Grid/000", "OnClickItem");
        Assert.Equal("blue", Sprite("PlayGroundInterface/Scroll/Grid/000/Background"));

        Click("PlayGroundInterface/Exchange", "OnClickExchange");
        Assert.NotNull(Find("ExchangeAwardInterface"));
        // The count changes on the server while the exchange screen is open, and the hall must
        // show 777 once Back closes that screen.
        me.Tokens = 777;
        Click("ExchangeAwardInterface/Back", "OnClickBack");
        Assert.Equal("777", Text("PlayGroundInterface/Top/Tokens"));

        Click("PlayGroundInterface/Rank", "OnClickRank");
        Assert.NotNull(Find("TokenRankInterface"));
        Click("TokenRankInterface/Back", "OnClickBack");
        Click("PlayGroundInterface/Top/AddToken", "OnAddToken");
        Assert.NotNull(Find("PlayGroundInterface/AddTokenInterface"));
        // Back on the hall closes it, so Find gives null.
        Click("PlayGroundInterface/Back", "OnClickBack");
        Assert.Null(Find("PlayGroundInterface"));
    }

    [Fact]
    public void ReusedHallRowsTakeEachGamesStateAndARefreshStartsAtTheTop()
    {
        SignIn();
        // Twenty games with ids 1 to 20; ids 3 and 11 get state 3 and the other eighteen get 1, so
        // a row reused while scrolling must show the state of the game it now holds, not the one
        // it held before.
        Server.State.GameStats = Enumerable.Range(1, 20).ToDictionary(id => id, id => id == 3 || id == 11 ? 3 : 1);
        Open("PlayGround/PlayGroundInterface");
        Player.Run(0.2f);
        Drag("PlayGroundInterface", 600);
        // After a 600 drag, reused row 000 must show no description.
        Assert.Equal(string.Empty, Text("PlayGroundInterface/Scroll/Grid/000/Content"));
        Click("PlayGroundInterface/Scroll/Grid/002", "OnClickItem");
        Assert.Equal("blue", Sprite("PlayGroundInterface/Scroll/Grid/002/Background"));

        Drag("PlayGroundInterface", 600);
        // Refresh comes after 1200 of dragging, and the later 1200 drag must end on ids 9 to 13,
        // so the refreshed list starts again from the top.
        Click("PlayGroundInterface/Refresh", "OnRefresh");
        Drag("PlayGroundInterface", 1200);
        Assert.Equal(new[] { "9", "10", "11", "12", "13" },
                     InView("PlayGroundInterface").Select(t => t.GetComponent<PlayItemPrefab>().GetID()).OrderBy(int.Parse));
    }

    [Fact]
    public void HallClosesWhenTheArcadeRefuses()
    {
        SignIn();
        // With no users on the server the arcade request fails, and the hall must close itself and
        // leave UISystem no longer loading.
        Server.State.Users.Clear();
        Open("PlayGround/PlayGroundInterface");
        Player.Run(0.2f);
        Assert.Null(Find("PlayGroundInterface"));
        Assert.False(UISystem.Instance.IsLoading);
    }

    [Fact]
    public void TokenShopMovesWithinItsBundlesAndExchangesWhatTheCashPays()
    {
        GameServer.User me = SignIn();
        Open("PlayGround/PlayGroundInterface");
        Click("PlayGroundInterface/Top/AddToken", "OnAddToken");
        const string shop = "PlayGroundInterface/AddTokenInterface/";
        // One step left from the opening bundle shows 6 cash for 60 tokens; one step right returns
        // to the opening bundle, which Sure then buys.
        Click(shop + "Left", "OnClickLeft");
        Assert.Equal(new[] { "6", "60" }, new[] { Text(shop + "Cash"), Text(shop + "Token") });
        Click(shop + "Right", "OnClickRight");
        Click(shop + "Sure", "OnSureButton");
        // The opening bundle turns 30 cash into 300 tokens: tokens go 500 + 300 = 800 and cash 100
        // − 30 = 70, on the server, in both client singletons and on the hall's top bar.
        Assert.Equal(new[] { 800, 70 }, new[] { me.Tokens, me.Cash });
        Assert.Equal(800, PlayGroundData.Instance.m_n32Tokens);
        Assert.Equal(70, UserData.Instance.Info.Cash);
        Assert.Equal("70", Text("PlayGroundInterface/Top/Cash"));

        // Four steps right reach 128 cash for 1280 tokens, more than the 70 cash left, so Sure
        // must leave the server and client counts as they were.
        for (int i = 0; i < 4; i++) Click(shop + "Right", "OnClickRight");
        Assert.Equal(new[] { "128", "1280" }, new[] { Text(shop + "Cash"), Text(shop + "Token") });
        Click(shop + "Sure", "OnSureButton");
        Assert.Equal(new[] { 800, 70 }, new[] { me.Tokens, me.Cash });
        Assert.Equal(800, PlayGroundData.Instance.m_n32Tokens);

        Click(shop + "Cancel", "OnCancelButton");
        Assert.Null(Find("PlayGroundInterface/AddTokenInterface"));
    }

    [Fact]
    public void LeaderboardRecyclesItsTenRowsWhileDraggingAndTopPutsThemBack()
    {
        SignIn();
        Open("PlayGround/PlayGroundInterface");
        Click("PlayGroundInterface/Rank", "OnClickRank");
        // The leaderboard shows ranks 1 to 10 in its ten rows, with Rival01 and a loaded head
        // texture in the first.
        Assert.Equal(Enumerable.Range(1, 10).Select(i => i.ToString()), Column("TokenRankInterface", "Rank"));
        Assert.Equal("Rival01", Text("TokenRankInterface/Scroll/Grid/000/Name"));
        Assert.NotNull(Find("TokenRankInterface/Scroll/Grid/000/Head").GetComponent<UITexture>().mainTexture);

        Drag("TokenRankInterface", 400);
        // A 400 drag recycles rows: the same ten rows now hold ranks 4 to 13, so three rows moved
        // from the top to the bottom.
        Assert.Equal(new[] { "4", "5", "6", "7", "8", "9", "10", "11", "12", "13" }, Column("TokenRankInterface", "Rank").OrderBy(int.Parse));

        Drag("TokenRankInterface", -400);
        // Dragging back 400 brings the low ranks back; only the eight smallest ranks shown are
        // checked, and they must be 1 to 8.
        Assert.Equal(Enumerable.Range(1, 8).Select(i => i.ToString()), Column("TokenRankInterface", "Rank").OrderBy(int.Parse).Take(8));

        Click("TokenRankInterface/Top", "OnClickTop");
        // Top must put the rows back on ranks 1 to 10.
        Assert.Equal(Enumerable.Range(1, 10).Select(i => i.ToString()), Column("TokenRankInterface", "Rank").OrderBy(int.Parse));
    }

    [Fact]
    public void PrizeExchangeNeedsAPickPaysWithTokensAndShowsDetails()
    {
        GameServer.User me = SignIn();
        Open("PlayGround/PlayGroundInterface");
        Click("PlayGroundInterface/Exchange", "OnClickExchange");
        const string list = "ExchangeAwardInterface/Scroll/Grid/";
        // Three prizes are listed by title, the third taking its name from the UI string table.
        Assert.Equal(new[] { "Squire", "Thunder Stone", LanguageSystem.Instance.IDTable.GetUIString("Award_1") }, Column("ExchangeAwardInterface", "Title"));
        // Row 000 shows a hint with a colour-tagged 5, and row 001 has no Hint object at all.
        Assert.Contains("[ff0000]5[-]", Text(list + "000/Hint"));
        Assert.Null(Find(list + "001/Hint"));

        // Buy with nothing picked opens Alpha_MsgBox instead of an exchange; its button closes it.
        Click("ExchangeAwardInterface/Buy", "OnClickBuy");
        Assert.Equal("请先选择商品", Text("Alpha_MsgBox/Text"));
        Click("Alpha_MsgBox/Button", "OnClickButton");

        Click(list + "002", "OnClickItem");
        Click(list + "000", "OnClickItem");
        // Picking 002 and then 000 moves the highlight: 000 turns blue and 002 goes back to black.
        Assert.Equal(new[] { "blue", "black" }, new[] { Sprite(list + "000/Background"), Sprite(list + "002/Background") });
        Click(list + "002", "OnClickItem");
        Click("ExchangeAwardInterface/Buy", "OnClickBuy");
        Assert.Equal("奖品兑换成功", Text("Agree_Cancel_MsgBox/Text"));
        // Buying row 002 takes tokens from 500 to 400 on the server, and the exchange screen's top
        // bar shows 400.
        Assert.Equal(new[] { 400, 2000 }, new[] { me.Tokens, me.Coins });
        Assert.Equal("400", Text("ExchangeAwardInterface/Top/Tokens"));
        Click("Agree_Cancel_MsgBox/Agree", "OnClickAgree");

        // With 250 tokens, buying row 000 must open no confirmation and spend nothing, and its
        // hint keeps showing 5.
        me.Tokens = 250;
        Click(list + "000", "OnClickItem");
        Click("ExchangeAwardInterface/Buy", "OnClickBuy");
        Assert.Null(Find("Agree_Cancel_MsgBox"));
        Assert.Equal(250, me.Tokens);
        Assert.Contains("[ff0000]5[-]", Text(list + "000/Hint"));

        // Each row's picture opens TiptopCardDetails for that prize; row 000's info reads 100 /
        // 300 / 2.
        Click(list + "001/Tex", "OnClickTex");
        Assert.Equal("Thunder Stone", Text("TiptopCardDetails/Name"));
        Click("TiptopCardDetails/Close", "OnClickClose");
        Click(list + "000/Tex", "OnClickTex");
        Assert.Equal("100 / 300 / 2", Text("TiptopCardDetails/Info"));
        Click("TiptopCardDetails/Close", "OnClickClose");

        // Seventeen more prizes, ids 4 to 20, each costing 10 tokens, make the list long enough to
        // scroll.
        Server.State.Prizes.AddRange(Enumerable.Range(4, 17).Select(id => new GameServer.Prize { id = id, type = 3, tid = "0", token = 10, leftnum = -1, num = 10 }));
        foreach (string row in new[] { "002", null })
        {
            // The first pass buys row 002; the second buys whichever row is first in view after
            // the first pass's 1200 drag.
            Click(list + (row ?? InView("ExchangeAwardInterface")[0].name), "OnClickItem");
            Click("ExchangeAwardInterface/Buy", "OnClickBuy");
            Click("Agree_Cancel_MsgBox/Agree", "OnClickAgree");
            Drag("ExchangeAwardInterface", 1200);
        }
        // After the second pass's purchase and 1200 drag, the rows in view must hold ids 9 to 13.
        Assert.Equal(new[] { "9", "10", "11", "12", "13" },
                     InView("ExchangeAwardInterface").Select(t => t.GetComponent<TokenAwardPrefab>().GetID()).OrderBy(int.Parse));
    }

    [Fact]
    public void RouletteRankListShowsNamesTimesAndHeadsAndScrolls()
    {
        SignIn();
        Open("PlayGround/PlayGroundInterface");
        Open("PlayGround/Roulette/RouletteMyRecords");
        Player.Run(0.2f);
        Assert.Equal("Rival01", Text("RouletteMyRecords/Scroll/Grid/000/Name"));
        // Each record's time is shown as a four-digit year, month, day, hour and minute.
        Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d$", Text("RouletteMyRecords/Scroll/Grid/000/Time"));
        Assert.NotNull(Find("RouletteMyRecords/Scroll/Grid/000/Head").GetComponent<UITexture>().mainTexture);

        Drag("RouletteMyRecords", 400);
        // A 400 drag brings Rival13 into the recycled rows, and Top must take it out again.
        Assert.Contains("Rival13", Column("RouletteMyRecords", "Name"));
        Click("RouletteMyRecords/Top", "OnClickTop");
        Assert.DoesNotContain("Rival13", Column("RouletteMyRecords", "Name"));
        Click("RouletteMyRecords/Back", "OnClickBack");
        // Back closes the records screen, so Find gives null.
        Assert.Null(Find("RouletteMyRecords"));
    }
}

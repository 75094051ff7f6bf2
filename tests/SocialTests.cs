/*
 * Drives the social screens through their UI: the main menu, the friend request list, the salary
 * awards and the award card. OpenRequests signs in, opens the friend list and then its request
 * list, and returns the server user, so tests can compare FriendCnt and FriendApplys with the rows
 * on screen. Rows addresses grid rows by a three-digit index, and rows take new numbers after one
 * is removed, so "000" is always the current first row.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
    const string Rows = "FriendApplyInterface/Scroll/Grid/";

    static GameServer.User OpenRequests()
    {
        GameServer.User me = SignIn();
        Open("Society/friend/FriendListInterface");
        Click("FriendListInterface/Apply", "OnClickApply");
        return me;
    }

    [Fact]
    public void SocialScreenIsReadyAtStartAndOpensItsScreens()
    {
        UISystem.Instance.CreateLayer("Society/SocietyMainInterface");
        // Loading is shown and one frame stepped to check that the screen clears it by itself once
        // it starts.
        UISystem.Instance.ShowLoading(null);
        Player.Step(Player.FrameTime);
        Assert.False(UISystem.Instance.IsLoading);
        Click("SocietyMainInterface/Legion", "OnClickLegionButton");
        Assert.NotNull(Find("LegionTab"));
        Click("SocietyMainInterface/Friend", "OnClickFriendButton");
        Assert.NotNull(Find("FriendListInterface"));
        Click("SocietyMainInterface/Back", "OnBackButton");
        Assert.Null(Find("SocietyMainInterface"));
    }

    [Fact]
    public void RequestsAreSelectedOneAtATimeAgreedAndRejected()
    {
        GameServer.User me = OpenRequests();
        // Three applicants are on the server, and the count shows 3 of a limit of 20.
        Assert.Equal(new[] { "Lancelot", "Morgana", "Percival" }, Column("FriendApplyInterface", "Name"));
        Assert.Equal("3/20", Text("FriendApplyInterface/Count"));

        // Only one row is selected at a time: clicking 001 after 000 turns 000 black and 001 blue.
        Click(Rows + "000");
        Click(Rows + "001");
        Assert.Equal(new[] { "black", "blue" }, new[] { Sprite(Rows + "000"), Sprite(Rows + "001") });

        // Agreeing to Morgana raises FriendCnt from 3 to 4, and both the request screen and the
        // friend list count show it.
        Click("FriendApplyInterface/Agree", "OnAgree");
        Assert.Equal(4, me.FriendCnt);
        Assert.Equal("4/20", Text("FriendApplyInterface/Count"));
        Assert.Equal(new[] { "Lancelot", "Percival" }, Column("FriendApplyInterface", "Name"));
        Assert.Equal("4/20", Text("FriendListInterface/Count"));

        // After the removal Percival is at 001; rejecting him removes the row and leaves the
        // friend count alone.
        Click(Rows + "001");
        Click("FriendApplyInterface/Reject", "OnDelete");
        Assert.Equal(new[] { "Lancelot" }, Column("FriendApplyInterface", "Name"));
        Assert.Equal(4, me.FriendCnt);
    }

    [Fact]
    public void NothingIsSentWithoutASelectionOrAtTheLimitAndARefusalKeepsTheRows()
    {
        GameServer.User me = OpenRequests();
        // With nothing selected, neither Agree nor Reject sends a request.
        Click("FriendApplyInterface/Agree", "OnAgree");
        Click("FriendApplyInterface/Reject", "OnDelete");
        Assert.Equal(3, me.FriendApplys.Count);

        Click(Rows + "000");
        // A limit equal to the current friend count keeps Agree from sending anything.
        UserData.Instance.Info.FriendCountMax = UserData.Instance.Friends.FriendCnt;
        Click("FriendApplyInterface/Agree", "OnAgree");
        Assert.Equal(3, me.FriendApplys.Count);

        UserData.Instance.Info.FriendCountMax = 20;
        // Taking the first applicant off the server makes the agree refused: the client keeps all
        // three rows and the selection, and the friend count stays 3.
        me.FriendApplys.RemoveAt(0);
        Click("FriendApplyInterface/Agree", "OnAgree");
        Assert.Equal(new[] { "Lancelot", "Morgana", "Percival" }, Column("FriendApplyInterface", "Name"));
        Assert.Equal("blue", Sprite(Rows + "000"));
        Assert.Equal(3, me.FriendCnt);
    }

    [Fact]
    public void AnEmptyRequestListSaysSoAndClosingLeaves()
    {
        OpenRequests();
        // Rejecting the first row three times empties the list and shows the no-requests notice;
        // its button closes the request screen and returns to the friend list.
        for (int i = 0; i < 3; i++)
        {
            Click(Rows + "000");
            Click("FriendApplyInterface/Reject", "OnDelete");
        }
        Assert.Equal("当前无人向您发送好友申请", Text("Alpha_MsgBox/Text"));
        Click("Alpha_MsgBox/Button", "OnClickButton");
        Assert.Null(Find("FriendApplyInterface"));
        Assert.NotNull(Find("FriendListInterface"));
    }

    [Fact]
    public void SalaryAwardsAreListedAndReceivedIntoTheUserData()
    {
        SignIn();
        Open("MainInterface/AwardHint");
        Click("MainInterface/AwardHint");
        // Four of 50 awards are listed; receiving them adds 150 coins, 10 cash and 2 tickets and
        // sets SalaryCount to 0.
        Assert.Equal("4/50", Text("AwardInterface/Count"));
        Assert.Equal("100", Text("AwardInterface/Scroll/Grid/00000/Value"));
        Assert.Equal(LanguageSystem.Instance.IDTable.GetUIString("award_type_2"), Text("AwardInterface/Scroll/Grid/00001/Type"));

        UserData.BaseInfo info = UserData.Instance.Info;
        int coins = info.Coins, cash = info.Cash, ticket = info.Ticket;
        Click("AwardInterface/Receive", "OnClickReceive");
        Assert.Equal(LanguageSystem.Instance.IDTable.GetUIString("award_success"), Text("Alpha_MsgBox/Text"));
        Assert.Equal(new[] { coins + 150, cash + 10, ticket + 2, 0 }, new[] { info.Coins, info.Cash, info.Ticket, info.SalaryCount });
        Click("Alpha_MsgBox/Button", "OnClickButton");
        Assert.Null(Find("AwardInterface"));
    }

    [Fact]
    public void ARefusedAwardListClosesTheScreen()
    {
        SignIn();
        // With the server's users cleared the award request is refused, so no award screen stays
        // and loading is cleared.
        Server.State.Users.Clear();
        Open("MainInterface/AwardHint");
        Click("MainInterface/AwardHint");
        Assert.Null(Find("AwardInterface"));
        Assert.False(UISystem.Instance.IsLoading);
    }

    [Fact]
    public void AwardCardShowsTheCardAndReloadsItsArtOnResume()
    {
        Open("Example/AwardCard");
        // One frame lets the card fill in its fields before they are read.
        Player.Step(Player.FrameTime);
        CardInfo card = CardDataBase.Instance.GetCardForID("105");
        const string c = "AwardCard/AwardCardPrefab/";
        Assert.Equal(new[] { card.CardName, card.AttackArray[0].ToString(), card.HpArray[0].ToString(), card.Cost.ToString(), "3" },
                     new[] { Text(c + "Name"), Text(c + "Attack"), Text(c + "HP"), Text(c + "Cost"), Text(c + "Level") });
        Assert.Equal(CardDataBase.GetCardFrameMiddle(card.Race, false), Sprite(c + "Frame"));
        // Level 3 shows stars up to 3 and no fourth.
        Assert.NotNull(Find(c + "Stars/3"));
        Assert.Null(Find(c + "Stars/4"));

        UITexture image = Find(c + "Image").GetComponent<UITexture>();
        // With the texture cleared, Resume must load the card art again, named by the card ID.
        image.mainTexture = null;
        Click("AwardCard/Resume", "OnClickResume");
        Assert.Equal("105", image.mainTexture.name);
    }
}

/*
 * Drives the login screens through their UI against the in-process server state: it opens a layer,
 * clicks buttons by path and message, advances simulated time with Player, and then checks both
 * the objects on screen and the server's user record. Device, social and master logins are
 * covered, along with the nickname screen that follows a first login and the server-list row
 * selection. DeviceLogin and SetNick hold the shared click sequences, so later tests start on the
 * nickname screen with one call. Me reads the user keyed by the uid the passport data holds, so it
 * means something only after a login has stored that uid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LoginTests : GameTest
{
    /// <summary>
    /// A getter, so every access looks the user up again and sees the server's current values
    /// rather than a snapshot.
    /// </summary>
    static GameServer.User Me { get { return Server.State.Users[UserPassportData.Uid]; } }

    static void DeviceLogin()
    {
        Open("LoginRegister/LoginRegisterUI");
        Click("LoginRegisterUI/UDID", "OnClickUDIDLogin");
        // 3.2 simulated seconds is the wait after which the first test finds the nickname screen,
        // so callers of this helper start on that screen.
        Player.Run(3.2f);
    }

    static void SetNick(string name)
    {
        // Sets the input's text directly instead of typing it, then presses Start; each caller
        // checks what the server and the level did.
        Host.Find("SetNickUI/Center/Name").GetComponent<UIInput>().text = name;
        Click("SetNickUI/Center/Start", "OnClickStart");
    }

    [Fact]
    public void DeviceLoginRegistersRetriesSetsTheNicknameThenGoesToUpdate()
    {
        Open("LoginRegister/LoginRegisterUI");
        Click("LoginRegisterUI/UDID", "OnClickUDIDLogin");
        // The click only starts the request: loading is showing, and the nickname screen appears
        // only after time is advanced.
        Assert.True(UISystem.Instance.IsLoading);
        Assert.Null(Find("SetNickUI"));

        Player.Run(3.2f);
        Assert.True(UserPassportData.hasLoginGameKey());
        Assert.NotNull(Find("SetNickUI"));
        // LostPoint is 1 after the login and must reach 2 once the nickname is accepted.
        Assert.Equal(1, Me.LostPoint);

        SetNick("Arthur");
        Assert.Equal("update", Application.loadedLevelName);
        Assert.Equal("Arthur", Me.NickName);
        Assert.Equal(2, Me.LostPoint);
        Assert.Equal("true", PlayerPrefs.GetString("loginedGame"));

        // Going back to the login level with the nickname screen popped acts as a second launch,
        // and the same button now goes straight to update.
        Application.LoadLevel("login");
        UISystem.Instance.Backward(Find("SetNickUI"));
        Click("LoginRegisterUI/UDID", "OnClickUDIDLogin");
        Assert.Equal("update", Application.loadedLevelName);
    }

    [Fact]
    public void PassportRefusalShowsTheServerErrorBoxAndStays()
    {
        // With an empty device identifier the passport call fails, so the passport_svrerror text
        // is shown, loading is cleared and no nickname screen opens.
        SystemInfo.deviceUniqueIdentifier = string.Empty;
        Open("LoginRegister/LoginRegisterUI");
        Click("LoginRegisterUI/UDID", "OnClickUDIDLogin");
        Assert.Equal(LanguageSystem.Instance.IDTable.GetUIString("passport_svrerror"), Text("Alpha_MsgBox/Text"));
        Assert.False(UISystem.Instance.IsLoading);
        Assert.NotNull(Find("LoginRegisterUI"));
        Assert.Null(Find("SetNickUI"));
    }

    [Fact]
    public void SavedPassportLogsInWhenTheScreenOpens()
    {
        // Logging in by UDID twice before the layer exists leaves a saved passport, so just
        // creating the layer starts loading on its own.
        Ifree.PassPort.LoginByUdid(data => { });
        Ifree.PassPort.LoginByUdid(data => { });
        UISystem.Instance.CreateLayer("LoginRegister/LoginRegisterUI");
        Assert.True(UISystem.Instance.IsLoading);
        Player.Run(0.2f);
        Assert.False(UISystem.Instance.IsLoading);
        Assert.NotNull(Find("SetNickUI"));
    }

    [Fact]
    public void AccountButtonOpensTheAccountLogin()
    {
        Open("LoginRegister/LoginRegisterUI");
        Click("LoginRegisterUI/Account", "OnClickAccountLogin");
        Assert.NotNull(Find("AccountLogin"));
    }

    [Theory]
    [InlineData("en", "Facebook", "OnClickFacebookLogin", "facebook_")]
    [InlineData("ru", "VK", "OnClickVKLogin", "vk_")]
    public void SocialLoginSavesThePassportThenLogsIn(string language, string button, string message, string kind)
    {
        // The language decides which social button exists: "en" shows only Facebook and "ru" only
        // VK, as the two equality checks require for each row.
        Client.m_strLanguage = language;
        Open("LoginRegister/LoginRegisterUI");
        Assert.Equal(button == "Facebook", Find("LoginRegisterUI/Facebook") != null);
        Assert.Equal(button == "VK", Find("LoginRegisterUI/VK") != null);

        Click("LoginRegisterUI/" + button, message);
        Assert.StartsWith(kind, UserPassportData.UserName);
        Assert.NotNull(Find("SetNickUI"));
    }

    [Fact]
    public void MasterLoginSelectsANewAccountThenReturnsStraightToUpdate()
    {
        Client.m_LoginType = GameClient.LoginType.Login_Master;
        Open("LoginRegister/LoginMasterUI");
        Click("LoginMasterUI/UDID", "OnClickUDIDLogin");
        Assert.StartsWith("master_", UserPassportData.UserName);
        Assert.NotNull(Find("SetNickUI"));

        SetNick("Gawain");
        Assert.Equal("update", Application.loadedLevelName);

        // This account already has a nickname, so clicking again after the reload goes to update
        // without the nickname screen.
        Application.LoadLevel("login");
        Click("LoginMasterUI/UDID", "OnClickUDIDLogin");
        Assert.Equal("update", Application.loadedLevelName);
    }

    [Fact]
    public void MasterLoginWithoutACurrentServerShowsTheNetworkBox()
    {
        // With the server list emptied, master login shows the http_io text and no game key is
        // saved.
        Server.State.Servers.Clear();
        Open("LoginRegister/LoginMasterUI");
        Click("LoginMasterUI/UDID", "OnClickUDIDLogin");
        Assert.Equal(LanguageSystem.Instance.IDTable.GetUIString("http_io"), Text("Alpha_MsgBox/Text"));
        Assert.False(UserPassportData.hasLoginGameKey());
    }

    [Fact]
    public void NicknameScreenChoosesSexRollsNamesAndRefusesBadOnes()
    {
        DeviceLogin();
        Assert.Equal("background_male_2", Sprite("SetNickUI/Center/Man"));
        Assert.NotEqual(string.Empty, Text("SetNickUI/Center/Name/Label"));

        // 300 random rolls gather the first character of each rolled name; the set must be exactly
        // as large as the "name" list in last_name_chs.
        HashSet<char> surnames = new HashSet<char>();
        for (int i = 0; i < 300; i++)
        {
            Host.Click(Find("SetNickUI/Center/Random"), "OnClickRandom");
            surnames.Add(Text("SetNickUI/Center/Name/Label")[0]);
        }
        Assert.Equal(LitJson.JsonMapper.ToObject(((TextAsset)Resources.Load("Language/last_name_chs")).text)["name"].Count, surnames.Count);

        Click("SetNickUI/Center/Woman", "OnClickWoman");
        Assert.Equal("background_female_2", Sprite("SetNickUI/Center/Woman"));
        Assert.Equal("nichengnv", Sprite("SetNickUI/Center/Icon"));

        // An empty nickname is refused with the login_gameNameErr box and leaves the server's
        // nickname empty.
        SetNick(string.Empty);
        Assert.Equal(LanguageSystem.Instance.IDTable.GetUIString("login_gameNameErr"), Text("Alpha_MsgBox/Text"));
        Assert.Equal(string.Empty, Me.NickName);

        // "Rival01" is refused without a box: the field is cleared and no level is loaded.
        SetNick("Rival01");
        Assert.Equal(string.Empty, Text("SetNickUI/Center/Name/Label"));
        Assert.Equal(string.Empty, Application.loadedLevelName);

        SetNick("Guinevere");
        // Sex is 1 because Woman was chosen earlier.
        Assert.Equal(1, Me.Sex);
        Assert.Equal("update", Application.loadedLevelName);
    }

    [Fact]
    public void SelectedNameFieldRaisesThePanelAndHidesTheSides()
    {
        DeviceLogin();
        // Selecting the field and stepping one frame lifts the panel to y 250 and removes Left;
        // clearing the selection and stepping again puts it back at 0 with Right present.
        Find("SetNickUI/Center/Name").GetComponent<UIInput>().selected = true;
        Player.Step(Player.FrameTime);
        Assert.Equal(250f, Find("SetNickUI").transform.localPosition.y);
        Assert.Null(Find("SetNickUI/Left"));
        UICamera.selectedObject = null;
        Player.Step(Player.FrameTime);
        Assert.Equal(0f, Find("SetNickUI").transform.localPosition.y);
        Assert.NotNull(Find("SetNickUI/Right"));
    }

    [Fact]
    public void ServerListRowsShowExactlyTheChosenServer()
    {
        Open("Example/ServerList");
        // The chosen row turns blue and the others black; clicking it a second time leaves it blue
        // instead of turning it off.
        Click("ServerList/Grid/Camelot");
        Assert.Equal(new[] { "black", "blue", "black" }, new[] { "Avalon", "Camelot", "Lyonesse" }.Select(n => Sprite("ServerList/Grid/" + n)));
        Click("ServerList/Grid/Camelot");
        Assert.Equal("blue", Sprite("ServerList/Grid/Camelot"));
    }
}

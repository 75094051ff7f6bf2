using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine, PlayerPrefs, UI root, device and server state; one stand-in
/// server serves the whole run on a free loopback port that the settings are pointed at.
/// </summary>
public abstract class GameTest
{
    static readonly string s_url = FreeUrl();
    protected static readonly GameServer.Server Server = StartServer();

    static string FreeUrl()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return "http://127.0.0.1:" + port + "/";
    }

    static GameServer.Server StartServer()
    {
        GameServer.Server server = new GameServer.Server(s_url);
        server.Start();
        return server;
    }

    protected GameTest()
    {
        Player.Reset();
        PlayerPrefs.DeleteAll();
        Server.Reset();
        Server.State.Now = () => Time.time;
        Application.LoadLevel(string.Empty);
        UICamera.selectedObject = null;
        SystemInfo.deviceUniqueIdentifier = "test-" + Guid.NewGuid().ToString("N");
        Client.m_strPassPortLoginURL = s_url;
        Client.m_strPassPortPayURL = s_url;
        Client.m_strArcadeURL = s_url;
    }

    /// <summary>A new player signs in on the device and takes a nickname, through the login screens.</summary>
    protected static GameServer.User SignIn()
    {
        Open("LoginRegister/LoginRegisterUI");
        Click("LoginRegisterUI/UDID", "OnClickUDIDLogin");
        Player.Run(3.2f);
        Host.Find("SetNickUI/Center/Name").GetComponent<UIInput>().text = "Arthur";
        Click("SetNickUI/Center/Start", "OnClickStart");
        UISystem.Instance.Backward(Find("SetNickUI"));
        UISystem.Instance.Backward(Find("LoginRegisterUI"));
        Player.Step(Player.FrameTime);
        return Server.State.Users[UserPassportData.Uid];
    }

    protected static GameClient Client { get { return GameClient.Instance; } }

    protected static GameObject Open(string layer)
    {
        GameObject obj = UISystem.Instance.CreateLayer(layer);
        Player.Step(Player.FrameTime);
        return obj;
    }

    /// <summary>Clicks as the host does, then plays 0.2 s.</summary>
    protected static void Click(string path, string message = null)
    {
        GameObject obj = Host.Find(path);
        Assert.True(obj != null, "no active object at " + path);
        Host.Click(obj, message);
        Player.Run(0.2f);
    }

    protected static GameObject Find(string path) { return Host.Find(path); }

    protected static string Text(string path)
    {
        GameObject obj = Host.Find(path);
        Assert.True(obj != null, "no active object at " + path);
        return obj.GetComponent<UILabel>().text;
    }

    /// <summary>The texts of one label of each shown row of a layer's list.</summary>
    protected static string[] Column(string layer, string label)
    {
        Transform grid = Find(layer + "/Scroll/Grid").transform;
        return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i))
            .Where(t => t.gameObject.activeSelf).Select(t => t.Find(label).GetComponent<UILabel>().text).ToArray();
    }

    /// <summary>Moves a layer's list as a finger would, as the host's drag does, then plays a frame.</summary>
    protected static void Drag(string layer, float dy)
    {
        Find(layer + "/Scroll").GetComponent<UIDraggablePanel>().MoveRelative(new Vector3(0, dy, 0));
        Player.Step(Player.FrameTime);
    }

    /// <summary>The shown rows of a layer's list that lie inside its panel's clip.</summary>
    protected static Transform[] InView(string layer)
    {
        UIPanel panel = Find(layer + "/Scroll").GetComponent<UIPanel>();
        Transform grid = Find(layer + "/Scroll/Grid").transform;
        return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i))
            .Where(t => t.gameObject.activeSelf && Mathf.Abs(t.localPosition.y - panel.clipRange.y) <= panel.clipRange.w / 2).ToArray();
    }

    protected static string Sprite(string path) { return Host.Find(path).GetComponent<UISprite>().spriteName; }
}

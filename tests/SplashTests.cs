/*
 * Shows the logo scene with its version line and install flag, ignores clicks during roughly 2.5
 * simulated seconds of fade-in, and then loads login on a click.
 */
using UnityEngine;
using Xunit;

public class SplashTests : GameTest
{
    [Fact]
    public void ShowsVersionThenMovesToLoginOnlyAfterTheFadeIn()
    {
        Open("Logo/LogoScene");
        Assert.Equal("ver: " + Client.m_strGameVersion + " Build: " + Client.m_strBuildTime + "\nContact: " + Client.m_strSupportEmail,
                     Text("LogoScene/Background/Version"));
        Assert.Equal("true", PlayerPrefs.GetString("InstallGame"));

        Click("LogoScene/Background");
        Assert.Equal(string.Empty, Application.loadedLevelName);

        Player.Run(2.5f);
        Click("LogoScene/Background");
        Assert.Equal("login", Application.loadedLevelName);
    }
}

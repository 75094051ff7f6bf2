using UnityEngine;

/// <summary>
/// Settings kept on the device.
/// </summary>
public class UserSettings
{
    private const string m_strSNSTokenKey = "SNSToken";

    /// <summary>
    /// Token of the last share to the social network, kept for the next share.
    /// </summary>
    public static string SNSToken
    {
        get { return PlayerPrefs.GetString(m_strSNSTokenKey, null); }
        set
        {
            PlayerPrefs.SetString(m_strSNSTokenKey, value);
            PlayerPrefs.Save();
        }
    }
}

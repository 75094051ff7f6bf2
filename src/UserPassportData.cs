/*
 * Keeps the sign-in passport as one JSON string under a single PlayerPrefs key, and parses that
 * string again on every property read. A missing key, a missing field or a JSON null field all
 * read as an empty string, so hasLoginGameKey treats an empty key as not signed in. writePassPort
 * replaces the whole string and saves it at once.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// The passport saved on the device after sign-in: uid, key, timestamp, user name and the game
/// server (host:port) to play on.
/// </summary>
public class UserPassportData
{
    private const string m_strPassPortKey = "PassPort";

    private static string Get(string field)
    {
        if (!PlayerPrefs.HasKey(m_strPassPortKey))
        {
            return string.Empty;
        }
        JsonData passport = JsonMapper.ToObject(PlayerPrefs.GetString(m_strPassPortKey));
        return passport.ContainsKey(field) && passport[field] != null ? passport[field].ToString() : string.Empty;
    }

    public static string Uid { get { return Get("uid"); } }
    public static string Key { get { return Get("key"); } }
    public static string Timestamp { get { return Get("timestamp"); } }
    public static string UserName { get { return Get("username"); } }
    public static string GameServerIP { get { return Get("server"); } }
    public static string InviteCode { get { return Get("invitecode"); } }

    public static bool hasLoginGameKey()
    {
        return !string.IsNullOrEmpty(Key);
    }

    public static void writePassPort(string passport)
    {
        PlayerPrefs.SetString(m_strPassPortKey, passport);
        PlayerPrefs.Save();
    }
}

using System;
using UnityEngine;

/// <summary>
/// Shared helpers: times, art paths and the nickname check.
/// </summary>
public class Common
{
    /// <summary>
    /// Local date and time of a unix time in seconds.
    /// </summary>
    public static string GetTime(string unixTime)
    {
        return DateTimeOffset.FromUnixTimeSeconds(long.Parse(unixTime)).ToLocalTime().ToString("yyyy-MM-dd HH:mm");
    }

    public static string GetCardHeadPath(string cardID)
    {
        return "Texture/CardHead/" + cardID;
    }

    /// <summary>
    /// A player's head art by head id and sex.
    /// </summary>
    public static string GetCardHeadPath(string head, string sex)
    {
        return "Texture/UserHead/" + sex + "_" + head;
    }

    public static string GetCardImgPath(string cardID)
    {
        return "Texture/CardImg/" + cardID;
    }

    public static string GetRuneImgPath(string runeID)
    {
        return "Texture/Rune/" + runeID;
    }

    /// <summary>
    /// True when the name can be used: 1 to 12 characters, none of them blank, control or markup.
    /// </summary>
    public static bool CheckStringIllegal(string str, UIFont font)
    {
        if (string.IsNullOrEmpty(str) || str.Length > 12)
        {
            return false;
        }
        foreach (char c in str)
        {
            if (char.IsWhiteSpace(c) || char.IsControl(c) || "[]<>{}\\/'\"%&".IndexOf(c) >= 0)
            {
                return false;
            }
        }
        return true;
    }
}

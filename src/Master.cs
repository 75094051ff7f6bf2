using System;
using LitJson;
using UnityEngine;

/// <summary>
/// The master account service at the passport URL: login (which saves the passport it answers,
/// with "current" as the game server), server selection and the check after the nickname.
/// </summary>
public class Master
{
    private static string Url(string action)
    {
        return GameClient.Instance.m_strPassPortLoginURL + "master.php?do=" + action;
    }

    public static void Login(Action<Response> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("Udid", GameClient.Instance.UDID);
        HttpClient.Instance.Request(Url("login"), form, (res) =>
        {
            if (res.Success && res.Data.Contains("current"))
            {
                JsonData passport = new JsonData();
                foreach (string field in new[] { "uid", "key", "timestamp", "username" })
                {
                    passport[field] = res.Data[field].ToString();
                }
                passport["server"] = res.Data["current"].ToString();
                UserPassportData.writePassPort(passport.ToJson());
            }
            callback(res);
        });
    }

    public static void Pselect(Action<Response> callback)
    {
        HttpClient.Instance.Request(Url("pselect"), null, callback);
    }

    public static void Pcheck(Action<Response> callback)
    {
        HttpClient.Instance.Request(Url("pcheck"), null, callback);
    }
}

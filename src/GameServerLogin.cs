using System;
using UnityEngine;

/// <summary>
/// Signs in to the game server with the saved passport and keeps the user data it answers.
/// </summary>
public class GameServerLogin
{
    public static void Login(Action<Response> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("UserName", UserPassportData.UserName);
        form.AddField("time", UserPassportData.Timestamp);
        form.AddField("Udid", GameClient.Instance.UDID);
        HttpClient.Instance.Request("user.php?do=Login", form, (res) =>
        {
            if (res.Success)
            {
                UserData.Instance.Read(res.Data["user"]);
            }
            callback(res);
        });
    }
}

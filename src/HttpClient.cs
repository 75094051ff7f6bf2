using System;
using UnityEngine;

/// <summary>
/// Posts forms to the game server named by the passport (Request) and to the arcade server
/// (Request2). Answers are handed to the callback on a later frame, never inside the call.
/// </summary>
public class HttpClient : Singleton<HttpClient>
{
    public void Request(string url, WWWForm form, Action<Response> callback)
    {
        if (form == null)
        {
            form = new WWWForm();
        }
        // The passport identifies the player to the game server.
        form.AddField("uid", UserPassportData.Uid);
        form.AddField("key", UserPassportData.Key);
        if (!url.StartsWith("http"))
        {
            url = "http://" + UserPassportData.GameServerIP + "/" + url;
        }
        Wait(new WWW(url, form), (www) =>
        {
            if (callback != null) callback(new Response(www));
        });
    }

    public void Request2(string url, WWWForm form, Action<Response2> callback)
    {
        Wait(new WWW(GameClient.Instance.m_strArcadeURL + url, form), (www) =>
        {
            if (callback != null) callback(new Response2(www));
        });
    }

    private void Wait(WWW www, Action<WWW> done)
    {
        GameClient.Instance.NextTick(() =>
        {
            if (www.isDone) done(www);
            else Wait(www, done);
        });
    }
}

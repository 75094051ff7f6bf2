using System;
using LitJson;
using UnityEngine;

/// <summary>
/// A game server answer: {"status": 1, "data": {...}}; any other status is a refusal. Data is an
/// empty object when the answer has none.
/// </summary>
public class Response
{
    public bool NetError { get; private set; }
    public int Status { get; private set; }
    public JsonData Data { get; private set; }

    public bool Success
    {
        get { return !NetError && Status == 1; }
    }

    public Response(WWW www)
    {
        Data = JsonMapper.ToObject("{}");
        if (www.error != null)
        {
            NetError = true;
            return;
        }
        try
        {
            JsonData json = JsonMapper.ToObject(www.text);
            Status = (int)json["status"];
            if (json.ContainsKey("data") && json["data"] != null)
            {
                Data = json["data"];
            }
        }
        catch (Exception)
        {
            NetError = true;
        }
    }
}

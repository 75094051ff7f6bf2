using UnityEngine;

/// <summary>
/// An arcade server answer, in the same envelope as the game server's.
/// </summary>
public class Response2 : Response
{
    public Response2(WWW www) : base(www)
    {
    }
}

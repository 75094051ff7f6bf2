// Stand-in for the platform sign-in SDK: the platform cannot be had, so sign-in answers 0 (signed in).
using System;

public class TordaViaSDK
{
    public void Login(Action<int> callback)
    {
        callback(0);
    }
}

using System;

/// <summary>
/// Hands calls made on other threads, such as SDK answers, to the main thread's next frame.
/// </summary>
public class Loom
{
    public static void QueueOnMainThread(Action action)
    {
        GameClient.Instance.NextTick(action);
    }
}

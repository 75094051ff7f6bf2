/// <summary>
/// Callback that receives a result code.
/// </summary>
public delegate void CallbackInt(int value);

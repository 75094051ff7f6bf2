/// <summary>
/// Game audio settings.
/// </summary>
public class AudioSystem
{
    /// <summary>
    /// Background music is off while set.
    /// </summary>
    public static bool DisableBGM { get; set; }
}

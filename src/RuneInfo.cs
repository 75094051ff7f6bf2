/// <summary>
/// One rune of the rune data.
/// </summary>
public class RuneInfo
{
    public enum RuneProp
    {
        R_Thunder = 1,
        R_Water,
        R_Wind,
        R_Fire
    }

    public string RuneId;
    public string RuneName;
    public string Property;
    public int Star;
}

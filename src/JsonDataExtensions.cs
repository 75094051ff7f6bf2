using LitJson;

/// <summary>
/// Whether a JSON object has a key, as the older LitJson's JsonData.Contains answered.
/// </summary>
public static class JsonDataExtensions
{
    public static bool Contains(this JsonData data, string key)
    {
        return data.ContainsKey(key);
    }
}

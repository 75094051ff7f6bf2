using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The rune data, read from Data/RuneData in the Resources folders.
/// </summary>
public class RuneDataBase : Singleton<RuneDataBase>
{
    private readonly Dictionary<string, RuneInfo> m_runes = new Dictionary<string, RuneInfo>();

    public RuneDataBase()
    {
        TextAsset asset = Resources.Load("Data/RuneData") as TextAsset;
        foreach (RuneInfo rune in JsonMapper.ToObject<RuneInfo[]>(asset.text))
        {
            m_runes[rune.RuneId] = rune;
        }
    }

    /// <summary>
    /// The rune of the id, or null.
    /// </summary>
    public RuneInfo GetRuneForID(string id)
    {
        RuneInfo rune;
        return m_runes.TryGetValue(id, out rune) ? rune : null;
    }
}

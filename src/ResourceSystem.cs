using System;

/// <summary>
/// Loads assets from the Resources folders and calls back at once; a missing path gives null.
/// </summary>
public class ResourceSystem
{
    /// <summary>
    /// Remembers a load so it can be made again, as after the app resumes.
    /// </summary>
    public class Loader
    {
        private readonly string m_strPath;
        private readonly Action<UnityEngine.Object> m_callback;

        public Loader(string path, Action<UnityEngine.Object> callback)
        {
            m_strPath = path;
            m_callback = callback;
        }

        public void Reload()
        {
            m_callback(UnityEngine.Resources.Load(m_strPath));
        }
    }

    public static void Load(string path, Action<UnityEngine.Object> callback)
    {
        callback(UnityEngine.Resources.Load(path));
    }

    public static void Load(string path, ref Loader loader, Action<UnityEngine.Object> callback)
    {
        loader = new Loader(path, callback);
        loader.Reload();
    }
}

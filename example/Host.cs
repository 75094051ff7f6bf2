// The host: plays Unity's part. It starts the stand-in game server, makes GameClient from its
// settings, opens the splash layer and reads commands, one a line, printing the screen after each.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
    /// <summary>Starts the stand-in server on the settings' address, with the game's clock.</summary>
    public static GameServer.Server StartServer()
    {
        GameServer.Server server = new GameServer.Server(GameClient.Instance.m_strPassPortLoginURL);
        server.State.Now = () => Time.time;
        server.Start();
        return server;
    }

    /// <summary>The object at a path of names from the UI root, or null.</summary>
    public static GameObject Find(string path)
    {
        Transform t = UISystem.Instance.Root.transform.Find(path);
        return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
    }

    /// <summary>
    /// A tap, where the object's collider (if any) is on: the object becomes the selection; OnClick
    /// goes to it alone; a named message goes to the nearest object upwards that has such a method.
    /// </summary>
    public static void Click(GameObject obj, string message)
    {
        Collider collider = obj.GetComponent<Collider>();
        if (collider != null && !collider.enabled) return;
        UICamera.selectedObject = obj;
        if (message == null)
        {
            obj.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            return;
        }
        for (Transform t = obj.transform; t != null; t = t.parent)
        {
            if (t.gameObject.GetComponents<Component>().Any(c => c is MonoBehaviour && HasMethod(c, message)))
            {
                t.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
                return;
            }
        }
    }

    static bool HasMethod(Component c, string name)
    {
        for (Type type = c.GetType(); type != null; type = type.BaseType)
        {
            if (type.GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly) != null) return true;
        }
        return false;
    }

    /// <summary>The active objects under the UI root with their texts and sprites, the scene and the loading mark.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("== scene: ").Append(Application.loadedLevelName.Length > 0 ? Application.loadedLevelName : "-");
        if (UISystem.Instance.IsLoading) sb.Append("  [loading]");
        sb.AppendLine();
        for (int i = 0; i < UISystem.Instance.Root.transform.childCount; i++) Print(UISystem.Instance.Root.transform.GetChild(i), 0, sb);
        return sb.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf) return;
        sb.Append(new string(' ', depth * 2)).Append(t.name);
        foreach (Component c in t.gameObject.GetComponents<Component>())
        {
            if (c is UILabel && ((UILabel)c).text.Length > 0) sb.Append(" \"").Append(((UILabel)c).text.Replace("\n", "\\n")).Append('"');
            if (c is UISprite && ((UISprite)c).spriteName.Length > 0) sb.Append(" [").Append(((UISprite)c).spriteName).Append(']');
            if (c is UITexture && ((UITexture)c).mainTexture != null) sb.Append(" [texture ").Append(((UITexture)c).mainTexture.name).Append(']');
        }
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1, sb);
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Command(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        GameObject obj = words.Length > 1 && words[0] != "open" && words[0] != "wait" ? Find(words[1]) : null;
        switch (words[0])
        {
            case "quit":
                return false;
            case "open":
                UISystem.Instance.CreateLayer(words[1]);
                break;
            case "wait":
                Player.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "click":
            case "type":
            case "drag":
                if (obj == null)
                {
                    output.WriteLine("no active object at " + words[1]);
                    return true;
                }
                if (words[0] == "click") Click(obj, words.Length > 2 ? words[2] : null);
                else if (words[0] == "type") { UIInput input = obj.GetComponent<UIInput>(); input.selected = true; input.text = words.Length > 2 ? words[2] : string.Empty; }
                else obj.GetComponent<UIDraggablePanel>().MoveRelative(new Vector3(0, float.Parse(words[2], CultureInfo.InvariantCulture), 0));
                break;
            case "show":
                break;
            default:
                output.WriteLine("commands: open LAYER, click PATH [MESSAGE], type PATH TEXT, wait SECONDS, drag PATH DY, show, quit");
                return true;
        }
        Player.Run(0.2f);
        output.Write(Screen());
        return true;
    }

    public static void Main(string[] args)
    {
        using (GameServer.Server server = StartServer())
        {
            UISystem.Instance.CreateLayer("Logo/LogoScene");
            Player.Step(Player.FrameTime);
            Console.Write(Screen());
            string line;
            while ((line = Console.ReadLine()) != null && Command(line, Console.Out))
            {
            }
        }
    }
}

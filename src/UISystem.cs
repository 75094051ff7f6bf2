using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stack of UI layers under one root. A new layer is sent OnLoad and shows loading while the
/// operation says so; going back destroys a layer and sends OnRefresh to the layer then on top.
/// </summary>
public class UISystem : Singleton<UISystem>
{
    public class LoadOperation
    {
        public bool bInLoading;
    }

    private GameObject m_objRoot;
    private readonly List<GameObject> m_objLayers = new List<GameObject>();
    private bool m_bLoading;

    public GameObject Root
    {
        get
        {
            if (!m_objRoot)
            {
                m_objRoot = new GameObject("UI Root");
                m_objLayers.Clear();
                m_bLoading = false;
            }
            return m_objRoot;
        }
    }

    /// <summary>
    /// Whether the loading mark is shown.
    /// </summary>
    public bool IsLoading
    {
        get { return m_bLoading; }
    }

    private GameObject Open(string path)
    {
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("GUI/" + path)) as GameObject;
        obj.transform.parent = Root.transform;
        return obj;
    }

    public GameObject CreateLayer(string path)
    {
        GameObject layer = Open(path);
        m_objLayers.Add(layer);
        LoadOperation op = new LoadOperation();
        layer.SendMessage("OnLoad", op, SendMessageOptions.DontRequireReceiver);
        if (op.bInLoading)
        {
            ShowLoading(layer);
        }
        return layer;
    }

    public void CreateMessageBox(string path, Action<GameObject> callback)
    {
        callback(Open(path));
    }

    public void ShowLoading(GameObject layer)
    {
        m_bLoading = true;
    }

    public void OnLoadOK(GameObject layer)
    {
        m_bLoading = false;
    }

    public void Backward(GameObject layer)
    {
        m_objLayers.Remove(layer);
        UnityEngine.Object.Destroy(layer);
        m_objLayers.RemoveAll(l => !l);
        if (m_objLayers.Count > 0)
        {
            m_objLayers[m_objLayers.Count - 1].SendMessage("OnRefresh", new LoadOperation(), SendMessageOptions.DontRequireReceiver);
        }
    }
}

/*
 * Provides the client's settings from fields set on a prefab, plus a queue of deferred calls.
 * Instance loads and instantiates that prefab on first use, and the copy's Awake stores itself in
 * s_instance, which the getter then returns. NextTick stamps each call with the current frame and
 * a due time. Update runs a call only on a later frame, once that time is reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The client's settings and services, made once from the settings layout "GameClient" and kept
/// across scenes. NextTick runs queued calls on a later frame, after the delay given.
/// </summary>
public class GameClient : MonoBehaviour
{
    public enum LoginType
    {
        Login_Passport = 0,
        Login_Master
    }

    public string m_strGameVersion;
    public string m_strBuildTime;
    public string m_strSupportEmail;
    public string m_strLanguage;
    public string m_strGameName;
    public string m_strPassPortLoginURL;
    public string m_strPassPortPayURL;
    public string m_strOrigin;
    public string m_strAppKey;
    public string m_strAppSectret;
    public string m_strRedirectUrl;
    /// <summary>
    /// Base URL of the arcade (playground) server.
    /// </summary>
    public string m_strArcadeURL;
    public bool IsLocalTest;
    public LoginType m_LoginType;

    private static GameClient s_instance;
    private readonly DeviceConnector m_pobjConnector = new DeviceConnector();

    private class Tick
    {
        public Action m_call;
        public float m_fTime;
        public int m_n32Frame;
    }
    private readonly List<Tick> m_ticks = new List<Tick>();

    public static GameClient Instance
    {
        get
        {
            // This is Unity's bool test, so a destroyed instance also counts as missing and a
            // fresh copy is built.
            if (!s_instance)
            {
                GameObject obj = Instantiate(Resources.Load("GameClient")) as GameObject;
                DontDestroyOnLoad(obj);
            }
            return s_instance;
        }
    }

    public string UDID
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    public DeviceConnector Connector
    {
        get { return m_pobjConnector; }
    }

    void Awake()
    {
        s_instance = this;
    }

    void Start()
    {
        // The passport SDK takes its URLs from these settings.
        Singleton<IfreeSDK>.Instance.InitIfreeSDK();
    }

    public void LoadScene(string name)
    {
        Application.LoadLevel(name);
    }

    public void NextTick(Action call)
    {
        NextTick(call, 0f);
    }

    public void NextTick(Action call, float delay)
    {
        lock (m_ticks)
        {
            // The stored frame makes even a zero delay wait for the next frame, because Update
            // needs a strictly greater frame count. For example, a call queued on frame 10 at time
            // 5.0 with delay 0.5 runs on the first frame after 10 where Time.time is at least 5.5.
            m_ticks.Add(new Tick { m_call = call, m_fTime = Time.time + delay, m_n32Frame = Time.frameCount });
        }
    }

    public void NextTick(CallbackInt callback, int value, float delay)
    {
        NextTick(() => callback(value), delay);
    }

    void Update()
    {
        List<Tick> due;
        lock (m_ticks)
        {
            due = m_ticks.FindAll(t => t.m_n32Frame < Time.frameCount && t.m_fTime <= Time.time);
            // Due calls are taken out under the lock and run after it is released, so a running
            // call can queue new ticks; those carry the current frame and wait at least one more
            // frame. A call that throws is logged, and the remaining calls still run.
            m_ticks.RemoveAll(due.Contains);
        }
        foreach (Tick tick in due)
        {
            try
            {
                tick.m_call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

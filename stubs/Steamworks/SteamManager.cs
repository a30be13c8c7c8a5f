// Stand-in for the SteamManager script of Steamworks.NET (global namespace): keeps the Steam API
// initialised while it lives and runs Steam's callbacks each frame.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager s_Instance;

    [System.NonSerialized] bool m_Initialized;

    /// <summary>Whether a SteamManager is alive and SteamAPI.Init succeeded.</summary>
    public static bool Initialized
    {
        get { return s_Instance != null && s_Instance.m_Initialized; }
    }

    void Awake()
    {
        if (s_Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_Instance = this;
        DontDestroyOnLoad(gameObject);
        m_Initialized = SteamAPI.Init();
        if (!m_Initialized)
            Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed.", this);
    }

    void OnDestroy()
    {
        if (s_Instance != this)
            return;
        s_Instance = null;
        if (m_Initialized)
            SteamAPI.Shutdown();
    }

    void Update()
    {
        if (m_Initialized)
            SteamAPI.RunCallbacks();
    }

    internal static void ResetInstance()
    {
        s_Instance = null;
    }
}

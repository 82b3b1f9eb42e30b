// Stand-in for SteamManager (global namespace), the MonoBehaviour that starts Steamworks.NET: one kept across scenes, it starts the Steam stand-in when it wakes and runs its callbacks every frame.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager instance;

    /// <summary>Whether Steam was started, so its stats, achievements, leaderboards and cloud can be used.</summary>
    public static bool Initialized { get; private set; }

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        Initialized = SteamAPI.Init();
        if (!Initialized) Debug.LogError("[Steamworks.NET] SteamAPI.Init() failed.");
    }

    private void Update()
    {
        if (Initialized) SteamAPI.RunCallbacks();
    }

    private void OnDestroy()
    {
        if (instance != this) return;
        instance = null;
        if (Initialized) SteamAPI.Shutdown();
        Initialized = false;
    }
}

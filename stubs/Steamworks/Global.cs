// Stand-in for Steamworks (Global): a plain replacement written from its callers in src/.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get; set; }
}

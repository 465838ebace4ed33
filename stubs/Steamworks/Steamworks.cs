// Stand-in for Steam and its Unity helper, not Steam's code: SteamManager is ready once its Awake
// ran; SteamUserStats keeps the achievements set in memory, and StoreStats stores them.
using System.Collections.Generic;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get; private set; }

    void Awake()
    {
        Initialized = true;
    }
}

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static HashSet<string> set = new HashSet<string>();
        private static HashSet<string> stored = new HashSet<string>();

        public static bool SetAchievement(string name)
        {
            set.Add(name);
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = set.Contains(name);
            return true;
        }

        public static bool StoreStats()
        {
            stored.UnionWith(set);
            return true;
        }
    }
}

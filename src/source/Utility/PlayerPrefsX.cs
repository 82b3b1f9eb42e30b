using System;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra
{
    public static class PlayerPrefsX
    {
        public static void SetInt(string p0, int width) { throw new NotImplementedException(); }
        public static void Save() { throw new NotImplementedException(); }
        public static bool HasKey(string p0) { throw new NotImplementedException(); }
        public static int GetInt(string p0) { throw new NotImplementedException(); }
        public static int GetProtectedInt(string prefsKey, int p1) { throw new NotImplementedException(); }
        public static float GetFloat(string playerPrefsKey, float defaultValue) { throw new NotImplementedException(); }
        public static void SetFloat(string playerPrefsKey, float value) { throw new NotImplementedException(); }
        public static bool GetBool(string playerPrefsKey, bool defaultValue) { throw new NotImplementedException(); }
        public static void SetBool(string playerPrefsKey, bool value) { throw new NotImplementedException(); }
        public static int GetInt(string p0, int value) { throw new NotImplementedException(); }
        public static string GetString(string playerPrefKey) { throw new NotImplementedException(); }
        public static void DeleteKey(string playerPrefKey) { throw new NotImplementedException(); }
        public static void SetString(string playerPrefKey, string item) { throw new NotImplementedException(); }
        public static bool GetBool(string p0) { throw new NotImplementedException(); }
        public static void DeleteAll() { throw new NotImplementedException(); }
        public static string GetString(string p0, string p1) { throw new NotImplementedException(); }
        public static string GetProtectedString(string payoutCacheKey, string p1) { throw new NotImplementedException(); }
        public static void SetProtectedInt(string prefsKey, int p1) { throw new NotImplementedException(); }
        public static void SetProtectedString(string payoutCacheKey, string cacheString) { throw new NotImplementedException(); }
    }
}

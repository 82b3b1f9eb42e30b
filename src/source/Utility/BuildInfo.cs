using System;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra
{
    public static class BuildInfo
    {
        public static string VersionString { get; set; }
        public static string GetSystemInformationText(bool p0) { throw new NotImplementedException(); }
        public static string Platform { get; set; }
        public static string Store { get; set; }
        public static bool IsProduction { get; set; }
        public static bool IsBeta { get; set; }
        public static string BuildType { get; set; }
    }
}

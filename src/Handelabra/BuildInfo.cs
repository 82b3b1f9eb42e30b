using System;
using System.Reflection;
using System.Text;
using UnityEngine;

// Build metadata for the desktop (Steam) build.

namespace Handelabra {
	public static class BuildInfo {

		// The version of this assembly, as set by the build.
		public static string VersionString {
			get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
		}

		public static string Platform {
			get { return Application.platform.ToString(); }
		}

		public static string Store {
			get { return "Steam"; }
		}

#if DEBUG
		public static string BuildType {
			get { return "Debug"; }
		}

		public static bool IsProduction {
			get { return false; }
		}
#else
		public static string BuildType {
			get { return "Release"; }
		}

		public static bool IsProduction {
			get { return true; }
		}
#endif

		// There is no separate beta channel for this build.
		public static bool IsBeta {
			get { return false; }
		}

		// One item per line. includeDetails adds store, build type and machine details.
		public static string GetSystemInformationText(bool includeDetails) {
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("Version: " + VersionString);
			sb.AppendLine("Platform: " + Platform);
			sb.AppendLine("OS: " + Environment.OSVersion);
			sb.Append(".NET: " + Environment.Version);
			if (includeDetails) {
				sb.AppendLine();
				sb.AppendLine("Store: " + Store);
				sb.AppendLine("Build Type: " + BuildType);
				sb.AppendLine("64-bit OS: " + Environment.Is64BitOperatingSystem);
				sb.AppendLine("64-bit Process: " + Environment.Is64BitProcess);
				sb.Append("Processor Count: " + Environment.ProcessorCount);
			}
			return sb.ToString();
		}
	}
}

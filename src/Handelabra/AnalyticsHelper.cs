/*
 * Each Log method builds a parameter dictionary keyed by string, or passes none, and hands it with
 * an event name to LogEvent. LogEvent sends it as a Unity Analytics custom event and logs a
 * warning for any result other than Ok.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

// Sends the app's analytics events to Unity Analytics. Nothing is sent until Initialize is called.

namespace Handelabra {
	public class AnalyticsHelper {

		/// <summary>
		/// Only Initialize sets this and nothing clears it. While it is false, LogEvent drops every
		/// event without any message.
		/// </summary>
		public static bool UnityEnabled { get; private set; }

		public static void Initialize() {
			UnityEnabled = true;
		}

		public static void LogEvent(string name, Dictionary<string, object> parameters) {
			if (UnityEnabled) {
				// The parameters may be null, as the tutorial events pass, which sends the event
				// name alone.
				AnalyticsResult res = AnalyticsEvent.Custom(name, parameters);
				if (res != AnalyticsResult.Ok) {
					// A failed send is only logged; the event is not retried or kept.
					Debug.LogWarningFormat("Unity Analytics error: {0}", res);
				}
			}
		}

		// The two flags are not recorded: the event is sent without parameters.
		public static void LogEvent(string name, bool p1, bool p2) {
			LogEvent(name, null);
		}

		/// <summary>
		/// Sends the flag under the parameter name "value", so LogBooleanEvent("Music", true) sends
		/// "Music" with value = true.
		/// </summary>
		public static void LogBooleanEvent(string name, bool value) {
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters["value"] = value;
			LogEvent(name, parameters);
		}

		/// <summary>
		/// The screen name goes in the "screen" parameter of one shared "Screen Visit" event, not
		/// in the event name.
		/// </summary>
		public static void LogScreenVisit(string sceneName) {
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters["screen"] = sceneName;
			LogEvent("Screen Visit", parameters);
		}

		public static void LogAchievementUnlocked(string identifier) {
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters["identifier"] = identifier;
			LogEvent("Achievement Unlocked", parameters);
		}

		/// <summary>
		/// The tutorial events carry no parameters, so only their names tell them apart.
		/// </summary>
		public static void LogTutorialStart() {
			LogEvent("Tutorial Start", null);
		}

		public static void LogTutorialSkip() {
			LogEvent("Tutorial Skip", null);
		}

		public static void LogTutorialComplete() {
			LogEvent("Tutorial Complete", null);
		}

		public static void LogStartupEvent(string platform, string store, bool isProduction, bool isBeta) {
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters["platform"] = platform;
			parameters["store"] = store;
			parameters["isProduction"] = isProduction;
			parameters["isBeta"] = isBeta;
			LogEvent("Startup", parameters);
		}
	}
}

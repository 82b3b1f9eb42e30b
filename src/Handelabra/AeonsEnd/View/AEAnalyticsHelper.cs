/*
 * Builds analytics payloads describing a game and sends them as events. Game start and game over
 * go through Unity's AnalyticsEvent and are sent only when the inherited UnityEnabled flag is set,
 * with any non-Ok result logged as a warning. The other events pass a name and a parameter
 * dictionary to the inherited LogEvent. GetGameParameters supplies the shared game description:
 * nemesis, difficulty, one entry per mage, the continued flag and the supply list.
 */
using System.Collections.Generic;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Model;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Random = UnityEngine.Random;

namespace Handelabra.AeonsEnd.View
{
    public class AEAnalyticsHelper : AnalyticsHelper
    {
        /// <summary>
        /// isContinued is both printed to the console and stored under "IsContinued" in the
        /// payload.
        /// </summary>
        public static void LogGameStart(Game game, bool isContinued)
        {
            if (UnityEnabled)
            {
                Debug.Log("Analytics LogGameStart: " + isContinued);

                AnalyticsResult res = AnalyticsEvent.GameStart(GetGameParameters(game, isContinued));

                if (res != AnalyticsResult.Ok)
                {
                    Debug.LogWarningFormat("Unity Analytics error: {0}", res);
                }
            }
        }

        /// <summary>
        /// Sends the shared game parameters plus the ending result; "IsContinued" is always false
        /// here.
        /// </summary>
        public static void LogGameOver(Game game, EndingResult endingResult)
        {
            if (UnityEnabled)
            {
                Debug.Log("Analytics LogGameOver");

                Dictionary<string, object> parameters = GetGameParameters(game);
                parameters["EndingResult"] = endingResult.ToString();

                // No level name is passed, so the ending is carried only in the dictionary.
                AnalyticsResult res = AnalyticsEvent.GameOver(null, parameters);

                if (res != AnalyticsResult.Ok)
                {
                    Debug.LogWarningFormat("Unity Analytics error: {0}", res);
                }
            }
        }

        /// <summary>
        /// Unlike the start and over events, this method does not check UnityEnabled itself before
        /// logging.
        /// </summary>
        public static void LogOtherGameEvent(string name, Game game, bool isContinued = false)
        {
            var parameters = GetGameParameters(game, isContinued);

            LogEvent(name, parameters);
        }

        /// <summary>
        /// When the preference has never been saved, the event reports "RandomSetup".
        /// </summary>
        public static void LogMarketSetupChanged()
        {
            //fetch the value of the persistant data storing Market Setup
            string setupSelection = PlayerPrefsX.GetString("MarketSetup", "RandomSetup");

            //create new dict
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            //assign the Market Setup type to a key
            parameters["setup"] = setupSelection;

            //log the event
            LogEvent("NewGame Market Setup Changed", parameters);
        }

        public static void LogSupplyCardChosen(string identifier)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["identifier"] = identifier;

            LogEvent("NewGame Supply Card Chosen", parameters);
        }

        public static void LogCustomizeChosen(string prefsKey, string item)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // Removes every "Custom" in the key, so "CustomCardBack" is sent as "CardBack".
            parameters["key"] = prefsKey.Replace("Custom","");
            // A null item means the default choice, so it is reported as "Default".
            parameters["value"] = item ?? "Default";

            LogEvent("Customize Selected", parameters);
        }

        static Dictionary<string, object> GetGameParameters(Game game, bool isContinued = false)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters["Nemesis"] = game.Nemesis.Identifier;
            parameters["Difficulty"] = game.GameDifficulty.ToString();
            // Mage keys are numbered from zero in mage order, so a two-mage game adds "Mage0" and
            // "Mage1".
            for (int i = 0; i < game.Mages.Count(); i++)
            {
                parameters["Mage" + i] = game.Mages.ElementAt(i).Identifier;
            }
            parameters["IsContinued"] = isContinued;

            // Supply pile identifiers are joined into a single comma-separated string.
            parameters["Supply"] = game.GetSupplyPileLocations().Select(s => s.Identifier).ToRecursiveString(",");

            return parameters;
        }
    }
}

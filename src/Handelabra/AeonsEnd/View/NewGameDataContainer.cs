/*
 * Holds the setup for the next game: nemesis, mages, supply card identifiers, difficulty, an
 * optional fixed nemesis deck and a tutorial flag. This lives in a single component reachable
 * through the static Instance. CreateInstance destroys any previous container, creates a fresh one
 * and clears it. Each Configure method calls Clear first and then fills the fields from a saved
 * game, from a random quick-play draw, or from the fixed tutorial constants.
 */
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using Handelabra.AeonsEnd.Engine.Model.Definitions;
using Handelabra.AeonsEnd.View;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class NewGameDataContainer : MonoBehaviour
    {
        /// <summary>
        /// Assigned only by CreateInstance, so it points at the most recently created container.
        /// </summary>
        public static NewGameDataContainer Instance { get; private set; } = null;

        // Used to describe the game
        public string Nemesis;
        public List<string> Mages = new List<string>();
        public List<string> SupplyCards = new List<string>();
        public Difficulty Difficulty;

        /// <summary>
        /// Stays null unless ConfigureForTutorial supplies a fixed list.
        /// </summary>
        public List<string> NemesisCards = null;

        public bool IsTutorial = false;

        public static NewGameDataContainer CreateInstance(bool dontDestroy = false)
        {
            // Unity's Destroy takes effect at the end of the frame, so Instance is set to null
            // right away rather than left pointing at the dying object.
            if (NewGameDataContainer.Instance != null)
            {
                Destroy(NewGameDataContainer.Instance.gameObject);
                NewGameDataContainer.Instance = null;
            }
            
            GameObject newContainer = new GameObject(nameof(NewGameDataContainer));
            NewGameDataContainer.Instance = newContainer.AddComponent<NewGameDataContainer>();

            if (dontDestroy)
                UnityEngine.Object.DontDestroyOnLoad(newContainer);

            NewGameDataContainer.Instance.Clear();

            return NewGameDataContainer.Instance;
        }

        public void Clear()
        {
            Nemesis = null;
            Mages.Clear();
            SupplyCards.Clear();
            // Reads the stored difficulty as an int and casts it back to the enum, falling back to
            // the default constant when the key is absent.
            Difficulty = (Difficulty)PlayerPrefsX.GetInt(GameConstants.DifficultyLevelKey, (int)GameConstants.DifficultyLevelDefaultValue);
            NemesisCards = null;
            IsTutorial = false;
        }

        /// <summary>
        /// NemesisCards stays null and IsTutorial stays false, because Clear runs first.
        /// </summary>
        public void ConfigureFromGame(Game game)
        {
            Clear();

            Nemesis = game.Nemesis.Identifier;
            Mages.AddRange(game.Mages.Select(m => m.Identifier));
            SupplyCards.AddRange(game.GetSupplyPileLocations().Select(s => s.Identifier));
            Difficulty = game.GameDifficulty;
        }

        public void ConfigureForQuickPlay()
        {
            Clear();

            // Seeds the generator from the current time, truncated to int, so each quick play gets
            // a different draw.
            System.Random rng = new System.Random((int)DateTime.Now.ToFileTimeUtc());

            // Assign nemesis
            Nemesis = DLCHelper.AllPlayableNemesisIdentifiers.TakeRandomFirstOrDefault(rng);

            // Only take up to 4. Technically any number > 0 is valid
            int mageCount = rng.Next(4) + 1;
            // rng.Next(4) yields 0 to 3, so mageCount ranges from 1 to 4. For example, a draw of 2
            // gives three mages.
            Mages.AddRange(DLCHelper.AllPlayableMageIdentifiers.TakeRandom(mageCount, rng));

            // Assign supply
            var randomMarketSetupIdentifier = Constants.AvailableMarketSetupIdentifiers.TakeRandomFirstOrDefault(rng);
            Debug.Log("Quick play setup: " + randomMarketSetupIdentifier);

            var marketSetup = DefinitionCache.GetMarketSetupDefinition(randomMarketSetupIdentifier);

            // Builds a fresh list on each call. AddQuickSupply removes each pick from it, so no
            // card fills two slots.
            var playerCardDefinitions = DLCHelper.AllPlayableSupplyIdentifiers.Select(c => DefinitionCache.GetPlayerCardDefinition(c)).ToList();

            foreach (var slot in marketSetup.Slots)
            {
                // Find one that fits the type & cost requirement
                AddQuickSupply(playerCardDefinitions, rng, slot.CardType, slot.MinimumCost, slot.MaximumCost);
            }

            Debug.Log("Quick play supply: " + this.SupplyCards.ToRecursiveString());
        }

        public void ConfigureForTutorial()
        {
            Clear();

            Nemesis = "Rageborne";
            Mages.AddRange(GameConstants.TutorialMageIdentifiers);
            SupplyCards.AddRange(GameConstants.TutorialSupplyCardIdentifiers);
            NemesisCards = new List<string>(GameConstants.TutorialNemesisCardIdentifiers);
            Difficulty = Difficulty.Easy;

            IsTutorial = true;
        }

        /// <summary>
        /// Keeps only cards of the slot's type, with inclusive cost bounds when given. For example,
        /// min 3 and max 5 keep costs 3, 4 and 5. It then picks one at random, removes it from the
        /// pool and records its identifier.
        /// </summary>
        private PlayerCardDefinition AddQuickSupply(List<PlayerCardDefinition> cards, System.Random rng, PlayerCardType type, int? minCost = null, int? maxCost = null)
        {
            var choices = cards.Where(c => c.PlayerCardType == type);

            if (minCost != null)
                choices = choices.Where(c => c.Cost >= minCost);

            if (maxCost != null)
                choices = choices.Where(c => c.Cost <= maxCost);

            var choice = choices.TakeRandomFirstOrDefault(rng);

            cards.Remove(choice);
            SupplyCards.Add(choice.Identifier);

            return choice;
        }
    }
}

/*
 * Decides which nemeses, mages, supply cards, basic nemesis cards, card sleeves, backgrounds and
 * per-deck skins the player may use by filtering the available identifier lists in GameConstants.
 * Every check uses one rule: an identifier is usable if it is in the matching core-game list, or
 * if DLCManager reports a purchased product with a payout of the same subtype and data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.AeonsEnd.View
{
    public class DLCHelper
    {
        /// <summary>
        /// Payout subtype strings: DLCManager compares each one with == against the subtype on
        /// store product payouts, so they must match the catalog text exactly.
        /// </summary>
        public const string NemesisSubtype = "Nemesis";
        public const string MageSubtype = "Mage";
        public const string SupplyCardSubtype = "PlayerCard";
        public const string BasicNemesisCardSubtype = "NemesisCard";
        public const string PlayerCardSleeveSubtype = "PlayerCardSleeve";
        public const string NemesisCardSleeveSubtype = "NemesisCardSleeve";
        public const string BackgroundSubtype = "Background";
        public const string SkinSubtype = "Skin";

        /// <summary>
        /// These are deferred sequences, so each enumeration runs the filter again and picks up
        /// purchases made since the last read.
        /// </summary>
        public static IEnumerable<string> AllPlayableNemesisIdentifiers => GameConstants.AvailableNemesisIdentifiers
            .Where(i => IsNemesisPlayable(i));
        public static IEnumerable<string> AllPlayableMageIdentifiers => GameConstants.AvailableMageIdentifiers
            .Where(i => IsMagePlayable(i));
        public static IEnumerable<string> AllPlayableSupplyIdentifiers => GameConstants.AvailableSupplyIdentifiers
            .Where(i => IsSupplyPlayable(i));
        public static IEnumerable<string> AllPlayableBasicNemesisCardIdentifiers => GameConstants.AvailableBasicNemesisCardIdentifiers
            .Where(i => IsBasicNemesisCardPlayable(i));
        public static IEnumerable<string> AllUsablePlayerCardSleeveIdentifiers => GameConstants.AvailablePlayerCardSleeveIdentifiers
            .Where(i => IsPlayerCardSleeveUsable(i));
        public static IEnumerable<string> AllUsableNemesisCardSleeveIdentifiers => GameConstants.AvailableNemesisCardSleeveIdentifiers
            .Where(i => IsNemesisCardSleeveUsable(i));
        public static IEnumerable<string> AllUsableBackgroundIdentifiers => GameConstants.AvailableBackgroundIdentifiers
            .Where(i => IsBackgroundUsable(i));

        public static bool IsNemesisPlayable(string identifier) => IsIdentifierPlayable(NemesisSubtype, identifier, GameConstants.CoreGameNemesisIdentifiers);
        public static bool IsMagePlayable(string identifier) => IsIdentifierPlayable(MageSubtype, identifier, GameConstants.CoreGameMageIdentifiers);
        public static bool IsSupplyPlayable(string identifier) => IsIdentifierPlayable(SupplyCardSubtype, identifier, GameConstants.CoreGameSupplyIdentifiers);
        public static bool IsBasicNemesisCardPlayable(string identifier) => IsIdentifierPlayable(BasicNemesisCardSubtype, identifier, GameConstants.CoreGameBasicNemesisCardIdentifiers);
        public static bool IsPlayerCardSleeveUsable(string identifier) => IsIdentifierPlayable(PlayerCardSleeveSubtype, identifier, GameConstants.CoreGamePlayerCardSleeveIdentifiers);
        public static bool IsNemesisCardSleeveUsable(string identifier) => IsIdentifierPlayable(NemesisCardSleeveSubtype, identifier, GameConstants.CoreGameNemesisCardSleeveIdentifiers);
        public static bool IsBackgroundUsable(string identifier) => IsIdentifierPlayable(BackgroundSubtype, identifier, GameConstants.CoreGameBackgroundIdentifiers);
        /// <summary>
        /// A skin is checked under the combined id deckIdentifier + "-" + skin, so deck "X" with
        /// skin "Y" is checked as "X-Y". A deck missing from AvailableSkins gives an empty list.
        /// </summary>
        public static IEnumerable<string> GetUsableSkinIdentifiersForDeck(string deckIdentifier) 
        {
            if (GameConstants.AvailableSkins.ContainsKey(deckIdentifier))
            {
                return GameConstants.AvailableSkins[deckIdentifier].Where(s => IsIdentifierPlayable(SkinSubtype, deckIdentifier + "-" + s, GameConstants.CoreGameSkinIdentifiers));
            }
            return new List<string>();
        }
        public static bool IsSkinUsable(string deckIdentifier, string skinIdentifier) => GetUsableSkinIdentifiersForDeck(deckIdentifier).Contains(skinIdentifier);

        /// <summary>
        /// The || short-circuits, so core identifiers never reach DLCManager. A null core list
        /// counts as no core match, which leaves a purchase as the only way in.
        /// </summary>
        private static bool IsIdentifierPlayable(string subtype, string identifier, string[] coreGameIdentifiers = null)
        {
            bool usable = (coreGameIdentifiers?.Contains(identifier) ?? false)
                || DLCManager.IsIdentifierPurchased(subtype, identifier);

            return usable;
        }
        
        /// <summary>
        /// Matches by store product id rather than by payout, and counts only products that pass
        /// the receipt check. Before the store initializes, PurchasedProducts is empty, so this
        /// returns false.
        /// </summary>
        public static bool IsProductPurchased(string productID)
        {
            return DLCManager.PurchasedProducts.Any(p => p.definition.id == productID);
        }
    }
}

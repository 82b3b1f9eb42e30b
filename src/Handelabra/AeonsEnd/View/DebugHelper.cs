/*
 * Exposes one selected DebugSettings entry through read-only properties and publishes the
 * component as a static Instance when Unity awakens it. Each property reads through _setting.
 * While _setting is null, flags give false, integers give 0, and references and the nullable
 * Difficulty give null.
 */
using UnityEngine;
using Handelabra.AeonsEnd.Engine;

namespace Handelabra.AeonsEnd.View
{
    public class DebugHelper : MonoBehaviour
    {

        /// <summary>
        /// A public field on a MonoBehaviour, so Unity serializes it and it can be filled in the
        /// Inspector.
        /// </summary>
        public DebugSettings[] Settings;
        private DebugSettings _setting;

        /// <summary>
        /// The null-conditional access followed by ?? turns a missing setting into a plain default
        /// instead of a null reference error.
        /// </summary>
        public bool ContinueGame => _setting?.ContinueGame ?? false;
        public string ContinueFile => _setting?.ContinueFile;
        public int? RandomSeed
        {
            get
            {
                // A stored seed of 0 counts as unset: 42 returns 42, but 0 returns null, just as a
                // missing setting does.
                if(_setting != null && _setting.RandomSeed != 0)
                {
                    return _setting.RandomSeed;
                }

                return null;
            }
        }
        public bool ReplayFromStart => _setting?.ReplayFromStart ?? false;
        public bool Tutorial => _setting?.Tutorial ?? false;
        public string Nemesis => _setting?.Nemesis;
        public string[] Mages => _setting?.Mages;
        public string[] PlayerCards => _setting?.PlayerCards;
        /// <summary>
        /// Left nullable, so null here means no setting is active rather than some default
        /// difficulty.
        /// </summary>
        public Difficulty? Difficulty => _setting?.Difficulty;
        public TurnOrder[] StackedTurnOrder => _setting?.StackedTurnOrder;
        public string[] InitialNemesisCards => _setting?.InitialNemesisCards;
        public string[] StackedNemesisCards => _setting?.StackedNemesisCards;
        public string[] DiscardNemesisCards => _setting?.DiscardNemesisCards;
        public string[] StackedSpecialCards => _setting?.StackedSpecialCards;
        public int InitialNemesisDamage => _setting?.InitialNemesisDamage ?? 0;
        public int InitialGraveholdDamage => _setting?.InitialGraveholdDamage ?? 0;
        public int InitialAether => _setting?.InitialAether ?? 0;
        public int InitialCharges => _setting?.InitialCharges ?? 0;
        public int InitialMageDamage => _setting?.InitialMageDamage ?? 0;
        public int InitialNemesisTokens => _setting?.InitialNemesisTokens ?? 0;
        public string[] InitialPreppedSpells => _setting?.InitialPreppedSpells;
        public string[] InitialHand => _setting?.InitialHand;
        public bool PutDeckInDiscard => _setting?.PutDeckInDiscard ?? false;
        public string[] StackedPlayerDeck => _setting?.StackedPlayerDeck;
        public string[] StackedVortexDeck => _setting?.StackedVortexDeck;
        public string Background => _setting?.Background;

        public static DebugHelper Instance { get; private set; }

        void Awake()
        {
            // Each Awake overwrites Instance, so with several DebugHelpers the last one awakened
            // wins. Before any Awake, Instance is null.
            Instance = this;
        }
    }
}

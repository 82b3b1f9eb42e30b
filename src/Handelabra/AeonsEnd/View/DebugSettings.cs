/*
 * Editor-creatable asset of debug setup values: user name, a file to continue, random seed,
 * nemesis and mages, and difficulty. It also holds stacked or initial cards for the various decks
 * and the hand, plus starting damage, tokens, aether and charges. This file only stores the
 * values.
 */
using Handelabra.AeonsEnd.Engine;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	[CreateAssetMenu]
	public class DebugSettings : ScriptableObject
	{
		public string UserName;

		public bool ContinueGame;

		public string ContinueFile;

		public int RandomSeed;

		public bool ReplayFromStart;

		public bool Tutorial;

		public string Nemesis;

		public string[] Mages;

		public string[] PlayerCards;

		/// <summary>
		/// A new asset starts at NORMAL difficulty.
		/// </summary>
		public Difficulty Difficulty = Difficulty.NORMAL;

		public TurnOrder[] StackedTurnOrder;

		public string[] InitialNemesisCards;

		public string[] StackedNemesisCards;

		public string[] DiscardNemesisCards;

		public string[] StackedSpecialCards;

		public int InitialNemesisDamage;

		public int InitialGraveholdDamage;

		public int InitialNemesisTokens;

		public int InitialAether;

		public int InitialCharges;

		public int InitialMageDamage;

		public string[] InitialPreppedSpells;

		public string[] InitialHand;

		public bool PutDeckInDiscard;

		public string[] StackedPlayerDeck;

		public string[] StackedVortexDeck;

		public string Background;
	}
}

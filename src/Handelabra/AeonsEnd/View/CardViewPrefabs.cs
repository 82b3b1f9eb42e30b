/*
 * Editor-creatable asset that holds the prefabs for card and mat views. It has front and
 * small-front prefabs for each card kind, full and small backs, single and double prepped-spell
 * prefabs, and front and back prefabs for nemesis and mage mats. Each field is a reference
 * assigned in the editor.
 */
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	[CreateAssetMenu]
	public class CardViewPrefabs : ScriptableObject
	{
		public CardView PlayerCardFrontPrefab;

		public CardView PlayerSmallCardFrontPrefab;

		public CardView NemesisCardFrontPrefab;

		public CardView NemesisSmallCardFrontPrefab;

		public CardView MinionCardFrontPrefab;

		public CardView MinionSmallCardFrontPrefab;

		public CardView StrikeCardFrontPrefab;

		public CardView StrikeSmallCardFrontPrefab;

		public CardView TurnOrderCardFrontPrefab;

		public CardView TurnOrderSmallCardFrontPrefab;

		public CardView TurnOrderSmallCardBackPrefab;

		public CardView FullCardBackPrefab;

		public CardView SmallCardBackPrefab;

		public CardView PreppedSpellCardPrefab;

		public CardView DoublePreppedSpellCardPrefab;

		public CardView TaintedJadeCardFrontPrefab;

		/// <summary>
		/// Mat prefabs are TurnTakerView, not CardView.
		/// </summary>
		public TurnTakerView NemesisMatFrontPrefab;

		public TurnTakerView NemesisMatBackPrefab;

		public TurnTakerView MageMatFrontPrefab;

		public TurnTakerView MageMatBackPrefab;
	}
}

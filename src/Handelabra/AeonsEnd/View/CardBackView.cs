/*
 * Picks a card-back sprite from an atlas by name: "DeckBack-", then a card type, then an optional
 * "-" and sleeve. Special nemesis cards use the owning nemesis's skin. Other cards use the card's
 * OverrideSleeve property, or else the saved player or nemesis sleeve preference, and drop it when
 * DLCHelper reports it unusable.
 */
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	public class CardBackView : CardView
	{
		public override void Configure(CardController card, bool frontSide)
		{
			base.Configure(card, frontSide);
			if (this.CardImage != null && this.CardImageAtlas != null)
			{
				string value = card.CardType.ToString();
				string key = "CustomPlayerCardSleeve";
				string customizationIdentifier = null;
				string text = null;
				bool flag = false;
				if (card is NemesisCardController)
				{
					key = "CustomNemesisCardSleeve";
					NemesisCardController nemesisCardController = card as NemesisCardController;
					if (nemesisCardController.NemesisCardType == NemesisCardType.Special)
					{
						value = nemesisCardController.NemesisCardType.ToString();
						text = CustomizeHelper.GetSkin(nemesisCardController.OwnerNemesis.Identifier);
						flag = true;
					}
					else if (nemesisCardController.NemesisCardType == NemesisCardType.Bacstian)
					{
						value = CardType.NemesisTarget.ToString();
						key = "CustomPlayerCardSleeve";
					}
				}
				// Special cards skip this lookup, so an empty skin gives a plain Special back
				// rather than a saved sleeve.
				if (!flag && string.IsNullOrEmpty(text))
				{
					text = card.Card.GetPropertyString("OverrideSleeve");
					if (string.IsNullOrEmpty(text) && PlayerPrefsX.HasKey(key))
					{
						text = PlayerPrefsX.GetString(key);
					}
					if ((key == "CustomPlayerCardSleeve" && !DLCHelper.IsPlayerCardSleeveUsable(text)) || (key == "CustomNemesisCardSleeve" && !DLCHelper.IsNemesisCardSleeveUsable(text)))
					{
						text = null;
					}
				}
				if (!string.IsNullOrEmpty(text))
				{
					customizationIdentifier = "-" + text;
				}
				// A Special card whose skin is "X" gives "DeckBack-Special-X"; with no skin it
				// gives "DeckBack-Special".
				string sprite = "DeckBack-" + value + customizationIdentifier;
				this.CardImage.sprite = this.CardImageAtlas.GetSprite(sprite);
				if (this.CardImage.sprite == null)
				{
					Debug.LogWarning("Unable to find deck back sprite: " + sprite);
				}
			}
		}

		public const string OverrideSleevePropertyKey = "OverrideSleeve";
	}
}

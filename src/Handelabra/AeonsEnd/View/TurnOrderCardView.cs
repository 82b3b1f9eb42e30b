/*
 * Turn order card view that, after the base card setup, chooses the turn-taker portrait from the
 * card image atlas and gives the nemesis card a full background.
 */
using UnityEngine;
using Handelabra;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine;

namespace Handelabra.AeonsEnd.View
{
    public class TurnOrderCardView : CardView
    {
        public Image TurnTakerImage;
        public Image BackgroundImage;

		public override void Configure(CardController card, bool frontSide)
		{
			base.Configure(card, frontSide);

			TurnOrderCardController controller = card as TurnOrderCardController;

			if (TurnTakerImage != null && CardImageAtlas != null)
			{
				// Villainous cards and cards with no associated turn taker use the sprite named by
				// the card's identifier; the others use the associated turn taker's skinnable
				// sprite.
				if (controller.TurnOrderCard.TurnOrder == TurnOrder.Villainous || controller.AssociatedTurnTakerController == null)
				{
					TurnTakerImage.sprite = CardImageAtlas.GetSprite(controller.Identifier);
				}
				else
				{
					string skinIdentifier = controller.AssociatedTurnTakerController.Identifier;
					TurnTakerImage.sprite = CustomizeHelper.GetSkinnableSprite(CardImageAtlas, skinIdentifier, null);
				}
			}

			if (BackgroundImage != null && CardImageAtlas != null && controller.Identifier == "Nemesis")
			{
				BackgroundImage.sprite = CardImageAtlas.GetSprite("TurnOrderFullNemesis");
			}
		}

	}
}

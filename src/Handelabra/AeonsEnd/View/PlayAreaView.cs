/*
 * Play-area version of a location view. A dragged player card is accepted only when the location
 * has an owner mage and the card can currently be played, and a drop plays the card.
 */
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
    public class PlayAreaView : LocationView
    {
        public override bool AcceptsDroppedCardView(CardView cardView)
        {
            bool canAccept = false;
            PlayerCardView playerView = cardView as PlayerCardView;

            // Location must have an owner mage to play cards here
            if (Location.OwnerMageController != null && playerView?.CanPlayCard() == true)
            {
                canAccept = true;
            }

            return canAccept;
        }

        /// <summary>
        /// The card is played rather than gained, and non-player card views are ignored.
        /// </summary>
        protected override void HandleDroppedCardView(CardView cardView)
        {
            if(cardView is PlayerCardView playerView)
            {
                playerView.ProceedWithPlayCard();
            }
        }

    }
}

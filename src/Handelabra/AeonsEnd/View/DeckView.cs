/*
 * Stops a card dropped onto a deck from snapping back after the drag, then hands the drop to the
 * base view.
 */
using DG.Tweening;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	public class DeckView : LocationView
	{
		protected override void HandleDroppedCardView(CardView cardView)
		{
			cardView.ShouldResetOnEndDrag = false;
			base.HandleDroppedCardView(cardView);
		}
	}
}

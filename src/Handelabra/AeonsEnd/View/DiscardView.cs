/*
 * Accepts a drop by the base rules or, failing those, when the card's discard activation is
 * usable. Drops the base would refuse skip base handling and run the card's discard action
 * instead.
 */
using System.Collections.Generic;
using DG.Tweening;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	public class DiscardView : LocationView
	{
		public override bool AcceptsDroppedCardView(CardView cardView)
		{
			bool accepts = base.AcceptsDroppedCardView(cardView);
			if (!accepts && cardView.DiscardPlayerCardActivation?.CanBeUsedByView == true)
			{
				accepts = true;
			}
			return accepts;
		}

		protected override void HandleDroppedCardView(CardView cardView)
		{
			// Set before either branch so the card never snaps back.
			cardView.ShouldResetOnEndDrag = false;
			if (base.AcceptsDroppedCardView(cardView))
			{
				base.HandleDroppedCardView(cardView);
				return;
			}
			cardView.ProceedWithDiscardPlayerCard();
		}
	}
}

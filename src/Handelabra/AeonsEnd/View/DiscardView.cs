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
			bool flag = base.AcceptsDroppedCardView(cardView);
			if (!flag && ((cardView.DiscardPlayerCardActivation != null) ? new bool?(cardView.DiscardPlayerCardActivation.CanBeUsedByView) : null).GetValueOrDefault())
			{
				flag = true;
			}
			return flag;
		}

		protected override void HandleDroppedCardView(CardView cardView)
		{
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

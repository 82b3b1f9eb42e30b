/*
 * Shows a gain-from-supply activation on the card view of the card to gain, found through the
 * supply pile's location view. Activate gives that card view a callback that reports the chosen
 * destination as the intent; UpdateDisplay refreshes it and Deactivate clears it. The destination
 * choices also serve as the drop locations whose highlights ClearHighlights turns off. The hint
 * shows while any such activation can be used by the view.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	public class SupplyPileActivationView : ActivationView
	{
		public override void Activate(Activation activation, bool allowProceed)
		{
			base.Activate(activation, allowProceed);
			SupplyPileActivation supplyPileActivation = activation as SupplyPileActivation;
			Debug.Log("SupplyPileActivationView.Activate: " + supplyPileActivation.Identifier + " " + supplyPileActivation.DestinationChoices.ToRecursiveString(", "));
			PlayerCardView playerCardView = this.FindCardView(activation);
			if (playerCardView != null)
			{
				// The destination picked on the card view becomes the activation's info.
				playerCardView.ActivateForSupplyPile(this, supplyPileActivation, delegate(LocationController location)
				{
					base.IntendActivation(activation, allowProceed, location);
				});
			}
		}

		public override bool Deactivate(Activation activation)
		{
			base.Deactivate(activation);
			SupplyPileActivation supplyPileActivation = activation as SupplyPileActivation;
			PlayerCardView playerCardView = this.FindCardView(activation);
			if (playerCardView != null)
			{
				playerCardView.DeactivateForSupplyPile(supplyPileActivation);
			}
			return true;
		}

		public override void UpdateDisplay(Activation activation)
		{
			base.UpdateDisplay(activation);
			SupplyPileActivation supplyPileActivation = activation as SupplyPileActivation;
			PlayerCardView playerCardView = this.FindCardView(activation);
			if (playerCardView != null)
			{
				// A card view that reports it can't gain the card is activated again instead of
				// refreshed. The new callback passes true for allowProceed, and the method returns
				// without the display update.
				if (!playerCardView.CanGainCard(null))
				{
					playerCardView.ActivateForSupplyPile(this, supplyPileActivation, delegate(LocationController location)
					{
						base.IntendActivation(activation, true, location);
					});
					return;
				}
				playerCardView.UpdateDisplayForSupplyPile(supplyPileActivation);
			}
		}

		public void ClearHighlights(Activation activation)
		{
			foreach (LocationController locationController in this.GetPossibleDropLocations(activation))
			{
				LocationView locationView = base.GameViewController.FindLocationView(locationController);
				if (locationView != null)
				{
					locationView.SetHighlighted(false);
				}
			}
		}

		/// <summary>
		/// Drop locations are exactly the activation's destination choices.
		/// </summary>
		protected override IEnumerable<LocationController> GetPossibleDropLocations(Activation activation)
		{
			return (activation as SupplyPileActivation).DestinationChoices;
		}

		public override void UpdateHint(Activation activation, bool? shouldShow = null)
		{
			// shouldShow is not read; visibility is worked out again from all the game's current
			// activations, so the hint hides when no usable supply activation exists.
			bool show = activation.GameController.Activations.Any((Activation a) => a is SupplyPileActivation && a.CanBeUsedByView);
			this.ShowHint(show);
		}

		private PlayerCardView FindCardView(Activation activation)
		{
			SupplyPileActivation supplyPileActivation = activation as SupplyPileActivation;
			// Returns null when the supply pile has no location view, or when the found card view
			// is not a PlayerCardView.
			LocationView locationView = base.GameViewController.FindLocationView(supplyPileActivation.SupplyPile);
			if (locationView != null)
			{
				return locationView.FindCardView(supplyPileActivation.PlayerCardToGain) as PlayerCardView;
			}
			return null;
		}

		public override void ShowTutorialEffect(Activation activation, bool show)
		{
			base.ShowTutorialEffect(activation, show);
			// Tutorial effects are also shown or hidden on the card being gained.
			PlayerCardView playerCardView = this.FindCardView(activation);
			if (playerCardView != null)
			{
				playerCardView.ShowTutorialEffects(show);
			}
		}
	}
}

/*
 * Picks the ActivationView component for an activation by testing its runtime type against each
 * known activation type, in a fixed order, and taking the matching component from the same game
 * object. The chosen view is given the game view controller before it is returned. An activation
 * of an unknown type, or a missing component, is logged as an error, pauses the editor and yields
 * null.
 */
namespace Handelabra.AeonsEnd.View
{
	using Engine.Controller;
	using UnityEngine;

	public class ActivationViewFactory : MonoBehaviour {

		public ActivationView GetViewForActivation( Activation activation, GameViewController viewController ) {
			ActivationView view = null;
			// The first matching branch wins, so an activation type deriving from one listed
			// earlier would get the earlier view.
			if ( activation is AbilityActivation )
			{
				// GetComponent returns null if this game object lacks that view component, which
				// falls through to the error below.
				view = GetComponent<AbilityActivationView>();
			}
			else if ( activation is BreachActivation )
			{
				view = GetComponent<BreachActivationView>();
			}
			else if ( activation is CastSpellActivation )
			{
				view = GetComponent<CastSpellActivationView>();
			}
			else if ( activation is ContinueActivation )
			{
				view = GetComponent<ContinueActivationView>();
			}
			else if ( activation is DestroyCardActivation )
			{
				view = GetComponent<DestroyCardActivationView>();
			}
			else if ( activation is DiscardPlayerCardActivation )
			{
				view = GetComponent<DiscardPlayerCardActivationView>();
			}
			else if ( activation is DiscardPowerCardActivation )
			{
				view = GetComponent<DiscardPowerCardActivationView>();
			}
			else if ( activation is GainChargeActivation )
			{
				view = GetComponent<GainChargeActivationView>();
			}
			else if ( activation is PlayCardActivation )
			{
				view = GetComponent<PlayCardActivationView>();
			}
			else if ( activation is PrepSpellActivation )
			{
				view = GetComponent<PrepSpellActivationView>();
			}
			else if ( activation is SelectBreachActivation )
			{
				view = GetComponent<SelectBreachActivationView>();
			}
			else if ( activation is SelectCardActivation )
			{
				view = GetComponent<SelectCardActivationView>();
			}
			else if ( activation is SelectEffectActivation )
			{
				view = GetComponent<SelectEffectActivationView>();
			}
			else if ( activation is SelectTargetActivation )
			{
				view = GetComponent<SelectTargetActivationView>();
			}
			else if ( activation is SelectTurnTakerActivation )
			{
				view = GetComponent<SelectTurnTakerActivationView>();
			}
			else if ( activation is SpendChargesActivation )
			{
				view = GetComponent<SpendChargesActivationView>();
			}
			else if ( activation is SupplyPileActivation )
			{
				view = GetComponent<SupplyPileActivationView>();
			}
			else if ( activation is WhilePreppedActivation )
			{
				view = GetComponent<WhilePreppedActivationView>();
			}

			if (view != null)
			{
				// Injected on every lookup, because ActivationView uses it for all its view
				// searches.
				view.GameViewController = viewController;
			}
			else
			{
				Debug.LogErrorFormat("No ActivationView found for {0}", activation);
				// Debug.Break pauses the editor so the missing mapping is noticed; null is still
				// returned to the caller.
				Debug.Break();
			}

			return view;
		}

		/// <summary>
		/// Always returns false, whatever card view or activation is passed.
		/// </summary>
		public bool ShouldCardViewUseActivation( CardView view, Activation activation ) {
			return false;
		}
	}
}

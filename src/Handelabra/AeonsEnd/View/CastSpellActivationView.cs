/*
 * Lets the player cast a prepped spell by dragging its card onto a nemesis target. Activate adds
 * the hint and dimming from the base class, then arms the spell's card view with a callback that
 * records the intent with the chosen target and clears the drag highlights. The drag overrides
 * replace the base drop-location highlighting with highlighting of nemesis damage targets the cast
 * allows.
 */
namespace Handelabra.AeonsEnd.View
{
	using System.Linq;
	using Engine.Controller;
	using UnityEngine;

	public class CastSpellActivationView : ActivationView
	{
		/// <summary>
		/// Searched for DamageTargetView children to highlight during a drag.
		/// </summary>
		public NemesisView NemesisView;
		/// <summary>
		/// Handled on its own, besides the children of NemesisView.
		/// </summary>
		public DamageTargetView NemesisHPDamageTargetView;

		public override void Activate( Activation activation, bool allowProceed ) {
			base.Activate( activation, allowProceed );

			CastSpellActivation castActivation = activation as CastSpellActivation;

			PlayerCardView cardView = GameViewController.FindCardView( castActivation.SpellToCast) as PlayerCardView;
			if (cardView != null)
			{
				Debug.Log("CastSpellActivationView: " + cardView.name, cardView);
				// The target may be null, as the null-conditional log shows; it is passed through
				// unchanged as the intent info.
				cardView.ActivateForCastSpell( this, castActivation, (DamageTargetController target) => {
					Debug.Log("Proceeding with cast spell on " + target?.Identifier);
					IntendActivation( activation, allowProceed, target );
					// Clears the target highlights after the drop, since the drag has ended with a
					// cast.
					CardEndDrag(activation, cardView);
				});
			}
			else
			{
				// Only a warning: the activation stays active but cannot be used from a card.
				Debug.LogWarning($"Could not find card view for {castActivation.SpellToCast}");
			}
		}

		public override bool Deactivate (Activation activation) {
			base.Deactivate(activation);

			CastSpellActivation castActivation = activation as CastSpellActivation;

			PlayerCardView cardView = GameViewController.FindCardView( castActivation.SpellToCast) as PlayerCardView;
			if (cardView != null)
			{
				cardView.DeactivateForCastSpell(castActivation);
			}

			return true;
		}

		public override void UpdateDisplay(Activation activation) {
			base.UpdateDisplay(activation);

			CastSpellActivation castActivation = activation as CastSpellActivation;

			PlayerCardView cardView = GameViewController.FindCardView( castActivation.SpellToCast) as PlayerCardView;
			if (cardView != null)
			{
				cardView.UpdateDisplayForCastSpell(castActivation);
			}
		}

		/// <summary>
		/// Replaces the base drag handling, so no grab effect plays and no drop locations are
		/// highlighted; only targets that IsTargetAllowed accepts light up, and nodes with no
		/// Target are skipped.
		/// </summary>
		public override void CardBeginDrag(Activation activation, CardView cardView)
		{
			CastSpellActivation cast = activation as CastSpellActivation;

			foreach(DamageTargetView dmgNode in this.NemesisView.GetComponentsInChildren<DamageTargetView>().Where(t => t.Target != null && cast.IsTargetAllowed(t.Target)))
			{
				dmgNode.SetHighlighted(true, DamageTargetView.CanTargetHighlightIndex);
			}

			if (cast.IsTargetAllowed(NemesisHPDamageTargetView.Target))
			{
				NemesisHPDamageTargetView.SetHighlighted(true, DamageTargetView.CanTargetHighlightIndex);
			}
		}

		/// <summary>
		/// Clears every node with a Target, allowed or not, so nothing stays lit even if the
		/// allowed set changed during the drag.
		/// </summary>
		public override void CardEndDrag(Activation activation, CardView cardView)
		{
			foreach(DamageTargetView dmgNode in this.NemesisView.GetComponentsInChildren<DamageTargetView>().Where(t => t.Target != null))
			{
				dmgNode.SetHighlighted(false);
			}

			NemesisHPDamageTargetView.SetHighlighted(false);
		}

		public override void ShowTutorialEffect(Activation activation, bool show)
		{
			base.ShowTutorialEffect(activation, show);

			CastSpellActivation castActivation = activation as CastSpellActivation;

			PlayerCardView cardView = GameViewController.FindCardView( castActivation.SpellToCast) as PlayerCardView;
			if (cardView != null)
			{
				cardView.ShowTutorialEffects(show);
			}
		}
	}
}

/*
 * Runs before a spell cast resolves, choosing a sound key and, when the cast has a target,
 * spawning the spell's cast effect at the card and aiming it at that target. It waits for that
 * effect's duration and may leave a looping intermediate effect on the target view, which
 * DealDamageActionView clears when the resulting damage arrives. The social helper check runs last
 * on every path, including when a view or a library entry is missing.
 */
using System;
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine;
using UnityEngine;
using UnityEngine.Analytics;

namespace Handelabra.AeonsEnd.View
{
	public class CastSpellActionView : GameActionView
	{
		public SpellLibrary SpellLibrary;
		
		public override bool ImplementsWillPerformAction
		{
			get
			{
				return true;
			}
		}

		public override IEnumerator WillPerformAction(GameAction action)
		{
			CastSpellAction cast = action as CastSpellAction;
			string spellID = cast.SpellBeingCast.Identifier;

			if (cast.DamageTarget != null)
			{
				// The key is built from the spell identifier: for identifier X, a misaligned cast
				// plays "CastSpell-X-Misaligned", otherwise "CastSpell-X".
				string baseCastSoundKey = "CastSpell-" + cast.SpellBeingCast.Identifier;

				WaywardOneNemesisController woc = cast.GameController.NemesisController as WaywardOneNemesisController;
				// Misalignment can only be true when the current nemesis is a
				// WaywardOneNemesisController; for any other nemesis it stays false.
				bool misaligned = woc != null && !woc.IsSpellAligned(cast.SpellBeingCast, cast.DamageTarget);

				if (misaligned)
				{
					baseCastSoundKey += "-Misaligned";
				}

				// Play sound and animation.
				EffectsHelper.PlayEffect(baseCastSoundKey, true);

				CardView spellView = GameViewController.FindCardView(cast.SpellBeingCast);

				if (spellView != null)
				{
					// Find target.
					DamageTargetView targetView = GameViewController.FindDamageTargetView(cast.DamageTarget);

					if (targetView != null)
					{
						// Play effect.
						if (SpellLibrary.CastEffects.ContainsKey(spellID))
						{
							// Instantiate a new effect.
							SpellCastView originalEffect = SpellLibrary.CastEffects[spellID];

							SpellCastView effect = UnityEngine.Object.Instantiate<SpellCastView>(originalEffect);
							effect.SetSpeed(GameConstants.AnimationSpeedFactor);

							// Spawn at the location of the card.
							Vector3 location = spellView.transform.position;
							// Zeroing z places the effect on the z=0 plane whatever the card's
							// depth.
							location.z = 0;
							effect.transform.position = location;

							effect.SetTarget(targetView.gameObject);

							effect.SetMisaligned(misaligned);

							// Wait a frame before activating.
							yield return null;

							effect.gameObject.SetActive(true);

							// Wait for the effect.
							yield return new WaitForSeconds(effect.Duration);

							// Remove the temporary instance.
							effect.DestroyAfterDelay();

							// Also play an intermediate, if it exists.
							if (SpellLibrary.IntermediateEffects.ContainsKey(spellID))
							{
								// The loop sound reuses the key variable with a "SpellLoop-"
								// prefix; StopLoopingEffects ends it when the damage view handles
								// this cast.
								baseCastSoundKey = "SpellLoop-" + cast.SpellBeingCast.Identifier;
								EffectsHelper.PlayEffect(baseCastSoundKey, true);

								// Don't wait for this one.
								SpellIntermediateView originalIntermediate = SpellLibrary.IntermediateEffects[spellID];
								SpellIntermediateView intermediateEffect = UnityEngine.Object.Instantiate<SpellIntermediateView>(originalIntermediate, targetView.transform);

								intermediateEffect.SetMisaligned(misaligned);

								intermediateEffect.gameObject.SetActive(true);
								// Handing the instance to the target view lets the damage step
								// remove it later through ClearIntermediateEffect.
								targetView.SetIntermediateEffect(intermediateEffect);
							}
						}
						else
						{
							Debug.LogWarning("Spell cast effect for " + spellID + " not found in Spell Library!");
						}
					}
				}
			}
			else
			{
				// Generic spell cast ring
				EffectsHelper.PlayEffect("CastSpell-NoTarget-" + cast.SpellBeingCast.Identifier, true);
			}
			
			AESocialHelper.CheckCastSpellAction(cast);
		}
	}
}

/*
 * Shows the result of a damage action: it updates the target's life display where one is found,
 * plays a target-specific sound, and then runs one visual effect. Targets are checked in order:
 * Gravehold, a mage, the nemesis, a card, any other non-null target, and a null target, which logs
 * a warning and pauses the editor. When a target view was found and the damage came from a
 * CastSpellAction, the spell's own damage effect from SpellLibrary plays and the cast's looping
 * sound and intermediate effect are cleared; otherwise a per-target prefab plays, possibly
 * replaced by a source-specific one. The social helper check runs last on the action as received.
 */
using System;
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using Handelabra;
using System.Collections.Generic;

namespace Handelabra.AeonsEnd.View
{
	public class DealDamageActionView : GameActionView
	{
		public NemesisView NemesisView;
		public HUDView HUDView;
		
		public SpellLibrary SpellLibrary;

		public AnimationView DamageMageAnimationPrefab;
		public AnimationView DamageGraveholdAnimationPrefab;
		public AnimationView DefaultAnimationPrefab;

		public override bool ImplementsDidPerformAction
		{
			get
			{
				return true;
			}
		}

		public override IEnumerator DidPerformAction(GameAction action)
		{
			DealDamageAction dealDamage = action as DealDamageAction;

			UnityEngine.Debug.Log("DealDamageActionView DidPerformAction: " + action);

			UnityEngine.Debug.Log("Source: " + dealDamage.SourceController);
			UnityEngine.Debug.Log("Amount: " + dealDamage.Amount);

			UnityEngine.Debug.Log("Original: " + dealDamage.OriginalDamageAction);

			if (dealDamage.DamageSource is MageController)
			{
				EffectsHelper.PlayEffect("CastSpell", true);
			}

			DamageTargetView targetView = null;
			AnimationView animationPrefab = null;
			Transform location = null;

			if (dealDamage.DamageTarget == action.GameController.GraveholdController)
			{
				EffectsHelper.PlayEffect("TakeDamageGravehold", true);

				// Gravehold and mage displays are adjusted by the negative amount, while the other
				// branches write the target's current Life straight into the label.
				HUDView.AdjustGraveholdLife(-dealDamage.Amount, dealDamage.DamageTarget);

				// Gravehold and mage branches leave targetView null, so they never take the
				// spell-effect path below and always use their own prefab.
				animationPrefab = DamageGraveholdAnimationPrefab;

				location = HUDView.GraveholdLifeLabel.transform;
			}
			else if (dealDamage.DamageTarget is MageController)
			{
				MageView target = GameViewController.FindMageView(dealDamage.DamageTarget as MageController);

				if (target != null)
				{
					target.AdjustLife(-dealDamage.Amount);

					EffectsHelper.PlayEffect("TakeDamageMage", true);

					animationPrefab = DamageMageAnimationPrefab;

					location = target.LifeLabel.transform;
				}
			}
			else if (dealDamage.DamageTarget == action.GameController.NemesisController)
			{
				if (NemesisView.LifeLabel != null)
				{
					NemesisView.LifeLabel.text = string.Format("{0}", dealDamage.DamageTarget.Life);
				}

				targetView = GameViewController.FindDamageTargetView(dealDamage.DamageTarget);

				animationPrefab = DefaultAnimationPrefab;

				location = targetView.transform;

				// Sound tiers: 6 or more picks the third, 3 to 5 the second, below 3 the first;
				// for example 4 damage plays TakeDamageNemesis2.
				if (dealDamage.Amount >= 6)
				{
					EffectsHelper.PlayEffect("TakeDamageNemesis3", true);
				}
				else if (dealDamage.Amount >= 3)
				{
					EffectsHelper.PlayEffect("TakeDamageNemesis2", true);
				}
				else
				{
					EffectsHelper.PlayEffect("TakeDamageNemesis1", true);
				}
			}
			else if (dealDamage.DamageTarget is CardController)
			{
				MinionCardView minionView = GameViewController.FindCardView(dealDamage.DamageTarget as CardController) as MinionCardView;
				if (minionView != null && minionView.LifeLabel != null)
				{
					EffectsHelper.PlayEffect("TakeDamageMinion", true);

					minionView.LifeLabel.text = string.Format("{0}", dealDamage.DamageTarget.Life);

					animationPrefab = DefaultAnimationPrefab;

					location = minionView.DamageTargetView.transform;
				}
				
				// The target view is looked up even when no minion view or label was found, so a
				// spell effect can still play while the default animation is skipped.
				targetView = GameViewController.FindDamageTargetView(dealDamage.DamageTarget);
			}
			else if (dealDamage.DamageTarget != null)
			{
				targetView = GameViewController.FindDamageTargetView(dealDamage.DamageTarget);
				
				if (targetView != null)
				{
					animationPrefab = DefaultAnimationPrefab;

					location = targetView.transform;

					if (targetView.LifeLabel != null)
					{
						targetView.LifeLabel.text = string.Format("{0}", dealDamage.DamageTarget.Life);
					}

					if (dealDamage.OriginalDamageAction != null)
					{
						// Replacing the local action means the cast check and the source card
						// below read the original action's source, not this one's.
						dealDamage = dealDamage.OriginalDamageAction;
					}
				}
				else
				{
					Debug.LogWarning(string.Format("Could not find damage target view for {0}", dealDamage.DamageTarget));
				}
			}
			else
			{
				Debug.LogWarning(string.Format("Unhandled DealDamageAction: {0}", action));
				Debug.Break();
			}

			// Check for a later CastSpellAction that caused this damage.
			if (targetView != null && dealDamage.SourceController is CastSpellAction cast)
			{
				// Stop any ongoing spell casting sounds.
				EffectsHelper.StopLoopingEffects();

				// Disable spell loop objects on the target
				targetView.ClearIntermediateEffect();

                WaywardOneNemesisController woc = cast.GameController.NemesisController as WaywardOneNemesisController;
                // Misalignment is computed the same way as in CastSpellActionView, so the damage
                // effect matches the cast effect.
                bool misaligned = woc != null && !woc.IsSpellAligned(cast.SpellBeingCast, cast.DamageTarget);

                string spellID = cast.SpellBeingCast.Identifier;

				// Find damage effect.
				if (SpellLibrary.DamageEffects.ContainsKey(spellID))
				{
					Debug.Log("Playing damage effect on " + targetView.name, targetView);

					// Instantiate a new effect.
					SpellDamageView originalEffect = SpellLibrary.DamageEffects[spellID];
					SpellDamageView effect = SpellDamageView.Instantiate(originalEffect, targetView.transform);
					effect.SetSpeed(GameConstants.AnimationSpeedFactor);

					effect.SetMisaligned(misaligned);

					effect.gameObject.SetActive(true);

					// Wait for the effect.
					yield return new WaitForSeconds(effect.Duration);

					// Remove the temporary instance.
					effect.DestroyAfterDelay();
				}
				else
				{
					Debug.LogWarning("Spell damage effect for " + spellID + " not found in Spell Library!");
				}
			}
			else if (animationPrefab != null && location != null)
			{
				// Use default animation.
				if (animationPrefab == DefaultAnimationPrefab)
				{
					// For the default prefab, an entry keyed by the source card's identifier wins;
					// failing that, a nemesis source card is looked up by its NemesisCardType
					// name; otherwise the default stays.
					CardController nonSpellCastSource = dealDamage.SourceCardController;

					if (nonSpellCastSource != null)
					{
						if (SpellLibrary.NonCastDamageEffects.ContainsKey(nonSpellCastSource.Identifier))
						{
							animationPrefab = SpellLibrary.NonCastDamageEffects[nonSpellCastSource.Identifier];
						}
						else if (nonSpellCastSource.IsNemesisCard)
						{
							string key = nonSpellCastSource.ToNemesisCard().NemesisCardType.ToString();
							if (SpellLibrary.NonCastDamageEffects.ContainsKey(key))
							{
								animationPrefab = SpellLibrary.NonCastDamageEffects[key];
							}
						}
					}
				}

				Debug.Log("Showing animation " + animationPrefab.name, location);

				// The instance is parented to the chosen location transform, so it appears on the
				// life label or target view it belongs to.
				AnimationView effect = UnityEngine.Object.Instantiate<AnimationView>(animationPrefab, location);
				effect.SetSpeed(GameConstants.AnimationSpeedFactor);
				effect.gameObject.SetActive(true);
				
				// Wait for the effect.
				yield return new WaitForSeconds(effect.Duration);
				
				// Remove the temporary instance.
				effect.DestroyAfterDelay();
			}

			// Passing action rather than the local variable keeps the check on the received action
			// even after the swap to the original.
			AESocialHelper.CheckDealDamageAction(action as DealDamageAction);
		}
	}
}

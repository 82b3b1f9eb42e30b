/*
 * Updates the on-screen life display for whichever target gained life and plays a matching
 * one-shot animation on it. The gainer is matched in a fixed order: Gravehold and the nemesis by
 * identity, then mages, minion-style cards and nemesis-specific targets by type or flag. Each is
 * routed to its own view's life adjuster and animation prefab. A target whose view is not found
 * gets no display change and no animation, while an unmatched target only logs a warning and
 * pauses the editor. The coroutine waits out the animation before returning.
 */
#region

using System;
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using TMPro;

#endregion

namespace Handelabra.AeonsEnd.View
{
    public class GainLifeActionView : GameActionView
    {
        public NemesisView NemesisView;
        public HUDView HUDView;

        /// <summary>
        /// Prefabs are chosen by gainer kind, and the minion prefab also serves nemesis-specific
        /// targets; each is instantiated as a child of the chosen label or view.
        /// </summary>
        public AnimationView MageAnimationPrefab;
        public AnimationView GraveholdAnimationPrefab;
        public AnimationView NemesisAnimationPrefab;
        public AnimationView MinionAnimationPrefab;

        public override bool ImplementsDidPerformAction => true;

        public override IEnumerator DidPerformAction(GameAction action)
        {
            GainLifeAction gain = action as GainLifeAction;
            AnimationView animationToShow = null;
            Transform animationTransform = null;

            EffectsHelper.PlayEffect("GainLife", true, 1, 0, 1);
            // Gravehold and the nemesis are compared by reference to the game controller's own
            // instances and are tested before the type checks; once a branch matches, later ones
            // are skipped.
            if (gain.LifeGainer == action.GameController.GraveholdController)
            {
                HUDView.AdjustGraveholdLife(gain.AmountActual, gain.LifeGainer);

                animationToShow = GraveholdAnimationPrefab;
                animationTransform = HUDView.GraveholdLifeLabel.transform;
            }
            else if (gain.LifeGainer == action.GameController.NemesisController)
            {
                NemesisView.AdjustLife(gain.AmountActual);

                animationToShow = NemesisAnimationPrefab;
                animationTransform = NemesisView.LifeLabel.transform;
            }
            else if (gain.LifeGainer is MageController)
            {
                // A mage with no view leaves both animation fields null, so no animation plays and
                // the method just yields once.
                MageView mageView = GameViewController.FindMageView(gain.LifeGainer as MageController);
                if (mageView != null)
                {
                    mageView.AdjustLife(gain.AmountActual);

                    animationToShow = MageAnimationPrefab;
                    animationTransform = mageView.LifeLabel.transform;
                }
            }
            else if (gain.LifeGainer is CardController)
            {
                // The found view is cast to MinionCardView, so a view of any other type becomes
                // null and is skipped like a missing view.
                MinionCardView cardView = GameViewController.FindCardView(gain.LifeGainer as CardController, true) as MinionCardView;
                if (cardView != null)
                {
                    cardView.AdjustLife(gain.AmountActual);

                    animationToShow = MinionAnimationPrefab;
                    animationTransform = cardView.LifeLabel.transform;
                }
            }
            else if (gain.LifeGainer.IsNemesisSpecificTarget)
            {
                DamageTargetView destination = GameViewController.FindDamageTargetView(gain.LifeGainer);
                if (destination != null)
                {
                    if (destination.LifeLabel != null)
                    {
                        // Here the label is overwritten with the gainer's current Life rather than
                        // adjusted by AmountActual, and the animation is anchored to the view
                        // itself rather than to a label.
                        destination.LifeLabel.text = gain.LifeGainer.Life.ToString();
                    }

                    animationToShow = MinionAnimationPrefab;
                    animationTransform = destination.transform;
                }
            }
            else
            {
                Debug.LogWarning(String.Format("Unhandled GainLifeAction: {0}", action));
                // Debug.Break pauses the editor so an unrouted gainer is easy to spot; the method
                // then carries on with no animation.
                Debug.Break();
            }

            if (animationToShow != null && animationTransform != null)
            {
                Debug.Log("Showing animation " + animationToShow.name, animationTransform);
                // Parenting under the chosen transform makes the animation appear on that target;
                // the global speed factor is applied before the object is activated.
                var effect = Instantiate(animationToShow, animationTransform);
                effect.SetSpeed(GameConstants.AnimationSpeedFactor);
                effect.gameObject.SetActive(true);
                // The coroutine blocks for the effect's Duration, then leaves the effect to remove
                // itself after its own delay.
                yield return new WaitForSeconds(effect.Duration);
                effect.DestroyAfterDelay();
            }

            yield return null;
        }
    }
}

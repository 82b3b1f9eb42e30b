/*
 * Lets the player choose where damage goes among TargetChoices. A mage choice is armed through its
 * MageView. Any other target is armed through every view that FindDamageTargetViews returns for
 * it. All views of one choice share one action that passes that choice to IntendActivation.
 * Deactivate disarms the same views and returns the base result. The hint wording depends on
 * whether every choice is a mage.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using System.Linq;
using TMPro;

namespace Handelabra.AeonsEnd.View
{
    public class SelectTargetActivationView : SelectionActivationView<DamageTargetController>
    {
        public override void Activate(Activation activation, bool allowProceed)
        {
            base.Activate(activation, allowProceed);

            var selectTargetActivation = activation as SelectTargetActivation;
            foreach (var choice in selectTargetActivation.TargetChoices)
            {
                // One action is built per choice, before the type check, so every view of a target
                // triggers the same choice. The lambda captures this iteration's choice.
                var action = new System.Action(() =>
                {
                    IntendActivation(activation, allowProceed, choice);
                });
                // A MageController target has one MageView; other targets go through the
                // damage-target lookup below.
                if (choice as MageController != null)
                {
                    MageView mageView = GameViewController.FindMageView(choice as MageController);
                    if (mageView != null)
                    {
                        mageView.ActivateForSelectTarget(selectTargetActivation, action);
                    }
                }
                else
                {
                    // A non-mage target can have several views, and each one is armed; clicking
                    // any of them intends the same target.
                    var damageTargetViews = GameViewController.FindDamageTargetViews(choice);
                    if (damageTargetViews != null)
                    {
                        foreach (var view in damageTargetViews)
                        {
                            view.ActivateForSelectTarget(selectTargetActivation, action);
                        }
                    }
                }
            }
        }

        public override bool Deactivate(Activation activation)
        {
            // Disarms in the same mage or damage-target split as Activate, then returns the base
            // result.
            bool result = base.Deactivate(activation);

            var selectTargetActivation = activation as SelectTargetActivation;
            foreach (var choice in selectTargetActivation.TargetChoices)
            {
                if (choice as MageController != null)
                {
                    MageView mageView = GameViewController.FindMageView(choice as MageController);
                    if (mageView != null)
                    {
                        mageView.DeactivateForSelectTarget(selectTargetActivation);
                    }
                }
                else
                {
                    var damageTargetViews = GameViewController.FindDamageTargetViews(choice);
                    if (damageTargetViews != null)
                    {
                        foreach (var view in damageTargetViews)
                        {
                            view.DeactivateForSelectTarget(selectTargetActivation);
                        }
                    }
                }
            }
            return result;
        }

        public override void UpdateHint(Activation activation, bool? shouldShow = null)
        {
            base.UpdateHint(activation, shouldShow);

            string hintText;
            // The mage wording is used only when every choice is a MageController. A mix of mages
            // and other targets gets the nemesis-or-minion text.
            if((activation as SelectTargetActivation).TargetChoices.All((c) => c as MageController != null))
            {
                hintText = "Click a mage's life indicator to assign the damage.";
            }
            else
            {
                hintText = "Click a nemesis or minion to assign the damage.";
            }
            HintLabel.text = TextHelper.ReplaceTemplates(hintText);
        }
    }
}

/*
 * Lets the player pick a card to destroy. Activate hooks the matching card view so that clicking
 * it calls IntendActivation, Deactivate unhooks it, and UpdateDisplay refreshes it. Activations
 * whose card sits in a location inspector, or whose card view can't be found, are recorded as
 * unhandled; once Deactivate clears the last one, the inspector holding the card is closed.
 * UpdateHint builds one instruction for the whole activation group from where the destroyable
 * cards are. It shows that instruction in the hint label and, when visible, in the reveal area.
 */
using System.Linq;
using UnityEngine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine;
using DG.Tweening;

namespace Handelabra.AeonsEnd.View
{
    public class DestroyCardActivationView : ActivationView
    {
        public RevealAreaView RevealAreaView;

        public override void Activate(Activation activation, bool allowProceed)
        {
            base.Activate(activation, allowProceed);

            var dca = activation as DestroyCardActivation;

            var cardView = GameViewController.FindCardView(dca.CardToDestroy);

            if (cardView != null)
            {
                cardView.ActivateForDestroyCard(this, dca,() =>
                {
                    IntendActivation(activation, allowProceed);
                });

                // Cards shown in an inspector are tracked so the inspector can be closed once all are handled
                if (cardView.FindLocationView() is LocationInspectorView)
                {
                    RecordUnhandledActivation(activation, allowProceed);
                }
            }
            else
            {
                Debug.LogWarning("Could not find card view for " + dca.CardToDestroy);
                // Also counted as unhandled, so the inspector-closing check in Deactivate waits
                // for this activation too.
                RecordUnhandledActivation(activation, allowProceed);
            }
        }

        public override bool Deactivate(Activation activation)
        {
            base.Deactivate(activation);
            var dca = activation as DestroyCardActivation;

            var cardView = GameViewController.FindCardView(dca.CardToDestroy);

            if (cardView != null)
            {
                cardView.DeactivateForDestroyCard(dca);
            }

            // The close check runs only when this activation was among the recorded ones, as
            // reported by ClearUnhandledActivation.
            if (ClearUnhandledActivation(activation))
            {
                // Hide the page if all actions were handled
                if (UnhandledActivations.Count == 0)
                {
                    // Check to see if it was an inspector page
                    if (cardView != null)
                    {
                        var locationView = cardView.FindLocationView() as LocationInspectorView;
                        if (locationView != null)
                        {
                            locationView.Close();
                        }
                    }
                }
            }

            return true;
        }

        public override void UpdateDisplay(Activation activation)
        {
            base.UpdateDisplay(activation);
            var dca = activation as DestroyCardActivation;

            var cardView = GameViewController.FindCardView(dca.CardToDestroy);

            if (cardView != null)
            {
                cardView.UpdateDisplayForDestroyCard(dca);
            }
        }

        public override void UpdateHint(Activation activation, bool? shouldShow = null)
        {
            base.UpdateHint(activation, shouldShow);
            string hintText = null;
            string location = " in your hand or discard";
            string word = "card";

            // Uses every destroy activation in the group, so the hint describes all choices
            // offered at once rather than just this one.
            var dcas = activation.ActivationGroup.Activations
                        .Where(a => a is DestroyCardActivation)
                        .Cast<DestroyCardActivation>();

            // Checks run in the order hand, discard, breach, dungeon, and the first location
            // shared by every card wins; mixed locations keep " in your hand or discard". An empty
            // group passes All and reads " in your hand".
            if (dcas.All(a => a.CardToDestroy.OwnerLocationController.IsHand))
            {
                location = " in your hand";

                // Grab all the "OwnerMageController" properties from the first layer of "CardToDestroy.OwnerLocationController.OwnerMageController" for all the actions
                var mageControllers = dcas
                                    .Select(a => a.CardToDestroy.OwnerLocationController.OwnerMageController)
                                    .Distinct();

                // Check to see if all the destroyable cards belong to mages other than us
                if (mageControllers.Any() && mageControllers.All(o => o != activation.GameController.MageController))
                {
                    // Add their name to the "in your hand" string to indicate this
                    var mage = mageControllers.First();
                    // Only the first mage's title is used, even if the cards sit in several other
                    // mages' hands: "Click a card in <title>'s hand to destroy it."
                    location = " in " + mage.Title + "'s hand";
                }
            }
            else if (dcas.All(a => a.CardToDestroy.OwnerLocationController.IsDiscard))
            {
                location = " in your discard";
            }
            else if (dcas.All(a => a.CardToDestroy.OwnerLocationController.IsBreach))
            {
                location = " in a breach";
                // Breach targets read "Click a prepped spell in a breach to destroy it."
                word = "prepped spell";
            }
            else if (dcas.All(a => a.CardToDestroy.OwnerLocationController.LocationType == LocationType.Dungeon))
            {
                // Dungeon cards get no location phrase: "Click a card to destroy it."
                location = "";
            }

            if (hintText == null)
            {
                hintText = "Click a " + word + location + " to destroy it.";
            }

            if (HintLabel != null)
            {
                // ReplaceTemplates is applied only to the label; the reveal area receives the raw
                // text.
                HintLabel.text = hintText.ReplaceTemplates();
            }

            if (RevealAreaView.isActiveAndEnabled)
            {
                RevealAreaView.SetHintText(hintText);
            }
        }
    }
}

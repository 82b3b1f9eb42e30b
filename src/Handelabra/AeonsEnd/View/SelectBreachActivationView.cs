/*
 * Presents a breach choice to the player. Each breach in BreachChoices that has a BreachView is
 * armed, so picking it passes that breach to IntendActivation. Deactivate disarms the same views.
 * Breaches with no view are skipped silently. The dimming panel is forced on when the reason for
 * the choice is activating a breach.
 */
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
    public class SelectBreachActivationView : SelectionActivationView<BreachController>
    {
        public override void Activate(Activation activation, bool allowProceed)
        {
            base.Activate(activation, allowProceed);

            var selectBreachActivation = activation as SelectBreachActivation;
            // Each lambda captures the loop variable of its own iteration, because foreach gives a
            // fresh variable per pass. Clicking a breach therefore intends that breach, not the
            // last one in the list.
            foreach (var choice in selectBreachActivation.BreachChoices)
            {
                BreachView breachView = GameViewController.FindLocationView(choice) as BreachView;
                if (breachView != null)
                {
                    breachView.ActivateForSelectBreach(selectBreachActivation, () =>
                    {
                        IntendActivation(activation, allowProceed, choice);
                    });
                }
            }
        }

        public override bool Deactivate(Activation activation)
        {
            // Keeps the base result and returns it, unlike the play-card and prep-spell views,
            // which return true.
            bool result = base.Deactivate(activation);

            var selectBreachActivation = activation as SelectBreachActivation;
            foreach(var choice in selectBreachActivation.BreachChoices)
            {
                BreachView breachView = GameViewController.FindLocationView(choice) as BreachView;
                if (breachView != null)
                {
                    breachView.DeactivateForSelectBreach(selectBreachActivation);
                }
            }
            return result;
        }

        protected override bool UseDimmingPanel(Activation activation)
        {
            var selectBreachActivation = activation as SelectBreachActivation;
            // The Activate reason always uses the panel; every other reason defers to the base
            // class.
            if (selectBreachActivation.SelectBreachReason == SelectBreachReason.Activate)
            {
                return true;
            }
            return base.UseDimmingPanel(activation);
        }
    }
}

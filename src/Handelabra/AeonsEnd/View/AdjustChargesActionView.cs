/*
 * After charges change, finds the mage's view. If there is one, it plays a sound, reconfigures the
 * charge panel from the mage's current state and reports the action to the social helper; if there
 * is no view, nothing happens.
 */
using System.Collections;

namespace Handelabra.AeonsEnd.View
{
    public class AdjustChargesActionView : GameActionView
    {
        public override bool ImplementsDidPerformAction => true;

        public override IEnumerator DidPerformAction(Engine.Controller.GameAction action)
        {
            var adjustAction = action as Engine.Controller.AdjustChargesAction;

            var mageView = GameViewController.FindMageView(adjustAction.MageToAdjust);
            if (mageView != null)
            {
                var charges = adjustAction.MageToAdjust.Charges;
                // Reaching the ability's requirement takes priority, so even a loss that leaves
                // enough charges plays AbilityReady. Below the requirement only gains play a
                // sound, named from the new count, e.g. GainCharge2 at 2 charges.
                if (charges >= adjustAction.MageToAdjust.AbilityRequiredCharges)
                {
                    EffectsHelper.PlayEffect("AbilityReady");
                }
                else if (charges > 0 && adjustAction.AdjustmentValue > 0)
                {
                    EffectsHelper.PlayEffect($"GainCharge{charges}");
                }

                mageView.ChargePanel.Configure(adjustAction.MageToAdjust);

                AESocialHelper.CheckAdjustChargesAction(adjustAction);
            }

            yield return null;
        }
    }
}

/*
 * After an ability is used, hands the action to AESocialHelper.CheckUseAbilityAction and then
 * yields one frame.
 */
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
    public class UseAbilityActionView : GameActionView
    {
        public override bool ImplementsDidPerformAction
        {
            get { return true; }
        }

        public override IEnumerator DidPerformAction(GameAction action)
        {
            var a = action as UseAbilityAction;
            AESocialHelper.CheckUseAbilityAction(a);
            yield return null;
        }
    }
}

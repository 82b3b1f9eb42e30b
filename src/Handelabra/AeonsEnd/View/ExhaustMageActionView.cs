/*
 * Before a mage is exhausted, waits for that mage view's exhaust animation if a view exists, then
 * runs the social helper check whether or not the view was found.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using System.Collections;

namespace Handelabra.AeonsEnd.View
{
	public class ExhaustMageActionView : GameActionView
	{
        public override bool ImplementsWillPerformAction
        {
            get
            {
                return true;
            }
        }

        public override IEnumerator WillPerformAction(GameAction action)
        {
            ExhaustMageAction exhaust = action as ExhaustMageAction;
			
			MageView mageView = GameViewController.FindMageView(exhaust.MageToExhaust);

			if (mageView != null)
			{
				// Start the exhaust animation while the mage is exhausting.
				yield return StartCoroutine(mageView.AnimateExhaust());
			}

			AESocialHelper.CheckExhaustMageAction(exhaust);
        }
	}
}

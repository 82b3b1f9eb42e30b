/*
 * Passes each cancel action, after it is performed, to the social helper's cancel check and then
 * yields once.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using System.Collections;

namespace Handelabra.AeonsEnd.View
{
	public class CancelActionView : GameActionView
	{
		public override bool ImplementsDidPerformAction
		{
			get
			{
				return true;
			}
		}

		public override IEnumerator DidPerformAction(GameAction action)
		{
			AESocialHelper.CheckCancelAction(action as CancelAction);

			yield return null;
		}
	}
}

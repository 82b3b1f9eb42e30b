/*
 * Game-over views: a nemesis panel that rebuilds one mage view per mage in the finished game, with
 * life shown only for mages not exhausted.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	public class EndGameMageView : MageView
	{
		public override void Configure(TurnTakerController ttc, bool hideCardLocations = false)
		{
			base.Configure(ttc, hideCardLocations);
			if (LifeIndicator != null && ttc.ToMage().IsExhausted)
			{
				LifeIndicator.gameObject.SetActive(false);
			}
		}
	}

	public class EndGamePanel : NemesisView
	{
		public Transform MageParent;
		public EndGameMageView MagePrefab;

		public override void Configure(TurnTakerController ttc, bool hideCardLocations = false)
		{
			base.Configure(ttc, hideCardLocations);

			var gameController = ttc.GameController;
			// Old mage views are cleared first so that configuring again does not stack
			// duplicates.
			MageParent.DestroyAllChildren();
			foreach(var mageController in gameController.MageControllers)
			{
				Instantiate(MagePrefab, MageParent).Configure(mageController);
			}
		}
	}
}

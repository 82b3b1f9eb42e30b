using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	/// <summary>
	/// The "EndGame" scene, pushed when a game is over: the nemesis and the mages as the game left them.
	/// The game is recorded once for the player's statistics and achievements.
	/// </summary>
	public class EndGameViewController : ViewController
	{
		public EndGamePanel EndGamePanel;

		private void Start()
		{
			EndGameDataContainer data = EndGameDataContainer.Instance;
			if (data == null || data.GameOverAction == null)
			{
				Debug.LogWarning("EndGame shown without a finished game");
				return;
			}

			var gameController = data.GameOverAction.GameController;
			EndGamePanel.Configure(gameController.NemesisController);

			if (data.NemesisSpecialPanel != null)
			{
				data.NemesisSpecialPanel.transform.SetParent(EndGamePanel.transform, false);
			}

			if (!data.SocialRecorded)
			{
				data.SocialRecorded = true;
				AESocialHelper.RecordEndGame(gameController);
			}
		}

		public void ContinueClicked()
		{
			MenuController.PopToRootViewController();
		}
	}
}

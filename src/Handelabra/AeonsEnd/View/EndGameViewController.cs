using Handelabra.AeonsEnd.Engine;
using TMPro;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	/// <summary>
	/// The "EndGame" scene, pushed when a game is over: whether the mages won, with its music, the nemesis and the mages
	/// as the game left them, and this game's statistics. The game is recorded once for the player's statistics and achievements.
	/// Back leads on as Continue does: the finished game is not gone back into.
	/// </summary>
	public class EndGameViewController : ViewController
	{
		public EndGamePanel EndGamePanel;
		public TextMeshProUGUI ResultLabel;
		public StatisticsPanel StatisticsPanel;

		private void Start()
		{
			MenuController.RegisterForBackButton(this);

			EndGameDataContainer data = EndGameDataContainer.Instance;
			// Without a finished game nothing is configured. Back still works because it was
			// registered above.
			if (data == null || data.GameOverAction == null)
			{
				Debug.LogWarning("EndGame shown without a finished game");
				return;
			}

			var gameController = data.GameOverAction.GameController;
			EndGamePanel.Configure(gameController.NemesisController);

			var result = data.GameOverAction.EndingResult;
			// Only these two endings count as a win. Any other result shows Defeat and its music.
			bool won = result == EndingResult.AchievedRuleLimit || result == EndingResult.DefeatedNemesisHouse;
			ResultLabel.text = won ? "Victory" : "Defeat";
			MusicHelper.EnsureMusicIsPlaying(won ? GameConstants.VictoryMusic : GameConstants.DefeatMusic);
			StatisticsPanel.Configure(gameController, false, false, 0);

			if (data.NemesisSpecialPanel != null)
			{
				// The nemesis special panel moves under the end-game panel and keeps its local
				// layout.
				data.NemesisSpecialPanel.transform.SetParent(EndGamePanel.transform, false);
			}

			// The flag is kept on the shared data container, so the game is recorded once even if
			// this scene starts again.
			if (!data.SocialRecorded)
			{
				data.SocialRecorded = true;
				AESocialHelper.RecordEndGame(gameController);
			}
		}

		private void Update()
		{
			if (MenuController.ShouldGoBack(this))
			{
				ContinueClicked();
			}
		}

		public void ContinueClicked()
		{
			MenuController.PopToRootViewController();
		}
	}
}

using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// The "Help" scene, shown over the game as a modal for the state the game is in.
    /// </summary>
    public class HelpViewController : ViewController
    {
        public TextMeshProUGUI TitleLabel;

        public static void ShowForGameState(StateController stateController)
        {
            MenuController.PresentModalViewController("Help", null, stateController?.Title ?? "Start of Game");
        }

        public override void ConfigureWithParameters(params object[] args)
        {
            TitleLabel.text = args.Length > 0 ? args[0] as string : null;
        }
    }
}

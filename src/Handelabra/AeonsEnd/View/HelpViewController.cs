using Boomlagoon.JSON;
using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// The "Help" scene, shown over the game as a modal for the state the game is in: its title, and the help for its phase
    /// from the help resource (the phase's state type → its text).
    /// </summary>
    public class HelpViewController : ViewController
    {
        public const string HelpTextPath = "Help";

        public TextMeshProUGUI TitleLabel;
        public TextMeshProUGUI BodyLabel;

        public static void ShowForGameState(StateController stateController)
        {
            TextAsset help = Resources.Load<TextAsset>(HelpTextPath);
            // Text is null without the resource or a state. The lookup key is the state type's
            // name.
            string text = help != null && stateController != null ? JSONObject.Parse(help.text).GetString(stateController.StateType.ToString()) : null;
            // Arguments go title first, then body, matching ConfigureWithParameters.
            MenuController.PresentModalViewController("Help", null, stateController?.Title ?? "Start of Game", text);
        }

        public override void ConfigureWithParameters(params object[] args)
        {
            // A missing or non-string argument leaves the label empty.
            TitleLabel.text = args.Length > 0 ? args[0] as string : null;
            BodyLabel.text = args.Length > 1 ? args[1] as string : null;
        }
    }
}

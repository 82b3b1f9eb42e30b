/*
 * Plays effects for a nemesis's unique action. Before the action, the Carapace Queen gets an
 * effect chosen by swarm level and the Blight Lord gets the tainted-track effect. After it, the
 * Wayward One refreshes the nemesis music.
 */
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
    public class NemesisUniqueActionView : GameActionView
    {
        public override bool ImplementsWillPerformAction
        {
            get { return true; }
        }

        public override bool ImplementsDidPerformAction
        {
            get { return true; }
        }

        public override IEnumerator WillPerformAction(GameAction action)
        {
            var a = action as NemesisUniqueAction;

            NemesisController nc = a.GameController.NemesisController;

            CarapaceQueenNemesisController cqnc = nc as CarapaceQueenNemesisController;
            if (cqnc != null)
            {
                // The effect name includes the level, e.g. SwarmLevel 2 plays
                // "CarapaceQueen-Swarm2".
                EffectsHelper.PlayEffect("CarapaceQueen-Swarm" + cqnc.SwarmLevel);
            }
            else if (nc is BlightLordNemesisController)
            {
                EffectsHelper.PlayEffect("AdvanceTaintedTrack");
            }
            yield return null;
        }

        public override IEnumerator DidPerformAction(GameAction action)
        {
            var a = action as NemesisUniqueAction;

            NemesisController nc = a.GameController.NemesisController;

            // For every other nemesis the after-step does nothing.
            if (nc is WaywardOneNemesisController)
            {
                GameViewController.UpdateNemesisMusic();
                yield return null;
            }
        }

    }
}

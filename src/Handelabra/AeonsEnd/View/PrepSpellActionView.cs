/*
 * Plays the prep-spell effect before a spell is prepped, then yields one frame.
 */
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
    public class PrepSpellActionView : GameActionView
    {
        public override bool ImplementsWillPerformAction
        {
            get { return true; }
        }

        public override IEnumerator WillPerformAction(GameAction action)
        {
            EffectsHelper.PlayEffect("PrepSpell");
            yield return null;
        }
    }
}

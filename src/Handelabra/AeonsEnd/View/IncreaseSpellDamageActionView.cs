/*
 * After a spell's damage is raised, refreshes the text of that spell's card view, if one is found,
 * so the shown damage matches, then finishes after one frame.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using System.Collections;

namespace Handelabra.AeonsEnd.View
{
    public class IncreaseSpellDamageActionView : GameActionView
    {
        public override bool ImplementsDidPerformAction => true;

        public override IEnumerator DidPerformAction(GameAction action)
        {
            var increase = action as IncreaseSpellDamageAction;
            CardView spellCardView = GameViewController.FindCardView(increase.SpellToIncrease, true);
            if (spellCardView != null)
            {
                spellCardView.UpdateText();
            }
            yield return null;
        }
    }
}

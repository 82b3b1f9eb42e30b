/*
 * Refreshes a mage's corruption effect whenever a nemesis card marked as corruption moves into or
 * out of a location that mage owns. The source location's owner is checked first and the
 * destination's only when the source has none, so moves between two unowned locations change
 * nothing.
 */
using System.Linq;
using TMPro;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;


namespace Handelabra.AeonsEnd.View
{
    public class CrookedMaskSpecialView : NemesisSpecialView
    {
        public override void HandleDidPerformAction(GameAction action)
        {
            base.HandleDidPerformAction(action);

            if (action is MoveCardAction)
            {
                var moveCardAction = (action as MoveCardAction);
                if (moveCardAction.CardBeingMoved.IsNemesisCard && moveCardAction.CardBeingMoved.ToNemesisCard().IsCorruption)
                {
                    var mage = moveCardAction.FromLocationController.OwnerMageController ?? moveCardAction.ToLocationController.OwnerMageController;
                    if (mage != null)
                    {
                        Debug.Log("Corruption moving to/from mage: " + mage.Identifier);
                        var mageView = NemesisView.GameViewController.FindMageView(mage);
                        if (mageView != null)
                        {
                            mageView.UpdateCorruptionEffect(true);
                        }
                    }
                }
            }
        }
    }
}

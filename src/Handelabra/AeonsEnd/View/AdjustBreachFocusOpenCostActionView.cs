/*
 * Breach focus and open cost adjustments get a view with nothing added to GameActionView.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class AdjustBreachFocusOpenCostActionView: GameActionView
    {
    }
}

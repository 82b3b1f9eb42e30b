/*
 * Player card view subclass that adds nothing to PlayerCardView.
 */
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class TaintedJadeCardView : PlayerCardView
    {
    }
}

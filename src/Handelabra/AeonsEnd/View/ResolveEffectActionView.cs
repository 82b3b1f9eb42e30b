/*
 * Declares no members, so it relies entirely on what GameActionView provides.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class ResolveEffectActionView : GameActionView
    {
    }
}

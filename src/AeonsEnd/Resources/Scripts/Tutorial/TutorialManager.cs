using System;
using System.Collections.Generic;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class TutorialManager : MonoBehaviour
    {
        public bool IsTutorialEnabled { get; set; }
        public virtual void EnableTutorial(bool p0) { throw new NotImplementedException(); }
        public virtual void CheckGuidedComplete(Game game) { throw new NotImplementedException(); }
        public bool IsGuidedPortionComplete { get; set; }
        public virtual bool ShouldPreventActivation(Activation activation) { throw new NotImplementedException(); }
        public virtual void HandleDidProcessActivation(Activation activation, ActivationView view) { throw new NotImplementedException(); }
        public virtual bool HandleDidPerformGameAction(GameAction action) { throw new NotImplementedException(); }
        public virtual void RunState(StateController stateController) { throw new NotImplementedException(); }
    }
}

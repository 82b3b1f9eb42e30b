using System;
using System.Collections.Generic;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class HelpViewController
    {
        public static void ShowForGameState(StateController stateController) { throw new NotImplementedException(); }
    }
}

using System;
using System.Collections.Generic;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class CardViewTooltip : MonoBehaviour
    {
        public virtual void Configure(CardController card, string p1) { throw new NotImplementedException(); }
        public float ScaleFactor { get; set; }
    }
}

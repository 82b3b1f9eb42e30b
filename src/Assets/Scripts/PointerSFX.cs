using System;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class PointerSFX : MonoBehaviour
    {
        public bool PlayPointerEnterEffect { get; set; }
    }
}

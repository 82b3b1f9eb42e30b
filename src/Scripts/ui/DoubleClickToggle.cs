using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class DoubleClickToggle : Toggle
    {
        public UnityEvent OnDoubleClick { get; set; }
    }
}

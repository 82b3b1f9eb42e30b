using System;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra
{
    public static class ParseManager
    {
        public static bool Initialized { get; set; }
    }
}

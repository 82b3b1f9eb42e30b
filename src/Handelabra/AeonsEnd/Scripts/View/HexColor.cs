using System;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra
{
    public static class HexColor
    {
        public static string RGBToHex(Color symbolColor) { throw new NotImplementedException(); }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra
{
    public static class AndroidHelper
    {
        public static bool IsBackButtonPressed() { throw new NotImplementedException(); }
        public static bool IsMenuButtonPressed() { throw new NotImplementedException(); }
    }
}

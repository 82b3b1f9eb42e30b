using System;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra
{
    /// <summary>
    /// Only reads the Parse client's state; nothing here initializes it.
    /// </summary>
    public static class ParseManager
    {
        /// <summary>Whether the Parse client is set up.</summary>
        public static bool Initialized { get { return Parse.ParseClient.IsInitialized; } }
    }
}

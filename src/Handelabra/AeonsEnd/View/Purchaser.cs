using System;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class Purchaser
    {
        public static string ArtworkPack01Identifier { get; set; }
        public static string SouvenirPack01Identifier { get; set; }
        public static string ShareYourOwnWorldPackIdentifier { get; set; }
        public static string MapsPropsTokenCardsPackIdentifier { get; set; }
        public static string Alternate20StatCardsPackIdentifier { get; set; }
    }
}

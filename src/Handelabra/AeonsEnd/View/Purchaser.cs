namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// The store's product identifiers of the downloadable packs (the keys of GameConstants.SteamProductIDs).
    /// </summary>
    public static class Purchaser
    {
        public const string ArtworkPack01Identifier = "ArtworkPack01";
        public const string SouvenirPack01Identifier = "SouvenirPack01";
        public const string ShareYourOwnWorldPackIdentifier = "ShareYourOwnWorldPack";
        public const string MapsPropsTokenCardsPackIdentifier = "MapsPropsTokenCardsPack";
        public const string Alternate20StatCardsPackIdentifier = "Alternate20StatCardsPack";
    }
}

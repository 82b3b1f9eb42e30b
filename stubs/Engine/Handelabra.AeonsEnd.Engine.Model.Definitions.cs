// Stand-in for Engine (Handelabra.AeonsEnd.Engine.Model.Definitions): a plain replacement written from its callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.AeonsEnd.Engine;

namespace Handelabra.AeonsEnd.Engine.Model.Definitions
{
    public class BaseDefinition
    {
        public string Title { get; set; }
    }

    public static class DefinitionCache
    {
        public static NemesisDefinition GetNemesisDefinition(string p0) { throw new NotImplementedException(); }
        public static PlayerCardDefinition GetPlayerCardDefinition(string identifier) { throw new NotImplementedException(); }
        public static MageDefinition GetMageDefinition(string id) { throw new NotImplementedException(); }
        public static BaseDefinition GetNemesisCardDefinition(string identifier) { throw new NotImplementedException(); }
        public static MarketSetupDefinition GetMarketSetupDefinition(string selectedMarketSetupIdentifier) { throw new NotImplementedException(); }
    }

    public class MageDefinition : BaseDefinition
    {
        public IEnumerable<PlayerCardDefinition> StartingHandDefinitions { get; set; }
        public IEnumerable<PlayerCardDefinition> StartingDeckDefinitions { get; set; }
    }

    public class NemesisCardDefinition : BaseDefinition
    {
        public NemesisCardType Type { get; set; }
        public string Identifier { get; set; }
        public string NemesisIdentifier { get; set; }
    }

    public class NemesisDefinition : BaseDefinition
    {
        public IEnumerable<NemesisCardDefinition> NemesisDeckDefinitions { get; set; }
        public IEnumerable<NemesisCardDefinition> NemesisSpecificDeckCardDefinitions { get; set; }
        public string NemesisSpecificDeckTitle { get; set; }
        public IEnumerable<NemesisCardDefinition> NemesisCardDefinitions { get; set; }
    }

    public class PlayerCardDefinition : BaseDefinition
    {
        public PlayerCardType PlayerCardType { get; set; }
        public int? Cost { get; set; }
        public string Identifier { get; set; }
    }

    public class MarketSetupDefinition
    {
        public IEnumerable<MarketSetupSlot> Slots { get; set; }
        public string Title { get; set; }
    }

    public class MarketSetupSlot
    {
        public PlayerCardType CardType { get; set; }
        public int? MinimumCost { get; set; }
        public int? MaximumCost { get; set; }
    }
}

/*
 * Fills a grid with every playable supply card of one type, leaving out a caller-supplied list of
 * identifiers, and reports the card the player picks through a callback. Configure stores the
 * callback and the exclusion list, and the type buttons reuse them, so Configure must run before
 * ShowGems, ShowRelics or ShowSpells. Each repopulation clears the grid and rebuilds it sorted by
 * cost, then by title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using Handelabra.AeonsEnd.Engine.Model.Definitions;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Handelabra.AeonsEnd.View
{
    public class SupplySelectionPanel : MonoBehaviour
    {
        public GridLayoutGroup Grid;
        public FullCardPanel FullCardPanel;
        public TextMeshProUGUI TitleLabel;
        public NewGameSupplyItemView SupplyItemPrefab;
        public Button GemButton, RelicButton, SpellButton;
        public Button[] TypeButtons;

        private Action<PlayerCardController> _clickHandler;
        private IEnumerable<string> _exceptIdentifiers;

        public void Configure(PlayerCardType playerCardType, IEnumerable<string> exceptIdentifiers, Action<PlayerCardController> clickHandler)
        {
            _clickHandler = clickHandler;
            _exceptIdentifiers = exceptIdentifiers;

            PopulateCards(playerCardType);
        }

        public void ShowGems()
        {
            PopulateCards(PlayerCardType.Gem);
        }

        public void ShowRelics()
        {
            PopulateCards(PlayerCardType.Relic);
        }

        public void ShowSpells()
        {
            PopulateCards(PlayerCardType.Spell);
        }

        /// <summary>
        /// Disables the button for the type being shown and enables the rest, so the current tab
        /// cannot be clicked again; buttons in TypeButtons other than the three named ones stay
        /// interactable.
        /// </summary>
        private void SelectButton(PlayerCardType type)
        {
            for(int i=0; i< TypeButtons.Length; i++)
            {
                var b = TypeButtons[i];
                bool active = (b == GemButton && type == PlayerCardType.Gem) ||
                              (b == RelicButton && type == PlayerCardType.Relic) ||
                              (b == SpellButton && type == PlayerCardType.Spell);
                b.interactable = !active;
            }
        }

        private void PopulateCards(PlayerCardType playerCardType)
        {
            // The enum name is pluralised, e.g. Gem becomes "Gems".
            TitleLabel.text = string.Format("{0}s", playerCardType);

            SelectButton(playerCardType);

            // Clearing first stops cards from a previously shown type piling up alongside the new
            // ones.
            Grid.transform.DestroyAllChildren();

            var defs = DLCHelper.AllPlayableSupplyIdentifiers.Except(_exceptIdentifiers)
                .Select(d => DefinitionCache.GetPlayerCardDefinition(d))
                .Where(d => d.PlayerCardType == playerCardType)
                .OrderBy(d => d.Cost)
                .ThenBy(d => d.Title);

            foreach(var def in defs)
            {
                // The card and controller are built with null arguments and serve only as display
                // models for the item view and the click callback.
                PlayerCard card = new PlayerCard(def, null, null, null);
                PlayerCardController cc = new PlayerCardController(null, card);

                NewGameSupplyItemView itemView = Instantiate(SupplyItemPrefab, Grid.transform);
                itemView.name = def.Identifier;
                itemView.ShowFullCard.FullCardPanel = this.FullCardPanel;
                itemView.Configure(playerCardType, cc, null, null, (view) =>
                {
                    AEAnalyticsHelper.LogSupplyCardChosen(def.Identifier);
                    _clickHandler(cc);
                }, GetSupplyCardsContext);
            }
        }

        private IEnumerable<CardController> GetSupplyCardsContext(CardController card)
        {
            // Ignores its argument and returns the cards of all item views currently in the grid.
            return Grid.GetComponentsInChildren<NewGameSupplyItemView>()
                .Where(v => v.Card != null)
                .Select(v => v.Card);
        }
    }
}

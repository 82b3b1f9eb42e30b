/*
 * Fills a UI grid with card views for visual inspection, driven by three dropdowns whose
 * selections are restored from and saved to PlayerPrefsX. Start restores the dropdown values, then
 * enables population and builds the grid once. PopulateCards is public so it can be run again; it
 * clears the grid, saves the selections, sizes the cells for the chosen view type, and adds either
 * the starter cards or the supply and nemesis cards. Player cards pass through AddPlayerCardView
 * overloads that filter by player card type, while AddNemesisCards groups nemesis cards under
 * label cells. Each card gets a model and controller built with null game arguments and is handed
 * to CardViewFactory.
 */
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using Handelabra.AeonsEnd.Engine.Model.Definitions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class CardGridTesterViewController : MonoBehaviour
    {
        public GridLayoutGroup Grid;
        public ScrollRect ScrollView;
        public TMP_Dropdown CardTypeDropdown;
        public TMP_Dropdown PlayerCardTypeDropdown;
        public TMP_Dropdown CardViewTypeDropdown;
        public FullCardPanel FullCardPanel;
        public TextMeshProUGUI LabelCellPrefab;

        /// <summary>
        /// Keeps PopulateCards a no-op until Start has restored all three dropdown values, so an
        /// earlier call cannot save a half-restored selection back to PlayerPrefsX.
        /// </summary>
        private bool _allowPopulate;

        void Start()
        {
            // Each saved index falls back to the dropdown's current value when no key has been
            // saved yet.
            CardTypeDropdown.value = PlayerPrefsX.GetInt("CardGridTesterCardType", CardTypeDropdown.value);
            PlayerCardTypeDropdown.value = PlayerPrefsX.GetInt("CardGridTesterPlayerCardType", PlayerCardTypeDropdown.value);
            CardViewTypeDropdown.value = PlayerPrefsX.GetInt("CardGridTesterCardViewType", CardViewTypeDropdown.value);
            // Population is enabled only after all three values are restored, then the grid is
            // built once.
            _allowPopulate = true;

            PopulateCards();
        }

        void Update()
        {

        }

        public void PopulateCards()
        {
            if (!_allowPopulate)
                return;

            // Removes every card view and label cell from the last run, so repeated calls do not
            // pile up cells.
            Grid.transform.DestroyAllChildren();

            // Saves the selection on every rebuild, so the next Start restores the last view
            // shown.
            PlayerPrefsX.SetInt("CardGridTesterCardType", CardTypeDropdown.value);
            PlayerPrefsX.SetInt("CardGridTesterPlayerCardType", PlayerCardTypeDropdown.value);
            PlayerPrefsX.SetInt("CardGridTesterCardViewType", CardViewTypeDropdown.value);

            CardType? cardType = default;
            var starter = false;
            // Index 0 leaves cardType null, meaning all types; indexes 1 to 3 map to CardType by
            // subtracting one (index 2 gives (CardType)1); any index above 3 selects the starter
            // cards instead.
            if (CardTypeDropdown.value > 3)
            {
                starter = true;
            }
            else if (CardTypeDropdown.value > 0)
            {
                cardType = (CardType) (CardTypeDropdown.value - 1);
            }

            PlayerCardType? playerCardType = default;
            // Index 0 means no player card filter; otherwise the value minus one is the filter, so
            // index 1 gives (PlayerCardType)0.
            if (PlayerCardTypeDropdown.value > 0)
            {
                playerCardType = (PlayerCardType) (PlayerCardTypeDropdown.value - 1);
            }

            // Resize grid cells
            Vector2 cellSize;
            var spacing = new Vector2(15, 15);
            // The dropdown index is cast straight to the enum, so the option order must match the
            // enum order.
            var cvt = (CardViewFactory.CardViewType) CardViewTypeDropdown.value;
            switch (cvt)
            {
                case CardViewFactory.CardViewType.FullCardBack:
                case CardViewFactory.CardViewType.FullCardFront:
                    cellSize = new Vector2(500f, 700f);
                    spacing = new Vector2(5f, 5f);
                    break;

                case CardViewFactory.CardViewType.PreppedSpellCard:
                    cellSize = new Vector2(60f, 60f);
                    spacing = new Vector2(15f, 15f);
                    break;

                case CardViewFactory.CardViewType.SmallCardBack:
                case CardViewFactory.CardViewType.SmallCardFront:
                    cellSize = new Vector2(90f, 90f);
                    spacing = new Vector2(15f, 15f);
                    break;

                // Any other view type gets small 10 by 10 cells.
                default:
                    cellSize = new Vector2(10f, 10f);
                    spacing = new Vector2(15f, 15f);
                    break;
            }

            Grid.cellSize = cellSize;
            Grid.spacing = spacing;

            Debug.LogFormat("PopulateCards: CardType {0} PlayerCardType {1} Starters {2}", cardType, playerCardType, starter);
            // Crystal and Spark are added once up front, and the loop skips them in each mage's
            // starting hand and deck so they are not repeated per mage. The return skips the
            // supply and nemesis sections.
            if (starter)
            {
                AddPlayerCardView("Crystal", cvt, playerCardType);
                AddPlayerCardView("Spark", cvt, playerCardType);

                MageDefinition mageDef;
                foreach (var mi in Constants.AvailableMageIdentifiers)
                {
                    mageDef = DefinitionCache.GetMageDefinition(mi);
                    foreach (var def in mageDef.StartingHandDefinitions.Concat(mageDef.StartingDeckDefinitions))
                    {
                        if (def.Identifier == "Crystal" || def.Identifier == "Spark")
                            continue;

                        AddPlayerCardView(def, cvt, playerCardType);
                    }
                }

                return;
            }
            

            // A null cardType shows both the supply and nemesis sections. Only supply cards are
            // filtered by playerCardType; nemesis cards ignore it.
            if (!cardType.HasValue || cardType.Value == CardType.Supply)
            {
                foreach (var supplyIdentifier in Constants.AvailableSupplyIdentifiers)
                {
                    AddPlayerCardView(supplyIdentifier, cvt, playerCardType);
                }
            }

            if (!cardType.HasValue || cardType.Value == CardType.NemesisDeck)
            {
                // Passing a null identifier makes AddNemesisCards pick deck definitions whose
                // NemesisIdentifier is null and label the group "Basic".
                var nd = DefinitionCache.GetNemesisDefinition("CarapaceQueen");
                AddNemesisCards(nd, null, cvt);

                foreach (var ni in Constants.AvailableNemesisIdentifiers)
                {
                    var def = DefinitionCache.GetNemesisDefinition(ni);
                    AddNemesisCards(def, ni, cvt);
                }
            }
        }

        /// <summary>
        /// Looks up the definition by identifier and delegates to the definition overload, which
        /// applies the filter.
        /// </summary>
        private void AddPlayerCardView(string identifier, CardViewFactory.CardViewType cardViewType, PlayerCardType? playerCardType = default)
        {
            var playerCardDefinition = DefinitionCache.GetPlayerCardDefinition(identifier);
            AddPlayerCardView(playerCardDefinition, cardViewType, playerCardType);
        }

        private void AddPlayerCardView(PlayerCardDefinition definition, CardViewFactory.CardViewType cardViewType, PlayerCardType? playerCardType = default)
        {
            // With a filter set, cards of any other player card type are skipped.
            if (playerCardType.HasValue && definition.PlayerCardType != playerCardType.Value)
                return;

            // The model and controller get null arguments and belong to no game; they exist only
            // to feed the view.
            var playerCard = new PlayerCard(definition, null, null);

            var controller = new PlayerCardController(null, playerCard);

            CreateCardView(controller, cardViewType);
        }

        private void AddNemesisCardView(NemesisCardDefinition definition, CardViewFactory.CardViewType cardViewType, NemesisCardType? nemesisCardType = default)
        {
            if (nemesisCardType.HasValue && definition.Type != nemesisCardType.Value)
                return;

            var controller = new NemesisCardController(null, new NemesisCard(definition, null, null));

            CreateCardView(controller, cardViewType);
        }

        private void AddNemesisCards(NemesisDefinition nemesisDef, string nemesisIdentifier, CardViewFactory.CardViewType cardViewType)
        {
            // The label is instantiated into the grid, so it takes a cell ahead of its cards. It
            // is activated in case the prefab is stored inactive.
            var labelCell = Instantiate(LabelCellPrefab, Grid.transform);
            labelCell.text = (nemesisIdentifier == null ? "Basic" : nemesisDef.Title);
            labelCell.gameObject.SetActive(true);

            if (nemesisDef.NemesisDeckDefinitions != null)
            {
                // Keeps only deck definitions whose NemesisIdentifier equals the given identifier;
                // a null identifier keeps the unassigned ones.
                foreach (var nc in nemesisDef.NemesisDeckDefinitions.Where(d => d.NemesisIdentifier == nemesisIdentifier))
                {
                    AddNemesisCardView(nc, cardViewType);
                }
            }

            // A second label and the nemesis-specific deck appear only when that list exists and
            // is non-empty; these cards are not filtered by identifier.
            if (nemesisDef.NemesisSpecificDeckCardDefinitions != null && nemesisDef.NemesisSpecificDeckCardDefinitions.Any())
            {
                var ndsl = Instantiate(LabelCellPrefab, Grid.transform);
                ndsl.text = nemesisDef.NemesisSpecificDeckTitle;
                ndsl.gameObject.SetActive(true);

                foreach (var nc in nemesisDef.NemesisSpecificDeckCardDefinitions)
                {
                    AddNemesisCardView(nc, cardViewType);
                }
            }
        }

        /// <summary>
        /// Every view is parented to the grid transform so the GridLayoutGroup lays it out.
        /// </summary>
        private CardView CreateCardView(CardController cc, CardViewFactory.CardViewType cardViewType)
        {
            return CardViewFactory.CreateCardView(cc, cardViewType, Grid.transform);
        }
    }
}

/*
 * Shows a single card, mage or nemesis, chosen by a typed identifier, as a full view and, for
 * cards, also a small view. Start reloads the last saved identifier and builds it if it is not
 * empty. CreateCard clears the previous views and searches the definitions in a fixed order. It
 * then builds a Game and GameController from the Nemesis field, or from the identifier itself when
 * that names a nemesis, and looks up a matching card or turn-taker controller there, creating a
 * nemesis card directly when neither is found. The identifier is saved only when a card or
 * turn-taker controller is found and a view is built. DestroyClicked and TutorialClicked act on
 * the small view from the last CreateCard.
 */
using System;
using System.Linq;
using System.Collections;
using Handelabra.AeonsEnd.Engine.Model.Definitions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;

namespace Handelabra.AeonsEnd.View
{
    public class CardTesterViewController : MonoBehaviour
    {
        public InputField IdentifierField;
        public Toggle FrontSideToggle;

        public Transform FullCardViewParent;
        public Transform SmallCardViewParent;

        /// <summary>
        /// Nemesis identifier used to build the game and for the nemesis-specific card search. It
        /// is overridden for one call when the typed identifier names a nemesis.
        /// </summary>
        public string Nemesis;

        /// <summary>
        /// Views from the last CreateCard; Clear destroys them before each rebuild.
        /// </summary>
        private CardView _fullCardView;
        private CardView _smallCardView;
        private TurnTakerView _ttView;

        void Start()
        {
            // Populate with saved values
            IdentifierField.text = PlayerPrefsX.GetString("CardTesterIdentifier");
            // An empty saved identifier builds nothing, so the first launch starts blank.
            if (!string.IsNullOrEmpty(IdentifierField.text))
                CreateCard();
        }

        void Update()
        {
        
        }

        /// <summary>
        /// Destroys each view that exists and nulls its field, so Clear can run repeatedly and the
        /// button handlers see no view afterwards.
        /// </summary>
        private void Clear()
        {
            if (_fullCardView != null)
            {
                Destroy(_fullCardView.gameObject);
                _fullCardView = null;
            }
            if (_smallCardView != null)
            {
                Destroy(_smallCardView.gameObject);
                _smallCardView = null;
            }
            if (_ttView != null)
            {
                Destroy(_ttView.gameObject);
                _ttView = null;
            }
        }

        public void CreateCard()
        {
            Clear();

            var identifier = IdentifierField.text;
            BaseDefinition foundDefinition = null;
            var nemesis = Nemesis;
            // Every available mage is passed to the game, so a mage identifier can be found as a
            // turn taker.
            var mi = Constants.AvailableMageIdentifiers;
            // Gets the identifier only when it names a player card, and is passed to the Game
            // constructor.
            var tto = new List<string>();


            // Player Card?
            foundDefinition = DefinitionCache.GetPlayerCardDefinition(identifier);
            if (foundDefinition is PlayerCardDefinition)
            {
                Debug.Log("Found player card: " + identifier);
                tto.Add(identifier);
            }
            else
            {
                // Nemesis card?
                foundDefinition = DefinitionCache.GetNemesisCardDefinition(identifier);
                if (foundDefinition is NemesisCardDefinition)
                {
                    Debug.Log("Found nemesis card: " + identifier);
                }
                else
                {
                    // Mage?
                    foundDefinition = DefinitionCache.GetMageDefinition(identifier);
                    if (foundDefinition is MageDefinition)
                    {
                        Debug.Log("Found mage: " + identifier);
                    }
                    else
                    {
                        // Nemesis card, maybe?
                        var nd = DefinitionCache.GetNemesisDefinition(Nemesis);
                        // Searches the configured Nemesis's card definitions plus its specific
                        // deck when present; FirstOrDefault returns null when nothing matches.
                        var ndc = nd.NemesisCardDefinitions as IEnumerable<NemesisCardDefinition>;
                        if (nd.NemesisSpecificDeckCardDefinitions != null)
                            ndc = ndc.Concat(nd.NemesisSpecificDeckCardDefinitions);

                        foundDefinition = ndc.FirstOrDefault(d => d.Identifier == identifier);
                        if (foundDefinition != null)
                        {
                            Debug.Log("Found nemesis-specific card: " + identifier);
                        }
                        else
                        {
                            // If this lookup throws, the exception is logged and foundDefinition
                            // keeps the null from the search above, so the turn order check
                            // decides.
                            try
                            {
                                // Nemesis, I guess?
                                foundDefinition = DefinitionCache.GetNemesisDefinition(identifier);
                                if (foundDefinition is NemesisDefinition)
                                {
                                    Debug.Log("Found nemesis: " + identifier);
                                    // The game is built around this nemesis, so
                                    // FindTurnTakerController can find it by identifier.
                                    nemesis = identifier;
                                }
                            }
                            catch (Exception e)
                            {
                                Debug.Log("Exception looking for nemesis: " + e);
                            }
                        }
                    }
                }
            }

            if (foundDefinition != null)
            {
                Debug.Log("Found definition for " + identifier + ": " + foundDefinition.GetType().Name);
            }
            else if (TurnOrder.TryParse(identifier, out TurnOrder to))
            {
                Debug.Log(identifier + " is a turn order card");
            }
            else
            {
                Debug.LogError("Could not find any definition for " + identifier);
                return;
            }

            // A new game is built on every call, so no state carries over from the last card.
            var g = new Game(nemesis, mi, tto);
            var gc = new GameController(g);

            // Try to find in the game
            var controller = gc.FindCardController(identifier);
            var ttc = gc.FindTurnTakerController(c => c.Identifier == identifier);
            // Only nemesis card definitions get a fallback card, attached to g.Nemesis; other
            // kinds leave controller null.
            if (controller == null && ttc == null)
            {
                Debug.LogWarning("Could not find card, creating it: " + gc.CardControllers.Values.ToRecursiveString());
                if (foundDefinition is NemesisCardDefinition)
                {
                    var card = new NemesisCard(foundDefinition as NemesisCardDefinition, g.Nemesis, null, null);
                    controller = new NemesisCardController(gc, card);
                }
            }

            // The toggle picks front or back for the full view, and the small view below follows
            // the same choice.
            var cardViewType = FrontSideToggle.isOn ? CardViewFactory.CardViewType.FullCardFront : CardViewFactory.CardViewType.FullCardBack;

            // Card controller found, continue
            if (controller != null)
            {
                Debug.LogFormat("Card: {0}", controller);
                
                // Saving only after a controller is found keeps a bad identifier from replacing
                // the last good one.
                PlayerPrefsX.SetString("CardTesterIdentifier", IdentifierField.text);

                if (controller is PlayerCardController)
                {
                    var pcc = controller as PlayerCardController;
                    // Durability is set to the base value before the views are built from this
                    // controller.
                    pcc.PlayerCard.SetDurability(pcc.BaseDurability);
                }

                // Create full view
                _fullCardView = CardViewFactory.CreateCardView(controller, cardViewType, FullCardViewParent);

                // Create small card view
                var cardViewSmallType = FrontSideToggle.isOn ? CardViewFactory.CardViewType.SmallCardFront : CardViewFactory.CardViewType.SmallCardBack;
                _smallCardView = CardViewFactory.CreateCardView(controller, cardViewSmallType, SmallCardViewParent);

                // The return gives a card priority over a turn taker when both are found.
                return;
            }

            // Turn taker controller found, continue
            if (ttc != null)
            {
                Debug.LogFormat("TurnTaker: {0}", ttc);
                
                PlayerPrefsX.SetString("CardTesterIdentifier", IdentifierField.text);

                // Life is set to 1 before the turn-taker view is created from this controller.
                ttc.TurnTaker.SetLife(1);

                _ttView = CardViewFactory.CreateTurnTakerView(ttc, cardViewType, FullCardViewParent);

                return;
            }

            // Reached when neither a card nor a turn-taker controller exists, such as for an
            // identifier accepted only as a turn order.
            Debug.LogWarning("Could not find card: " + gc.CardControllers.Values.ToRecursiveString());
        }

        /// <summary>
        /// Starts the destroy animation as a coroutine on the small view; the field is not cleared
        /// here.
        /// </summary>
        public void DestroyClicked()
        {
            if (_smallCardView != null)
            {
                StartCoroutine(_smallCardView.AnimateDestroyCard());
            }
        }

        /// <summary>
        /// Tutorial effects are shown only on the small view.
        /// </summary>
        public void TutorialClicked()
        {
            if (_smallCardView != null)
            {
                _smallCardView.ShowTutorialEffects(true);
            }
        }
    }
}

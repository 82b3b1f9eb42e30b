/*
 * Shows a store panel for one purchasable card, mage or nemesis. Configure finds the matching
 * product through DLCManager and fills the labels and buttons for one of three states: store
 * ready, store failed, or still loading. While loading, Update polls each frame and calls
 * Configure again with the saved arguments once the store settles. Buy and restore go through
 * DLCManager and report back through the callbacks given to Configure. Learn more builds small
 * sample games from the product's payouts so each item can be shown with the regular card, mage
 * and nemesis views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class PurchasePanel: MonoBehaviour
    {
        public TextMeshProUGUI TitleLabel;
        public TextMeshProUGUI BodyLabel;
        public TextMeshProUGUI BuyButtonLabel;
        public TextMeshProUGUI StatusLabel;
        public GameObject StatusBox;
        public Button BuyButton;
        public Button RestoreButton;
        public Button MoreButton;
        public Image BackgroundImage;
        public SpriteAtlas BackgroundAtlas;
        public ShowFullCard ShowFullCard;

        [Header("Learn More Panel")]
        public GameObject LearnMorePanel;
        public Button LearnMoreBuyButton;
        public TextMeshProUGUI LearnMoreBuyButtonLabel;
        public LocationView LearnMoreLocationView;
        public GridLayoutGroup LearnMoreTurnTakerGrid;
        public NewGameMageItemView MageViewPrefab;
        public NewGameNemesisItemView NemesisViewPrefab;
        public FullCardPanel FullCardPanel;

        /// <summary>
        /// Assigned only in the ready-store branch of Configure; BuyClicked and LearnMoreClicked
        /// read it.
        /// </summary>
        private Product _product;
        /// <summary>
        /// Configure's arguments are kept so Update can rerun Configure with them once the store
        /// finishes initializing.
        /// </summary>
        private Action<bool> _purchaseCallback;
        private Action _restorePurchasesCallback;
        /// <summary>
        /// True only while Configure is showing the loading state; Update watches it.
        /// </summary>
        private bool _waitingForInitialization;
        private CardController _card;
        private TurnTakerController _turnTaker;

        /// <summary>
        /// A non-null card takes precedence and chooses between PlayerCard and NemesisCard;
        /// otherwise turnTaker chooses between Mage and Nemesis. The method can run repeatedly and
        /// resets the learn-more content each time.
        /// </summary>
        public void Configure(CardController card, TurnTakerController turnTaker, Action<bool> purchaseCallback, Action restorePurchasesCallback)
        {
            _card = card;
            _turnTaker = turnTaker;
            _purchaseCallback = purchaseCallback;
            _restorePurchasesCallback = restorePurchasesCallback;

            LearnMorePanel.SetActive(false);
            // Clearing matters because LearnMoreClicked builds its content only when the card
            // parent has no children.
            LearnMoreLocationView.CardParent.DestroyAllChildren();
            LearnMoreTurnTakerGrid.transform.DestroyAllChildren();

            string title;
            string body;
            string buttonLabel;
            // These are the defaults for the ready state; the other branches turn them off.
            bool buyButtonActive = true;
            bool buttonsEnabled = true;

            // No initialized flag and no failure reason means the store is still loading.
            if (DLCManager.Initialized)
            {
                _waitingForInitialization = false;
                string type;
                string identifier;
                if (card != null)
                {
                    type = card.IsPlayerCard ? "PlayerCard" : "NemesisCard";
                    identifier = card.Identifier;
                }
                else
                {
                    type = turnTaker.IsMage ? "Mage" : "Nemesis";
                    identifier = turnTaker.Identifier;
                }

                // The type string and identifier choose the product, e.g. a mage turn taker gives
                // ("Mage", that mage's identifier).
                _product = DLCManager.FindProductToPurchase(type, identifier);

                if (_product != null)
                {
                    title = _product.metadata.localizedTitle;
                    if (!string.IsNullOrEmpty(title))
                    {
                        // Removes the game-name suffix from store titles, e.g. "Foo (Aeon's End)"
                        // becomes "Foo".
                        title = title.Replace(" (Aeon's End)", "");
                    }
                    body = _product.metadata.localizedDescription;
                    // With no localized price, the button offers the store page instead of a
                    // price.
                    if (string.IsNullOrEmpty(_product.metadata.localizedPriceString))
                    {
                        buttonLabel = "View In Store";
                    }
                    else
                    {
                        buttonLabel = $"Buy for {_product.metadata.localizedPriceString}";
                    }

                    // Only the fields that are still empty fall back to the default description in
                    // the bundled product catalog, matched by product id; if no catalog entry
                    // matches, they stay empty.
                    if (string.IsNullOrEmpty(body) || string.IsNullOrEmpty(title))
                    {
                        var catalogItem = ProductCatalog.LoadDefaultCatalog().allProducts.Where((p) => p.id == _product.definition.id).FirstOrDefault();

                        if (catalogItem != null)
                        {
                            if (string.IsNullOrEmpty(title))
                            {
                                title = catalogItem.defaultDescription.Title;
                            }
                            if (string.IsNullOrEmpty(body))
                            {
                                body = catalogItem.defaultDescription.Description;
                            }
                        }
                    }
                }
                else
                {
                    // Hiding the buy button here also hides More at the end, but buttonsEnabled
                    // stays true, so Restore remains usable.
                    title = "Error";
                    body = "Could not find product, please contact support.";
                    buttonLabel = null;
                    buyButtonActive = false;
                }
            }
            else if (DLCManager.InitializationFailureReason != null)
            {
                _waitingForInitialization = false;
                title = "Error Contacting Store";
                // Three failure reasons get specific text; any other reason gets the generic
                // message.
                switch (DLCManager.InitializationFailureReason.Value)
                {
                    case InitializationFailureReason.AppNotKnown:
                        body = "App not known - please contact support.";
                        break;
                    case InitializationFailureReason.NoProductsAvailable:
                        body = "No products available - please contact support.";
                        break;
                    case InitializationFailureReason.PurchasingUnavailable:
                        body = "In-App Purchases are disabled. Please enable them in the Settings app.";
                        break;
                    default:
                        body = "Unknown initialization failure - please contact support.";
                        break;
                }
                buttonLabel = null;
                buyButtonActive = false;
                // Restore is disabled as well, so nothing can be pressed until a later Configure.
                buttonsEnabled = false;
            }
            else
            {
                // Update sees this flag and reconfigures the panel once the store becomes ready or
                // fails.
                _waitingForInitialization = true;
                title = "Loading...";
                body = "Getting information from the store, please wait...";
                buttonLabel = null;
                buyButtonActive = false;
                buttonsEnabled = false;
            }

            TitleLabel.text = title;
            BodyLabel.text = body;
            // Both buy labels share one text, which is null whenever the buy button is hidden.
            BuyButtonLabel.text = buttonLabel;
            LearnMoreBuyButtonLabel.text = buttonLabel;
            BuyButton.gameObject.SetActive(buyButtonActive);
            // Status from an earlier purchase attempt is cleared on every Configure.
            StatusLabel.text = null;
            StatusBox.SetActive(false);
            EnableButtons(buttonsEnabled);
            // Learn more is offered only with a found product, because it reads that product's
            // payouts.
            MoreButton.gameObject.SetActive(buyButtonActive);
        }
        
        /// <summary>
        /// Clearing the flag before calling Configure makes the reconfigure happen only once when
        /// the store settles.
        /// </summary>
        private void Update()
        {
            if (_waitingForInitialization)
            {
                if (DLCManager.Initialized || DLCManager.InitializationFailureReason != null)
                {
                    _waitingForInitialization = false;
                    Configure(_card, _turnTaker, _purchaseCallback, _restorePurchasesCallback);
                }
            }
        }

        /// <summary>
        /// Toggles only interactability, for buy, restore and learn-more buy; More and visibility
        /// are handled elsewhere.
        /// </summary>
        private void EnableButtons(bool enable)
        {
            BuyButton.interactable = enable;
            RestoreButton.interactable = enable;
            LearnMoreBuyButton.interactable = enable;
        }

        public void BuyClicked()
        {
            // Buttons stay disabled until the success or failure callback turns them back on,
            // which blocks a second buy while one is in progress; the parental-approval callback
            // leaves them disabled.
            EnableButtons(false);
            LearnMorePanel.SetActive(false);
            StatusBox.SetActive(true);
            StatusLabel.text = "Opening store...";
            // The callbacks, in order, handle a completed purchase with a receipt-validation flag,
            // a failure with a reason, and a purchase deferred for parental approval.
            DLCManager.BuyProduct(_product, (args, validated) =>
            {
                Debug.Log($"BuyProduct Success: {validated}");
                // After a validated purchase every buy entry point is hidden, so this panel no
                // longer offers the item.
                if (validated)
                {
                    StatusLabel.text = "Success!";
                    BuyButton.gameObject.SetActive(false);
                    MoreButton.gameObject.SetActive(false);
                    LearnMoreBuyButton.gameObject.SetActive(false);
                }
                else
                {
                    StatusLabel.text = "Failed to validate receipt. Please try again.";
                }
                // The caller receives the validation result in both cases before the buttons are
                // re-enabled.
                _purchaseCallback?.Invoke(validated);
                EnableButtons(true);
            }, (product, reason) =>
            {
                EnableButtons(true);
                Debug.Log($"Failure: {reason}");
                string helpText = null;
                // Each listed reason maps to a retry message. UserCancelled leaves helpText null,
                // so the status reads just "Purchase failed: ".
                switch (reason)
                {
                    case PurchaseFailureReason.DuplicateTransaction:
                        helpText = "There is a duplicate transaction. Please try again.";
                        break;
                    case PurchaseFailureReason.ExistingPurchasePending:
                        helpText = "An existing purchase is pending. Please try again.";
                        break;
                    case PurchaseFailureReason.PaymentDeclined:
                        helpText = "Payment was declined. Please try again.";
                        break;
                    case PurchaseFailureReason.ProductUnavailable:
                        helpText = "The product is unavailable. Please try again.";
                        break;
                    case PurchaseFailureReason.SignatureInvalid:
                        helpText = "The signature is invalid. Please try again.";
                        break;
                    case PurchaseFailureReason.Unknown:
                        helpText = "Unknown error. Please try again.";
                        break;
                    case PurchaseFailureReason.UserCancelled:
                        break;
                    default:
                        helpText = "Failure reason unknown. Please try again.";
                        break;
                }
                StatusLabel.text = "Purchase failed: " + helpText;
                // A failure reports false to the caller whatever the reason.
                _purchaseCallback?.Invoke(false);
            }, (product) =>
            {
                // parental approval
                StatusLabel.text = "Waiting for parental approval...";
            });
        }

        /// <summary>
        /// On success the status text is left as is and only the caller's callback runs; on failure
        /// the status asks the user to try again.
        /// </summary>
        public void RestoreClicked()
        {
            StatusBox.SetActive(true);
            LearnMorePanel.SetActive(false);
            StatusLabel.text = "Restoring purchases...";
            DLCManager.RestorePurchases((success) =>
            {
                if (success)
                {
                    _restorePurchasesCallback?.Invoke();
                }
                else
                {
                    StatusLabel.text = "Failed to restore purchases. Please try again.";
                }
            });
        }

        /// <summary>
        /// Each learn-more helper builds its own GameController over the given sample game to find
        /// the item's controller, then makes a normal view for it.
        /// </summary>
        private void ShowLearnMoreCard(Handelabra.AeonsEnd.Engine.Model.Game game, string identifier, List<CardController> cards)
        {
            var gameController = new GameController(game);
            var card = gameController.FindCardController(identifier);
            card.Card.SetKnownExistence(true);
            card.Card.SetKnownOrdering(true);
            // The card is added before its view is created. The view's callback returns this same
            // list object, so whenever it is called it holds every card added during this
            // learn-more pass.
            cards.Add(card);
            LearnMoreLocationView.CreateCardView(card, LearnMoreLocationView.CardViewType, cc =>
            {
                return cards;
            });
        }

        private void ShowLearnMoreMage(Handelabra.AeonsEnd.Engine.Model.Game game, string identifier, List<TurnTakerController> ttcs)
        {
            var gameController = new GameController(game);
            var mage = gameController.FindMageController(identifier);
            // Creating the view under the grid lets the layout group position it.
            var view = (NewGameMageItemView)UnityEngine.Object.Instantiate(MageViewPrefab, LearnMoreTurnTakerGrid.transform);
            view.Configure(mage, false);
            view.SetupShowFull(FullCardPanel, (ttc) =>
             {
                 return ttcs;
             });
            // Inside the store panel the item is already the thing on sale, so its
            // requires-purchase marker is turned off.
            view.RequiresPurchaseIndicator.SetActive(false);
        }

        private void ShowLearnMoreNemesis(Handelabra.AeonsEnd.Engine.Model.Game game, string identifier, List<TurnTakerController> ttcs)
        {
            var gameController = new GameController(game);
            var view = (NewGameNemesisItemView)UnityEngine.Object.Instantiate(NemesisViewPrefab, LearnMoreTurnTakerGrid.transform);
            // The nemesis comes from the game's NemesisController, so the game must already be
            // built with the purchased nemesis, as the Nemesis case does.
            view.Configure(gameController.NemesisController, false);
            view.SetupShowFull(FullCardPanel, (ttc) =>
            {
                return ttcs;
            });
            view.RequiresPurchaseIndicator.SetActive(false);
        }

        public void LearnMoreClicked()
        {
            LearnMorePanel.SetActive(true);
            // The content is built once per Configure: an empty card parent is the signal, and
            // Configure empties it.
            if (LearnMoreLocationView.CardParent.childCount == 0)
            {
                List<CardController> cardControllerList = new List<CardController>();
                List<TurnTakerController> turnTakerControllerList = new List<TurnTakerController>();
                // Each item payout becomes one entry. Its subtype decides how the sample game is
                // built and its data holds the item identifier; non-item payouts and unmatched
                // subtypes are skipped.
                foreach (PayoutDefinition definition in _product.definition.payouts)
                {
                    if (definition.type == PayoutType.Item)
                    {
                        switch (definition.subtype)
                        {
                            case "PlayerCard":
                                // Eight default supply cards plus the purchased one make a
                                // nine-card supply, the same size as the Take(9) in the other
                                // cases; the first nemesis and first mage fill in the rest.
                                var playerGameCards = GameConstants.AvailableSupplyIdentifiers.Take(8).ToList();
                                playerGameCards.Add(definition.data); // Add the purchased card to the supply
                                var playerGame = new Handelabra.AeonsEnd.Engine.Model.Game(GameConstants.AvailableNemesisIdentifiers.First(), GameConstants.AvailableMageIdentifiers.Take(1), playerGameCards);
                                ShowLearnMoreCard(playerGame, definition.data, cardControllerList);
                                break;
                            case "NemesisCard":
                                // The purchased nemesis card is passed as the game's nemesis card
                                // list, alongside the first nine default supply cards.
                                var nemesisGame = new Handelabra.AeonsEnd.Engine.Model.Game(GameConstants.AvailableNemesisIdentifiers.First(), GameConstants.AvailableMageIdentifiers.Take(1), GameConstants.AvailableSupplyIdentifiers.Take(9), nemesisCardsIdentifiers: new string[] { definition.data });
                                ShowLearnMoreCard(nemesisGame, definition.data, cardControllerList);
                                break;
                            case "Mage":
                                // The purchased mage is the only mage in the sample game.
                                var mageGame = new Handelabra.AeonsEnd.Engine.Model.Game(GameConstants.AvailableNemesisIdentifiers.First(), new string[] { definition.data }, GameConstants.AvailableSupplyIdentifiers.Take(9));
                                ShowLearnMoreMage(mageGame, definition.data, turnTakerControllerList);
                                break;
                            case "Nemesis":
                                // The purchased nemesis takes the place of the default first
                                // nemesis.
                                var nemesisGame2 = new Handelabra.AeonsEnd.Engine.Model.Game(definition.data, GameConstants.AvailableMageIdentifiers.Take(1), GameConstants.AvailableSupplyIdentifiers.Take(9));
                                ShowLearnMoreNemesis(nemesisGame2, definition.data, turnTakerControllerList);
                                break;
                        }
                    }
                }
            }
        }
    }
}

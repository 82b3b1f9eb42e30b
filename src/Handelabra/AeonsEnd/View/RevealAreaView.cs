/*
 * Reveal-area version of a location view, kept as parallel grids: one label and one select-effect
 * button container for each card view. Removing a card deletes its label by sibling index and
 * destroys its button container, and the area hides itself once no cards remain. The window can be
 * minimized and restored. ResetAndClear empties every grid and hides it.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class RevealAreaView : LocationView
    {
        public GridLayoutGroup LabelGrid;
        public TextMeshProUGUI LabelPrefab;
        public GridLayoutGroup ButtonGrid;
        public SelectEffectButton SelectEffectButtonPrefab;
        public RectTransform SelectEffectParentPrefab;
        public TextMeshProUGUI HintLabel;
        public ActivationButton ContinueButton;
        public ContentSizeFitter ContentSizeFitter;
        public GridLayoutGroup CardGrid;
        public GameObject MainWindow;
        public GameObject MinimizedWindow;
        public GameObject BlockingPanel;
        public Button MinimizeButton;

        /// <summary>
        /// A label is always created, so labels stay one per card view. The text comes from the
        /// owning deck's turn taker title, or for a turn order card from its associated turn taker,
        /// falling back to the card's own title. Any other card keeps the prefab's default text.
        /// </summary>
        public override CardView CreateCardView(CardController card, CardViewFactory.CardViewType viewType, Func<CardController, IEnumerable<CardController>> contextCards = null)
        {
            CardView cardView = base.CreateCardView(card, viewType, contextCards);

            TextMeshProUGUI label = Instantiate(LabelPrefab, LabelGrid.transform);
            if (card.OwnerDeck?.OwnerTurnTakerController != null)
            {
                label.text = card.OwnerDeck.OwnerTurnTakerController.Title;
            }
            else if (card is TurnOrderCardController turnCard)
            {
                if (turnCard.AssociatedTurnTakerController != null)
                {
                    label.text = turnCard.AssociatedTurnTakerController.Title;
                }
                else
                {
                    label.text = turnCard.Title;
                }
            }

            // Each card view gets its own button container, which RemoveCardView destroys later.
            RectTransform buttonParent = Instantiate(SelectEffectParentPrefab, ButtonGrid.transform);
            cardView.SelectEffectButtonParent = buttonParent;
            cardView.SelectEffectButtonPrefab = SelectEffectButtonPrefab;

            return cardView;
        }

        /// <summary>
        /// Labels and card views share sibling order, so removing the second card (index 1)
        /// destroys the second label. The index is read before base.RemoveCardView, because after
        /// unparenting it no longer refers to CardParent. When CardParent has no children left, the
        /// whole area is deactivated.
        /// </summary>
        public override void RemoveCardView(CardView cardView)
        {
            int index = cardView.transform.GetSiblingIndex();
            Destroy(LabelGrid.transform.GetChild(index).gameObject);
            Destroy(cardView.SelectEffectButtonParent.gameObject);
            cardView.SelectEffectButtonParent = null;

            base.RemoveCardView(cardView);

            if (CardParent.childCount == 0)
            {
                gameObject.SetActive(false);
            }
        }

        public void SetHintText(string text)
        {
            HintLabel.text = text;
        }

        /// <summary>
        /// Turning resizing off stops the content fitter and all three grids from laying out, which
        /// freezes the current arrangement, and shows the minimize button. Turning it on hides that
        /// button.
        /// </summary>
        public void EnableResizing(bool canResize)
        {
            ContentSizeFitter.enabled = canResize;
            ButtonGrid.enabled = canResize;
            LabelGrid.enabled = canResize;
            CardGrid.enabled = canResize;

            MinimizeButton.gameObject.SetActive(!canResize);
        }

        public void MinimizeClicked()
        {
            SetMinimized(true);
        }

        public void RestoreClicked()
        {
            SetMinimized(false);
        }

        /// <summary>
        /// The main window and the blocking panel are always shown or hidden together, with the
        /// minimized window set the opposite way.
        /// </summary>
        private void SetMinimized(bool minimized)
        {
            MainWindow.SetActive(!minimized);
            BlockingPanel.SetActive(!minimized);
            MinimizedWindow.SetActive(minimized);
        }

        public void ResetMinimized()
        {
            SetMinimized(false);
            SetHintText("");
            EnableResizing(true);
        }

        /// <summary>
        /// Children are destroyed directly rather than through RemoveCardView, so the view is
        /// deactivated explicitly here.
        /// </summary>
        public void ResetAndClear()
        {
            ResetMinimized();
            
            LabelGrid.transform.DestroyAllChildren();
            CardGrid.transform.DestroyAllChildren();            
            ButtonGrid.transform.DestroyAllChildren();

            gameObject.SetActive(false);
        }
    }
}

/*
 * Drives the Blight Lord board, which has three parts: a track of cells with a token in the cell
 * whose index equals the nemesis token count, a label naming the next non-empty effect ahead of
 * the token, and border images of which token count plus one are pushed out and shimmering.
 * Configure fills the cells and brings the border count in line without animation. Token-adjust
 * actions then move the token toward its new cell and show or hide one border per token gained or
 * lost. Moves of the Tainted Jade card refresh the tainted effect of the mage whose location it
 * leaves or enters.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Linq;
using System.Collections.Generic;
using System;
using Coffee.UIExtensions;

namespace Handelabra.AeonsEnd.View
{
    public class BlightLordSpecialView : NemesisSpecialView
    {
        public TextMeshProUGUI NextEffectLabel;
        /// <summary>
        /// Indexed from zero in step with the board body entries; cell i is shown with the number i
        /// + 1.
        /// </summary>
        public TaintedTrackCellView[] CellViews;

        public Image TokenImage;
        public Image[] BorderImages;
        /// <summary>
        /// Offset per border, parallel to BorderImages; showing adds it to the current anchored
        /// position and hiding subtracts it, so a border returns to rest only after one show and
        /// one hide.
        /// </summary>
        public Vector2[] BorderDirections;

        public float BorderMoveDuration = 1f;

        /// <summary>
        /// Indices into BorderImages of the borders currently pushed out; its Count is what
        /// Configure compares with the token count.
        /// </summary>
        private HashSet<int> _showingBorders = new HashSet<int>();
        /// <summary>
        /// Non-null while a token tween is running and holds the cell the token must finally reach;
        /// further adjustments shift it instead of starting a second tween.
        /// </summary>
        private int? _targetCellIndex;
        private Vector2[] _borderInitialPositions;

        void Awake()
        {
            _borderInitialPositions = BorderImages.Select(b => b.rectTransform.anchoredPosition).ToArray();
        }

        public override void Configure(NemesisView view, Dictionary<Engine.Controller.LocationController, LocationView> locationViews, LocationInspectorView inspectorView)
        {
            base.Configure(view, locationViews, inspectorView);

            Debug.Log("BlightLordSpecialView Configure");
            var nemesisController = NemesisView.NemesisController;
            

            // CellViews needs at least as many entries as the board body, since each body entry is
            // written to the cell with the same index.
            for (int i = 0; i < nemesisController.NemesisSpecificBoardBody.Count(); i++)
            {
                var cellView = CellViews[i];
                var effectText = nemesisController.NemesisSpecificBoardBody.ElementAt(i);
                cellView.Configure(i + 1, effectText);
            }

            FullScreenPanel.gameObject.SetActive(true);

            // The amount of tokens shows how many borders should be displayed
            // Show the appropriate amount of border images
            int nemesisTokens = nemesisController.Tokens;
            // Measured against the borders already out, e.g. 2 tokens with 1 border showing gives
            // 2 + 1 - 1 = 2 more borders, placed without animation.
            int difference = nemesisTokens + 1 - _showingBorders.Count;
            if (difference > 0)
            {
                Debug.Log ("Showing borders: " + difference);
                for (int i = 0; i < difference; i++) ShowBorder(false);
            }
            else if (difference < 0)
            {
                Debug.Log ("Hiding borders: " + difference);
                for (int i = 0; i < -difference; i++) HideBorder(false);
            }
        }

        public override void HandleDidPerformAction(Engine.Controller.GameAction action)
        {
            base.HandleDidPerformAction(action);

            if (action is Engine.Controller.AdjustNemesisTokensAction)
            {
                var adjustTokensAction = (action as Engine.Controller.AdjustNemesisTokensAction);

                // Only animate a token change if one is not already in progress
                if (_targetCellIndex != null)
                {
                    // The running tween's completion callback reads this target and steps one cell
                    // at a time toward it, so +1 followed quickly by another +1 still ends two
                    // cells on.
                    _targetCellIndex += adjustTokensAction.AdjustmentActual;
                }
                else
                {
                    // Find the cell the token currently sits in
                    var tokenCell = TokenImage.transform.parent.GetComponent<TaintedTrackCellView>();
                    // The first move goes straight to the final cell, e.g. a token in cell 3 with
                    // an adjustment of 2 is reparented to cell 5.
                    int? tokenCellIndex = CellViews.IndexOf(tokenCell);
                    _targetCellIndex = tokenCellIndex + adjustTokensAction.AdjustmentActual;
                    AnimateTokenToIndex(_targetCellIndex.Value);
                }

                // Uses the controller's token count, not the position the token tween has reached.
                UpdateNextEffectLabel();

                // Add borders for tokens gained (uses actual rather than intended because of min/max constraints)
                for (int i = 0; i < adjustTokensAction.AdjustmentActual; i++)
                {
                    // Add one border for each gained token
                    ShowBorder(true);
                }
                // A zero adjustment runs neither loop; a negative one hides one border per token
                // lost.
                for (int i = 0; i < -adjustTokensAction.AdjustmentActual; i++)
                {
                    // Hide one border for each lost token
                    HideBorder(true);
                }
            }
            else if (action is Engine.Controller.MoveCardAction)
            {
                var moveCardAction = (action as Engine.Controller.MoveCardAction);
                // Only this identifier triggers the refresh; the source location's owning mage is
                // preferred over the destination's.
                if (moveCardAction.CardBeingMoved.Identifier == "TaintedJade")
                {
                    var mage = moveCardAction.FromLocationController.OwnerMageController ?? moveCardAction.ToLocationController.OwnerMageController;
                    if (mage != null)
                    {
                        Debug.Log("Tainted Jade moving to/from mage: " + mage.Identifier);
                        var mageView = NemesisView.GameViewController.FindMageView(mage);
                        if (mageView != null)
                        {
                            mageView.UpdateTaintedEffect(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reparents the token and tweens it to the cell's centre; on completion it clears
        /// _targetCellIndex if the target was reached, or recurses one cell toward the updated
        /// target, so the chain runs until index and target match.
        /// </summary>
        private void AnimateTokenToIndex(int index)
        {
            TokenImage.rectTransform.SetParent(CellViews[index].transform);
            TokenImage.rectTransform.DOAnchorPos(Vector2.zero, GameConstants.PanelMoveDuration)
                .OnComplete(() =>
                {
                    if (_targetCellIndex == index)
                    {
                        _targetCellIndex = null;
                    }
                    else
                    {
                        AnimateTokenToIndex(_targetCellIndex > index ? index + 1 : index - 1);
                    }
                });
        }

        private void UpdateNextEffectLabel()
        {
            var nemesisController = NemesisView.NemesisController;
            int nemesisTokens = nemesisController.Tokens;

            string label = null;
            int index = 0;

            // Scanning starts one past the token's cell, so the effect under the token is never
            // shown, and null or empty entries are skipped; e.g. 2 tokens with entry 3 empty and
            // entry 4 set yields "At 5: ..." since the label is one-based.
            for (int i = nemesisTokens+1; i < nemesisController.NemesisSpecificBoardBody.Count(); i++)
            {
                var effect = nemesisController.NemesisSpecificBoardBody.ElementAt(i);
                if (!string.IsNullOrEmpty(effect))
                {
                    index = i;
                    label = effect;
                    break;
                }
            }

            // With no non-empty effect ahead, the label keeps its previous text.
            if (label == null) return;
            NextEffectLabel.text = string.Format("At {0}: {1}", index + 1, label);
        }

        /// <summary>
        /// Snaps the token into the cell matching the token count with no tween, unlike the
        /// stepwise path used for token actions.
        /// </summary>
        protected override void UpdateTrackPanels()
        {
            UpdateNextEffectLabel();

            int nemesisTokens = NemesisView.NemesisController.Tokens;

            TokenImage.rectTransform.SetParent(CellViews[nemesisTokens].transform);
            TokenImage.rectTransform.anchoredPosition = Vector2.zero;
        }

        private void ShowBorder(bool animated)
        {
            // Once every border is out, further requests only log a warning, so the shown count
            // stops at BorderImages.Length.
            if (_showingBorders.Count < BorderImages.Length)
            {
                // Pick a random border that is still hidden
                int index = 0;
                // Rejection sampling over all indices; it ends because the count check above
                // guarantees at least one hidden border.
                do
                {
                    index = UnityEngine.Random.Range(0, BorderImages.Length);
                }
                while (_showingBorders.Contains(index));

                var borderImage = BorderImages[index];
                // The offset is added to wherever the border is now, not to a stored rest
                // position.
                var targetPos = borderImage.rectTransform.anchoredPosition + BorderDirections[index];

                if (animated)
                {
                    // OutBounce is used only when showing; hiding uses the default ease.
                    borderImage.rectTransform.DOAnchorPos(targetPos, BorderMoveDuration).SetEase(Ease.OutBounce);
                }
                else
                {
                    borderImage.rectTransform.anchoredPosition = targetPos;
                }


                var shiny = borderImage.GetComponent<UIShiny>();
                if (shiny != null)
                {
                    // Each border gets its own random start delay, loop delay, duration, angle and
                    // brightness, so shimmers do not run in step.
                    shiny.EffectPlayer.initialPlayDelay = UnityEngine.Random.Range(0f, 30f);
                    shiny.EffectPlayer.loopDelay = UnityEngine.Random.Range(30f, 60f);
                    shiny.EffectPlayer.duration = UnityEngine.Random.Range(1f, 2f);
                    shiny.rotation = UnityEngine.Random.Range(-20f, 20f);
                    shiny.brightness = UnityEngine.Random.Range(0.1f, 0.2f);
                    shiny.enabled = true;
                }
                _showingBorders.Add(index);
            }
            else
            {
                Debug.LogWarning("Not enough border images available to show!");
            }
        }

        private void HideBorder(bool animated)
        {
            if (_showingBorders.Count > 0)
            {
                // Picks a random member of the set by position, so any showing border may be
                // retracted, not the most recent one.
                int index = UnityEngine.Random.Range(0, _showingBorders.Count);
                int borderIndex = _showingBorders.ElementAt(index);

                var borderImage = BorderImages[borderIndex];

                var targetPos = borderImage.rectTransform.anchoredPosition - BorderDirections[borderIndex];

                if (animated)
                {
                    borderImage.rectTransform.DOAnchorPos(targetPos, BorderMoveDuration);
                }
                else
                {
                    borderImage.rectTransform.anchoredPosition = targetPos;
                }

                var shiny = borderImage.GetComponent<UIShiny>();
                if (shiny != null)
                {
                    // Shine is switched off here; ShowBorder re-randomises its settings next time.
                    shiny.enabled = false;
                }

                _showingBorders.Remove(borderIndex);
            }
            else
            {
                Debug.LogWarning("Cannot hide a border, none are showing!");
            }
        }
    }
}

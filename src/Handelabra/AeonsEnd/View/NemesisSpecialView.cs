/*
 * Base class for the extra board area that a particular nemesis can add inside a NemesisView.
 * Configure connects optional deck, discard, token, target-count and title widgets to the nemesis
 * controller. It adds any nemesis-specific deck and discard views to the location-view dictionary
 * that the owning view shares, then runs the layout and track hooks. The other virtual members are
 * empty hooks: subclasses override them to react before or after game actions, to find
 * damage-target views and to redraw track panels.
 */
using DG.Tweening;
using Handelabra;
using Handelabra.AeonsEnd;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;

namespace Handelabra.AeonsEnd.View
{
	public class NemesisSpecialView : BaseView
    {
        public DeckView DeckView;
        public DiscardView DiscardView;
        public GameObject TokensView;
        public TMPro.TextMeshProUGUI TokensLabel;
        protected NemesisView NemesisView;
        public TMPro.TextMeshProUGUI TargetCountLabel;
        public TMPro.TextMeshProUGUI BoardTitleLabel;
        public TMPro.TextMeshProUGUI BoardTextLabel;
        public RectTransform FullScreenPanel;
        public int TokenDisplayOffset;
        public GameObject TrackSummaryPanel;
        public GameObject TrackFullPanel;
        public SpriteAtlas SpriteAtlas;
        /// <summary>
        /// Stays null unless a subclass assigns it; FindDamageTargetViews filters this collection.
        /// </summary>
        protected IEnumerable<DamageTargetView> _damageTargetViews;

        /// <summary>
        /// Every widget is optional and is checked for null before use. NemesisView is stored first
        /// so subclasses that call base can read it afterward, and UpdateLayout and
        /// UpdateTrackPanels run last, after all widgets are filled.
        /// </summary>
        public virtual void Configure(NemesisView view, Dictionary<LocationController, LocationView> locationViews, LocationInspectorView inspectorView)
        {
            NemesisView = view;

            NemesisController nc = view.NemesisController;
            FullCardPanel fullPanel = NemesisView.PlayAreaView.FullCardPanel;

            if (DeckView != null)
            {
                DeckView.gameObject.SetActive(nc.NemesisSpecificDeck != null);
                DeckView.InspectorPanel = inspectorView;
                DeckView.FullCardPanel = fullPanel;

                // Registering the deck view under its location controller lets lookups by location
                // find this widget; with no nemesis-specific deck nothing is registered and the
                // view stays hidden.
                if (nc.NemesisSpecificDeck != null)
                {
                    DeckView.Configure(nc.NemesisSpecificDeck);
                    locationViews[nc.NemesisSpecificDeck] = DeckView;
                }
            }

            if (DiscardView != null)
            {
                DiscardView.gameObject.SetActive(nc.NemesisSpecificDiscard != null);

                DiscardView.InspectorPanel = inspectorView;
                DiscardView.FullCardPanel = fullPanel;

                if (nc.NemesisSpecificDiscard != null)
                {
                    DiscardView.Configure(nc.NemesisSpecificDiscard);
                    locationViews[nc.NemesisSpecificDiscard] = DiscardView;
                }
            }

            if (TokensView != null)
            {
                TokensView.SetActive(!string.IsNullOrEmpty(nc.NemesisTokenTitle));

                // The label shows the controller count shifted by the inspector offset, e.g. 2
                // tokens with an offset of 1 reads "3"; later changes arrive through
                // AdjustTokenCount as deltas.
                int tokens = nc.Tokens + TokenDisplayOffset;
                TokensLabel.text = tokens.ToString();
            }

            if (TargetCountLabel != null)
            {
                TargetCountLabel.text = nc.NemesisSpecificTargets.Count().ToString();
            }

            if (BoardTitleLabel != null)
            {
                BoardTitleLabel.text = nc.NemesisSpecificBoardTitle;
            }

            if (FullScreenPanel != null)
            {
                // The panel is reparented to the root canvas group's parent and stretched to all
                // four anchors with zero size delta, so it covers the whole screen wherever it was
                // authored.
                Transform canvas = view.GameViewController.RootCanvasGroup.transform.parent;

                FullScreenPanel.SetParent(canvas);

                FullScreenPanel.anchorMin = Vector2.zero;
                FullScreenPanel.anchorMax = Vector2.one;
                FullScreenPanel.sizeDelta = Vector2.zero;
                FullScreenPanel.anchoredPosition = Vector2.zero;

                // Moves the panel 100 units along negative z from where it sits after reparenting.
                FullScreenPanel.localPosition += Vector3.back * 100;

                // Starts hidden; subclasses show it only while their own animations run.
                FullScreenPanel.gameObject.SetActive(false);
            }

            UpdateLayout(false);

            UpdateTrackPanels();
        }

        public virtual void AdjustTokenCount(int adjustment)
        {
            if (TokensLabel != null)
            {
                // Shifts the displayed number by a delta instead of reading the count from the
                // controller again.
                TokensLabel.AdjustNumber(adjustment);
            }
        }

        public virtual void HandleDidPerformAction(GameAction action) { }

        /// <summary>
        /// Pairs with the coroutine below: by default the flag is false and the coroutine only
        /// waits one frame.
        /// </summary>
        public virtual bool ImplementsHandleDidPerformActionCoroutine =>
            false;

        public virtual IEnumerator HandleDidPerformActionCoroutine(GameAction action) { yield return null; }

        public virtual void HandleWillPerformAction(GameAction action) { }

        public virtual IEnumerable<DamageTargetView> FindDamageTargetViews(DamageTargetController target)
        {
            // Returns null, not an empty sequence, when no views were assigned; the Where filter
            // is deferred, so it sees the collection as it is when enumerated.
            IEnumerable<DamageTargetView> views = null;
            if (_damageTargetViews != null)
            {
                views = _damageTargetViews.Where(v => v.Target == target);
            }
            return views;
        }

        public virtual void UpdateLayout(bool animated) { }

        public void ToggleTrackPanels()
        {
            // Each panel flips on its own, so if exactly one starts active the two swap; the
            // subclass hook then redraws for the new state.
            TrackSummaryPanel.SetActive(!TrackSummaryPanel.activeSelf);
            TrackFullPanel.SetActive(!TrackFullPanel.activeSelf);

            UpdateTrackPanels();
        }

        protected virtual void UpdateTrackPanels() { }
    }
}

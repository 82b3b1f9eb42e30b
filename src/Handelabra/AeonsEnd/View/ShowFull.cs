/*
 * Opens the shared FullCardPanel for a card or turn taker when its on-screen view is
 * right-clicked, left-clicked when AllowLeftClick is set, or double-tapped on mobile. The item is
 * the explicit Thing if set, otherwise the one the subclass reads from MainView. The subclass then
 * chooses the panel call, passing Context so the panel can browse neighbours.
 */
using System;
using System.Collections.Generic;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Handelabra.AeonsEnd.View
{
    public abstract class ShowFull<T, U> : MonoBehaviour, IPointerClickHandler
        where T : BaseController
        where U : BaseView
    {
        public U MainView;

        public FullCardPanel FullCardPanel;

        /// <summary>
        /// When null, both subclasses show the front.
        /// </summary>
        public bool? OverrideShowFrontSide;

        public bool AllowLeftClick;

        private float? _lastClickTime;

        [NonSerialized]
        private T _thing;

        [NonSerialized]
        private Func<T, IEnumerable<T>> _context;

        public T Thing
        {
            get => _thing;
            set => _thing = value;
        }

        public Func<T, IEnumerable<T>> Context
        {
            get => _context;
            set => _context = value;
        }

        protected abstract T GetThingToShow();
        protected abstract void ShowThing(T thing);

        public bool AllowDoubleClickOnMobile = true;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                Show();
            }

            else if (AllowLeftClick && eventData.button == PointerEventData.InputButton.Left)
            {
                Show();
            }
            else if (Application.isMobilePlatform && AllowDoubleClickOnMobile)
            {
                // On mobile, a second click within 0.35 seconds of the first shows the item and
                // clears the timer, so a third quick click starts a new pair; a slower click just
                // restarts the timer.
                if (_lastClickTime != null)
                {
                    var sinceLastClick = Time.time - _lastClickTime;
                    const float doubleClickWindow = 0.35f;
                    if (sinceLastClick < doubleClickWindow)
                    {
                        _lastClickTime = null;
                        Show();
                        return;
                    }
                }
                _lastClickTime = Time.time;
            }
        }

        public void Show()
        {
            if (FullCardPanel != null)
            {
                var thing = _thing;
                // MainView is only consulted when no Thing has been set.
                if (thing == null && MainView != null)
                {
                    thing = GetThingToShow();
                }
                if (thing != null)
                {
                    EffectsHelper.PlayEffect("ClickHeavy");
                    Debug.LogFormat("Show Full: {0}", thing.Identifier);
                    // The panel is activated before the item is built into it; its OnDisable
                    // clears the view whenever it is later deactivated.
                    FullCardPanel.gameObject.SetActive(true);
                    ShowThing(thing);
                }
            }
        }

        /// <summary>
        /// Copies only Thing, MainView and FullCardPanel from another instance; Context,
        /// OverrideShowFrontSide and the click settings stay as they are.
        /// </summary>
        public void Configure(ShowFull<T, U> other)
        {
            if (other != null)
            {
                Thing = other.Thing;
                MainView = other.MainView;
                FullCardPanel = other.FullCardPanel;
            }
        }
    }

    public class ShowFullCard : ShowFull<CardController, CardView>
    {
        protected override CardController GetThingToShow()
        {
            return MainView.Card;
        }

        protected override void ShowThing(CardController thing)
        {
            var showFrontSide = true;
            if (OverrideShowFrontSide != null)
            {
                showFrontSide = OverrideShowFrontSide.Value;
            }
            FullCardPanel.ShowCard(thing, showFrontSide, Context);
        }
    }

    public class ShowFullTurnTaker : ShowFull<TurnTakerController, TurnTakerView>
    {
        protected override TurnTakerController GetThingToShow()
        {
            return MainView.TurnTakerController;
        }

        protected override void ShowThing(TurnTakerController thing)
        {
            FullCardPanel.ShowTurnTaker(thing, OverrideShowFrontSide ?? true, Context);
        }
    }
}

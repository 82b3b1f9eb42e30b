/*
 * Grows and shrinks the nemesis main image with the size of the nemesis-specific deck, measured
 * against the players' cards that cost more than zero. Configure sets the scale right away. Each
 * card move into or out of that deck starts a short continuous swell in Update, and afterwards
 * FinishScaling tweens to the scale for the new deck size.
 */
using DG.Tweening;
using Handelabra.AeonsEnd.Engine.Controller;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class PrinceOfGluttonsSpecialView : NemesisSpecialView
    {
        public float MinScale = 1;
        public float MaxScale = 2;
        public float ScaleUpRate = 0.02f;
        public float ScaleUpBoostRate = 0.04f;
        public float ScaleUpBoostDuration = 0.3f;
        public float ScaleUpTime = 1;
        public float ScaleFinishDuration = 1;

        /// <summary>
        /// -2 marks idle; the finish check in Update fires only while the value lies between -1 and
        /// 0.
        /// </summary>
        private float _scalingTimeout = -2;
        private float _boostTimeout;

        public override void Configure(NemesisView view, Dictionary<LocationController, LocationView> locationViews, LocationInspectorView inspectorView)
        {
            base.Configure(view, locationViews, inspectorView);

            var scale = GetScale();
            view.MainImage.transform.localScale = Vector3.one * scale;
        }

        /// <summary>
        /// Divides the deck size by the number of player cards costing more than zero and maps the
        /// result onto MinScale..MaxScale; Mathf.Lerp clamps it to 0..1. E.g. 10 deck cards against
        /// 40 player cards gives 0.25 and, with the defaults, a scale of 1.25.
        /// </summary>
        private float GetScale()
        {
            var playerCardCount = this.NemesisView.NemesisController.GameController.FindCardControllers((CardController c) => c.IsPlayerCard && c.Cost > 0).Count();
            var ratio = (float)this.NemesisView.NemesisController.NemesisSpecificDeck.NumberOfCards / playerCardCount;

            return Mathf.Lerp(MinScale, MaxScale, ratio);
        }

        public override void HandleDidPerformAction(GameAction action)
        {
            base.HandleDidPerformAction(action);

            var deck = this.NemesisView.NemesisController.NemesisSpecificDeck;
            if (action is MoveCardAction)
            {
                var moveCardAction = action as MoveCardAction;
                if (moveCardAction.FromLocationController == deck || moveCardAction.ToLocationController == deck)
                {
                    // Every qualifying move restarts both timers, so a run of moves keeps the
                    // image swelling.
                    _scalingTimeout = ScaleUpTime;
                    _boostTimeout = ScaleUpBoostDuration;
                }
            }
        }

        private void FinishScaling()
        {
            Debug.Log("FinishScaling");

            var scale = GetScale();

            this.NemesisView.MainImage.transform.DOScale(scale, ScaleFinishDuration).SetEase(Ease.InOutElastic);
        }

        protected override void Update()
        {
            base.Update();

            _scalingTimeout -= Time.deltaTime;
            _boostTimeout -= Time.deltaTime;

            if (_scalingTimeout > 0)
            {
                // Growth compounds each frame: at 60 fps with ScaleUpRate 0.02, each frame
                // multiplies by about 1.0003, roughly 2% over the default one second, and the
                // boost adds more during the first 0.3 s.
                var rate = 1 + ScaleUpRate * Time.deltaTime;
                if (_boostTimeout > 0)
                {
                    rate += ScaleUpBoostRate * Time.deltaTime;
                }

                this.NemesisView.MainImage.transform.localScale *= rate;
            }
            else
            {
                // The first frame after the timer passes zero calls FinishScaling and resets the
                // timer to -2, so it runs once per swell; counting down from -2 never goes back
                // above -1.
                if (_scalingTimeout > -1)
                {
                    _scalingTimeout = -2;
                    FinishScaling();
                }
            }
        }
    }
}

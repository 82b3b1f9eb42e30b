/*
 * Animates Rageborne's fury token and the bite shown for strikes. A looping pulse and shake on
 * FuryImage speed up as the nemesis token count rises, and the shake also gets stronger; both are
 * rebuilt or retimed whenever the count changes. Before a nemesis strike card is played, a
 * coroutine shows the full-screen panel and snaps a pair of teeth images shut, then opens them
 * again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;
using System.Collections.Generic;

namespace Handelabra.AeonsEnd.View
{
    public class RageborneSpecialView : NemesisSpecialView
    {
        public Image FuryImage;
        public float FuryMinScale;
        public float FuryMaxScale;
        public float FuryMaxDuration;
        public Vector3 FuryRotationStrength;

        public Image TopTeethImage;
        public Image BottomTeethImage;
        public float TeethVerticalOffset;

        /// <summary>
        /// Kept so that a repeated Configure or a token change can stop the running loop before
        /// starting another.
        /// </summary>
        [NonSerialized]
        private Tweener _furyScaleTweener;
        [NonSerialized]
        private Tweener _furyRotationTweener;

        /// <summary>
        /// Cached on the first Configure only, so later calls don't add the offset again.
        /// </summary>
        private Vector3? _topTeethOffScreenPosition;
        private Vector3? _bottomTeethOffScreenPosition;

        /// <summary>
        /// One bite takes 0.3 + 0.2 + 0.3 = 0.8 s.
        /// </summary>
        public const float BiteDownDuration = 0.3f;
        public const float BitePauseDuration = 0.2f;
        public const float BiteUpDuration = 0.3f;

        public override void Configure(NemesisView view, Dictionary<LocationController, LocationView> locationViews, LocationInspectorView inspectorView)
        {
            base.Configure(view, locationViews, inspectorView);

            // Both tweens are always created together, so checking one covers the pair;
            // Kill(false) stops them without jumping to their end state.
            if(_furyScaleTweener != null)
            {
                _furyScaleTweener.Kill(false);
                _furyRotationTweener.Kill(false);
            }

            FuryImage.transform.localScale = Vector3.one * FuryMinScale;
            FuryImage.transform.rotation = Quaternion.identity;

            // Yoyo loops pulse between FuryMinScale and FuryMaxScale without end; timeScale sets
            // the speed from the token count.
            _furyScaleTweener = FuryImage.transform.DOScale(this.FuryMaxScale, this.FuryMaxDuration).SetLoops(-1, LoopType.Yoyo);
            _furyScaleTweener.timeScale = GetFuryTimeScale();

            // Shake with vibrato 10, randomness 90 and no fade-out, repeated incrementally without
            // end.
            _furyRotationTweener = FuryImage.transform.DOShakeRotation(this.FuryMaxDuration, GetFuryRotationStrength(), 10, 90, false).SetLoops(-1, LoopType.Incremental);
            _furyRotationTweener.timeScale = GetFuryTimeScale();
            
            if(!_topTeethOffScreenPosition.HasValue)
            {
                // Offset outward: the top teeth sit TeethVerticalOffset above their authored spot
                // and the bottom teeth the same distance below.
                _topTeethOffScreenPosition = TopTeethImage.transform.localPosition + Vector3.up * TeethVerticalOffset;
                _bottomTeethOffScreenPosition = BottomTeethImage.transform.localPosition + Vector3.down * TeethVerticalOffset;
            }

            TopTeethImage.transform.localPosition = _topTeethOffScreenPosition.Value;
            BottomTeethImage.transform.localPosition = _bottomTeethOffScreenPosition.Value;

            string skin = CustomizeHelper.GetSkin(view.NemesisController.Identifier);
            if (!string.IsNullOrEmpty(skin))
            {
                // When a skin is chosen, the matching fury sprite from the atlas replaces the
                // default one.
                FuryImage.sprite = SpriteAtlas.GetSprite($"FuryToken-{skin}");
            }
        }

        public override void AdjustTokenCount(int adjustment)
        {
            base.AdjustTokenCount(adjustment);

            if (_furyScaleTweener != null)
            {
                // The scale tween is retimed in place, but the rotation shake is rebuilt because
                // its strength is fixed when it is created.
                _furyScaleTweener.timeScale = GetFuryTimeScale();
            }

            if (_furyRotationTweener != null)
            {
                _furyRotationTweener.Kill(false);
                // Rotation is reset so the new shake starts from upright.
                FuryImage.transform.rotation = Quaternion.identity;

                _furyRotationTweener = FuryImage.transform.DOShakeRotation(this.FuryMaxDuration, GetFuryRotationStrength(), 10, 90, false).SetLoops(-1, LoopType.Incremental);
                _furyRotationTweener.timeScale = GetFuryTimeScale();
            }
        }

        private float GetFuryTimeScale()
        {
            // With no tokens the loops run at half speed; otherwise the speed equals the count,
            // e.g. 3 tokens give three times normal speed.
            float scale = 0.5f;
            if(this.NemesisView.NemesisController.Tokens > 0)
            {
                scale = this.NemesisView.NemesisController.Tokens;
            }
            return scale;
        }

        private Vector3 GetFuryRotationStrength()
        {
            Vector3 strength = FuryRotationStrength;
            // Strength grows linearly with tokens, e.g. 2 tokens double FuryRotationStrength; zero
            // or fewer tokens keep the base strength.
            if (this.NemesisView.NemesisController.Tokens > 0)
            {
                strength = FuryRotationStrength * this.NemesisView.NemesisController.Tokens;
            }
            return strength;
        }

        public override void HandleWillPerformAction(GameAction action)
        {
            base.HandleWillPerformAction(action);

            // Started from the will-perform hook as a separate coroutine, so the action itself is
            // not held up by the bite.
            if (action is PlayCardAction)
            {
                var playCardAction = action as PlayCardAction;
                if (playCardAction.CardBeingPlayed.IsNemesisCard && playCardAction.CardBeingPlayed.ToNemesisCard().IsStrike)
                {
                    StartCoroutine(AnimatePlayStrike());
                }
            }
        }

        private IEnumerator AnimatePlayStrike()
        {
            // The teeth go back to their off-screen spots each time, so every bite starts from the
            // same place.
            FullScreenPanel.gameObject.SetActive(true);
            TopTeethImage.transform.localPosition = _topTeethOffScreenPosition.Value;
            BottomTeethImage.transform.localPosition = _bottomTeethOffScreenPosition.Value;

            // Relative blendable moves bring each set of teeth in by exactly the offset, back to
            // their authored positions; the reverse moves below return them off-screen.
            BottomTeethImage.transform.DOBlendableLocalMoveBy(Vector3.up * TeethVerticalOffset, BiteDownDuration).SetEase(Ease.OutBack);
            TopTeethImage.transform.DOBlendableLocalMoveBy(Vector3.down * TeethVerticalOffset, BiteDownDuration).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(BiteDownDuration);

            yield return new WaitForSeconds(BitePauseDuration);

            TopTeethImage.transform.DOBlendableLocalMoveBy(Vector3.up * TeethVerticalOffset, BiteUpDuration);
            BottomTeethImage.transform.DOBlendableLocalMoveBy(Vector3.down * TeethVerticalOffset, BiteUpDuration);

            yield return new WaitForSeconds(BiteUpDuration);

            FullScreenPanel.gameObject.SetActive(false);
        }
    }
}

/*
 * Positions the Wayward One nemesis image over one of several column markers according to its
 * token count, and animates moves between them. UpdateLayout snaps the image's x to the marker for
 * the current count and marks only that marker aligned. When an AdjustNemesisTokensAction is
 * handled, AnimatePositionChange waits for other animations on the image to finish. It then
 * flickers the image and a sound while the image jumps among random other markers, before landing
 * on the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Handelabra.AeonsEnd.Engine.Controller;
using DG.Tweening;

namespace Handelabra.AeonsEnd.View
{
    public class WaywardOneSpecialView : NemesisSpecialView
    {
        public PositionView[] PositionViews;

        public override void UpdateLayout(bool animated)
        {
            // A token count N selects PositionViews[N - 1], and zero is treated as 1. So three
            // tokens align the third marker, and zero tokens align the first.
            int position = this.NemesisView.NemesisController.Tokens;
            if(position == 0)
            {
                // Regenerates from the west side, not the east side.
                position = 1;
            }

            for(int i = 0; i < PositionViews.Length; i++)
            {
                PositionViews[i].SetAligned(i + 1 == position);
            }

            PositionView positionView = PositionViews[position - 1];
            Vector3 worldPos = this.NemesisView.MainImageArea.transform.position;
            worldPos.x = positionView.transform.position.x;
            this.NemesisView.MainImageArea.transform.position = worldPos;
        }

        public override bool ImplementsHandleDidPerformActionCoroutine { get { return true; } }

        public override IEnumerator HandleDidPerformActionCoroutine(GameAction action)
        {
            // Animate the change when the nemesis adjusts tokens.
            AdjustNemesisTokensAction adjust;
            // Other actions finish immediately with no animation.
            if ((adjust = action as AdjustNemesisTokensAction) != null)
            {
                yield return StartCoroutine(AnimatePositionChange(adjust));
            }

            yield break;
        }

        private IEnumerator AnimatePositionChange(AdjustNemesisTokensAction adjust)
        {
            RectTransform imageArea = this.NemesisView.MainImageArea;
            CanvasGroup canvasGroup = this.NemesisView.MainImageCanvasGroup;

            // Wait for any scaleOut or other animations to complete before doing our weird flickering animation.
            while (imageArea.GetComponentInChildren<AnimationView>() != null)
            {
                // Polls every 0.1 seconds until no AnimationView remains under the image area.
                yield return new WaitForSeconds(0.1f);
            }

            int pos = this.NemesisView.NemesisController.Tokens;
            if(pos == 0)
            {
                // Regenerates on the west side, not the east side.
                pos = 1;
            }

            // Clear the alignment of all position views while the image moves.
            for(int i = 0; i < PositionViews.Length; i++)
            {
                PositionViews[i].SetAligned(false);
            }

            // Some animations create select effect buttons to shove overflow.
            // We need to hide them behind the canvas group image.
            this.NemesisView.SelectEffectCanvasGroup.alpha = 0;

            // Sound to start.
            ClockStone.AudioObject startingEffect = EffectsHelper.PlayEffect("WaywardOne-ShiftPosition-Begin", true, 1, 0, 1);
            // The first flash fades the image to alpha 0 over 0.4 to 0.5 seconds while the sound
            // rises to 0.30. The sound is then held at 0.30 and faded to silence over 0.35
            // seconds.
            float targetVolume = 0.30f;
            float alpha = 0;
            float time = UnityEngine.Random.Range(0.4f, 0.5f);
            // Random.Range with ints excludes the upper bound, so this gives 7, 9 or 11 flashes;
            // the count is kept odd so the Flash ease finishes on the target value.
            int numberFlickers = UnityEngine.Random.Range(4, 7) * 2 - 1;
            int flickerAmplitude = -1;
            DOTween.To(()=> startingEffect.volume, x=> startingEffect.volume = x, targetVolume, time).SetEase(Ease.Flash, numberFlickers, flickerAmplitude);
            yield return canvasGroup.DOFade(alpha, time).SetEase(Ease.Flash, numberFlickers, flickerAmplitude).WaitForCompletion();
            startingEffect.volume = targetVolume;
            yield return DOTween.To(() => startingEffect.volume, x => startingEffect.volume = x, 0, 0.35f).WaitForCompletion();

            // Move the object right off.
            PositionView positionView = PositionViews[pos - 1];
            Vector3 worldPos = imageArea.transform.position;

            // Two or three decoy jumps happen before the real landing.
            int flickers = UnityEngine.Random.Range(2, 4);
            for(int flicker = 0; flicker < flickers; flicker++)
            {
                // Excludes the final marker and whichever marker sits under the image now, so each
                // jump visibly moves somewhere new.
                PositionView[] validPositions = PositionViews.Where((p)=>(p != positionView && !Mathf.Approximately(p.transform.position.x, imageArea.transform.position.x))).ToArray();
                int index = UnityEngine.Random.Range(0, validPositions.Length);
                PositionView otherPositionView = validPositions[index];
                worldPos.x = otherPositionView.transform.position.x;
                imageArea.transform.position = worldPos;

                // Volume climbs toward full with each jump: with three jumps it targets about
                // 0.53, 0.77 and 1.0.
                targetVolume = Mathf.Clamp(0.30f + (0.70f * (flicker + 1) / flickers), 0, 1);
                alpha = UnityEngine.Random.Range(0.3f, 0.5f);
                time = UnityEngine.Random.Range(0.4f, 0.8f);
                // Each jump uses 5 or 7 flashes; afterwards the image and the sound are cut to
                // zero abruptly before a short random pause.
                numberFlickers = UnityEngine.Random.Range(3, 5) * 2 - 1;
                DOTween.To(() => startingEffect.volume, x => startingEffect.volume = x, targetVolume, time).SetEase(Ease.Flash, numberFlickers, flickerAmplitude);
                yield return canvasGroup.DOFade(alpha, time).SetEase(Ease.Flash, numberFlickers, flickerAmplitude).WaitForCompletion();
                startingEffect.volume = 0;
                canvasGroup.alpha = 0;

                yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.3f));
            }

            // Land on the final position.
            worldPos.x = positionView.transform.position.x;
            imageArea.transform.position = worldPos;

            // Final flickering.
            targetVolume = 1.0f;
            // The final flash brings the image fully back and the sound to full volume over 0.4 to
            // 0.5 seconds.
            alpha = 1;
            time = UnityEngine.Random.Range(0.4f, 0.5f);
            numberFlickers = UnityEngine.Random.Range(4, 7) * 2 - 1;
            DOTween.To(() => startingEffect.volume, x => startingEffect.volume = x, targetVolume, time).SetEase(Ease.Flash, numberFlickers, flickerAmplitude);
            yield return canvasGroup.DOFade(1, time).SetEase(Ease.Flash, numberFlickers, flickerAmplitude).WaitForCompletion();

            // Sound to finish.
            // We should be in the final positions.
            EffectsHelper.PlayEffect("WaywardOne-ShiftPosition-End", true, 1, 0, 1);
            EffectsHelper.StopEffect("WaywardOne-ShiftPosition-Begin", 0.5f);
            // Only the landing marker is realigned, matching what UpdateLayout would show. The
            // select-effect buttons hidden earlier then fade back in without being awaited.
            PositionViews[pos - 1].SetAligned(true);

            // We can bring back the layered image.
            this.NemesisView.SelectEffectCanvasGroup.DOFade(1.0f, GameConstants.FadeDuration);
        }
    }
}

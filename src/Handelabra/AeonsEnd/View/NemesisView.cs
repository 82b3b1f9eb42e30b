/*
 * Draws the nemesis side of the board: the main image, the damage-target views, the rules text
 * labels and an optional special area for the specific nemesis. Configure fills the labels from
 * the NemesisController. On the first call it loads a special-area prefab by identifier and gives
 * it the shared location-view dictionary. AnimatePlayCard is a coroutine that lifts a nemesis card
 * out of its location, flips it to full size at the centre, holds it under a dimming panel, then
 * crossfades it into the play area. Damage-target lookups and token changes go either to this
 * view's own views or to the special view.
 */
using DG.Tweening;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
	public class NemesisView : TurnTakerView    
    {
        public RectTransform MainImageArea;
        public CanvasGroup MainImageCanvasGroup;
        public DamageTargetView[] DamageTargetViews;
        public TMPro.TextMeshProUGUI UnleashLabel;
        public TMPro.TextMeshProUGUI IncreasedDifficultyLabel;
        public TMPro.TextMeshProUGUI AdditionalRulesLabel;
        public TMPro.TextMeshProUGUI DifficultyLabel;
        public TMPro.TextMeshProUGUI SetupLabel;
        public GameViewController GameViewController;
        public AnimationView UnleashAnimationPrefab;
        public Transform SpecialViewParent;
        public NemesisSpecialView SpecialView;

        /// <summary>
        /// Null when the configured turn taker is not a nemesis.
        /// </summary>
        public NemesisController NemesisController => TurnTakerController as NemesisController;

        /// <summary>
        /// The inherited setup runs first; everything below reads the nemesis controller cast from
        /// ttc.
        /// </summary>
        public override void Configure(TurnTakerController ttc, bool hideCardLocations = false)
        {
            base.Configure(ttc, hideCardLocations);

            var nc = ttc as NemesisController;

            // Every DamageTargetView in this array is bound to the nemesis itself, which is why
            // FindDamageTargetViews returns the whole array for the nemesis.
            foreach (var damageTargetView in DamageTargetViews)
            {
                damageTargetView.Configure(nc);
            }

            if (UnleashLabel != null)
            {
                // A multi-part rule body is flattened with a newline between its parts before
                // templates are replaced.
                UnleashLabel.text = TextHelper.ReplaceTemplates(nc.UnleashBody.ToRecursiveString(Environment.NewLine));
            }

            if (IncreasedDifficultyLabel != null)
            {
                var body = TextHelper.ReplaceTemplates(nc.IncreasedDifficultyBody.ToRecursiveString(Environment.NewLine));
                if (!string.IsNullOrEmpty(nc.IncreasedDifficultyContext))
                {
                    // When a context is set, it comes before the rule in bold capitals with a
                    // trailing colon.
                    body = $"<b><allcaps><size=105%>{nc.IncreasedDifficultyContext}:</size></allcaps></b> {body}";
                }
                IncreasedDifficultyLabel.text = body;
            }

            if (AdditionalRulesLabel != null)
            {
                AdditionalRulesLabel.text = TextHelper.ReplaceTemplates(nc.AdditionalRulesBody.ToRecursiveString(Environment.NewLine));
            }

            if (DifficultyLabel != null)
            {
                DifficultyLabel.text = nc.DifficultyLevel.ToString();
            }

            if (SetupLabel != null)
            {
                SetupLabel.text = TextHelper.ReplaceTemplates(nc.SetupBody.ToRecursiveString(Environment.NewLine));
            }

            // Loaded only while no special view exists, so a second Configure reuses the instance
            // instead of spawning another. The prefab is looked up as "SpecialArea-" plus the
            // nemesis identifier, and a nemesis with no such prefab gets no special area.
            if (SpecialViewParent != null && SpecialView == null)
            {
                var specialViewPrefab = Resources.Load<NemesisSpecialView>($"SpecialArea-{nc.Identifier}");
                if (specialViewPrefab != null)
                {
                    SpecialView = Instantiate(specialViewPrefab, SpecialViewParent);
                }
            }

            if (SpecialView != null)
            {
                // Passing _locationViews lets the special view add its own deck and discard, so
                // later lookups by location controller find them.
                SpecialView.Configure(this, _locationViews, DiscardView.InspectorPanel);
            }
        }

        public IEnumerator AnimatePlayCard(CardController card, DimmingPanel dimmingPanel)
        {
            // Splits the total time: with a 1 second duration, the move to centre and the unflip
            // take 0.5 s each and the turn to edge-on takes 0.25 s.
            float duration = GameConstants.NemesisCardPlayDuration;
            float halfDuration  = duration / 2;
            float quarterDuration = halfDuration / 2;

            // Find Location
            LocationView locationView = FindLocationView(card.OwnerLocationController);
            if (locationView != null)
            {
                // If it is a strike, wait:
                if (card.ToNemesisCard().IsStrike)
                {
                    var effectDelay = GameConstants.GetAnimationDuration(0.4f);
                    yield return new WaitForSeconds(effectDelay);
                }

                // Find Card View
                var cardView = locationView.FindCardView(card);
                if (cardView == null)
                {
                    // not found
                    cardView = locationView.CreateCardView(card, CardViewFactory.CardViewType.SmallCardBack);
                    cardView.transform.localScale = Vector3.one * 0.01f;
                    // A card with no existing view grows in from almost nothing while it travels.
                    cardView.transform.DOScale(1, halfDuration);
                }

                // Move to max display
                var targetPosition = new Vector3(0, 0, -200);
                // The target is the world origin pulled to z -200; the full view later gets the
                // same z so the swap happens at one depth.
                cardView.TargetZValue = targetPosition.z;

                // If top card is shown, replicate the card below
                if (locationView.ShowTopCard)
                {
                    // Find the second card, create another card view from that card, with the back.
                    // So that VenariStormcallers top-of-deck-card-flip animation doesn't
                    // reveal the card we are animating.

                    var cardBelow = locationView.Location.CardControllers.Reverse().Skip(1).FirstOrDefault();
                    if (cardBelow != null)
                    {
                        locationView.CreateCardView(cardBelow, CardViewFactory.CardViewType.SmallCardBack);
                    }
                }

                // Adjust card count
                locationView.AdjustCardCount(-1);

                // Begin tween
                cardView.SetInFront(true, GameConstants.FullCardAnimationSortingOrder);
                cardView.transform.DOMove(targetPosition, halfDuration).SetEase(Ease.InCubic);
                // Turning to -90 degrees on y within a quarter duration leaves the card edge-on
                // halfway through its move, so the swap to the front face below can't be seen.
                cardView.transform.DOLocalRotate(new Vector3(0, -90, 0), quarterDuration).SetEase(Ease.InCubic);

                // At half duration, flip the card around
                yield return new WaitForSeconds(quarterDuration);

                // The full front view starts at +90 degrees, also edge-on, and rotates back to 0,
                // which finishes the flip from the other side.
                var fullView = locationView.CreateCardView(card, CardViewFactory.CardViewType.FullCardFront);
                fullView.TargetZValue = targetPosition.z;
                fullView.IgnoreLayout(true);
                fullView.transform.position = cardView.transform.position * 1.05f;
                fullView.transform.localScale = Vector3.one * 0.18f;
                fullView.transform.localRotation = Quaternion.Euler(0, 90, 0);
                fullView.SetInFront(true, GameConstants.FullCardAnimationSortingOrder);

                // The small back view is no longer needed once the full view takes its place.
                Destroy(cardView.gameObject);

                fullView.transform.DOScale(0.8f, halfDuration);
                fullView.transform.DOMove(targetPosition, halfDuration).SetEase(Ease.OutCubic);
                yield return fullView.transform.DOLocalRotate(Vector3.zero, halfDuration).SetEase(Ease.OutCubic).WaitForCompletion();

                // Show the dimming panel
                dimmingPanel.Show(true);

                // Wait, and close the dimming panel on our own.
                // this ensures it gets closed if we jump forward and notify that we have hidden it
                var waitDuration = GameConstants.NemesisCardDisplayDuration;
                while (dimmingPanel.isActiveAndEnabled)
                {
                    yield return null;
                    // The countdown runs once per frame; with a display duration of 3 s, the panel
                    // closes itself about 3 s after showing unless something else hid it sooner.
                    waitDuration -= Time.deltaTime;
                    if (waitDuration <= 0)
                    {
                        dimmingPanel.Hide(true);
                    }
                }

                // create the card in the collecting area, so it's in the right place
                var smallView = PlayAreaView.CreateCardView(card, CardViewFactory.CardViewType.SmallCardFront);

                // fade out, as it's destined to fade in
                smallView.Fade(0, 0);

                // wait for layout so we get the right position
                yield return new WaitForEndOfFrame();

                // The layout-assigned spot is captured here, before IgnoreLayout detaches the view
                // and it is moved to the centre.
                var cachedPosition = smallView.transform.position;

                // now put it back where it was, in the right size
                smallView.SetInFront(true, GameConstants.FullCardAnimationSortingOrder);
                smallView.IgnoreLayout(true);
                smallView.transform.position = targetPosition;
                // Scale 4.4 roughly matches the full view: 0.18 × 4.4 ≈ 0.79, close to the full
                // view's 0.8, so the two overlap for the crossfade.
                smallView.transform.localScale = Vector3.one * 4.4f;
                // fade up, as it fades down, for a crossfade
                smallView.Fade(1f, 0f);

                // Both views shrink and move to the cached spot together while the full view fades
                // out; the full view ends at 0.18 and the small one at 1, so their sizes match on
                // arrival.
                fullView.transform.DOScale(0.18f, halfDuration);
                smallView.transform.DOScale(1, halfDuration);
                fullView.transform.DOMove(cachedPosition, halfDuration);
                fullView.Fade(0, halfDuration);
                smallView.transform.DOMove(cachedPosition, halfDuration);

                yield return new WaitForSeconds(halfDuration);

                Destroy(fullView.gameObject);

                // Giving the small view back to layout and normal sorting lets the play area own
                // it from here on.
                smallView.IgnoreLayout(false);
                smallView.SetInFront(false);
            }
            else
            {
                // Reached when the card's owner location has no view; nothing is animated.
                Debug.LogWarning($"Could not find location view for card: {card.OwnerLocationController}");
            }
        }

        public void AdjustTokenCount(int adjustment)
        {
            if (SpecialView != null)
            {
                SpecialView.AdjustTokenCount(adjustment);
            }
        }

        public IEnumerable<DamageTargetView> FindDamageTargetViews(DamageTargetController target)
        {
            // Stays null for a target that matches none of the cases, or for a minion card that
            // has no MinionCardView.
            IEnumerable<DamageTargetView> views = null;

            // If the target is a NemesisController, it uses all the DamageTargetViews
            if (target is NemesisController)
            {
                views = DamageTargetViews;
            }
            else if (target is NemesisCardController)
            {
                // If not, find the MinionCardView we're referring to. This MinionCardView has a singular DamageTargetView.
                var cardView = FindCardView(target as NemesisCardController) as MinionCardView;
                if (cardView != null)
                {
                    views = new[] { cardView.DamageTargetView };
                }
            }
            else if (target.IsNemesisSpecificTarget)
            {
                views = SpecialView.FindDamageTargetViews(target);
            }

            return views;
        }

        public IEnumerator AnimateUnleash()
        {
            // Parented to MainImage so the effect plays over the main image.
            var effect = Instantiate(this.UnleashAnimationPrefab, MainImage.transform);
            effect.SetSpeed(GameConstants.AnimationSpeedFactor);
            effect.gameObject.SetActive(true);
            // The coroutine waits for the effect's Duration before asking it to destroy itself.
            yield return new WaitForSeconds(effect.Duration);
            effect.DestroyAfterDelay();
        }
    }
}

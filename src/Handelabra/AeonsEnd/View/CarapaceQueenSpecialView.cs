/*
 * Presents the Carapace Queen's husks. Each nemesis-specific target gets a slot in a row of
 * HuskViews, a summary view shows the last one, the board text shows the Swarm effect for the
 * current count, and one decorative HuskImage per husk sits on an edge of FullScreenPanel.
 * _huskImageLocations maps each live image to its resting spot and is shared by placement,
 * removal, hover moves and the swarm animation. Configure brings the images in line with the
 * target count without animation, while add and remove target actions adjust the count, text and
 * slots and animate one image in or out. A NemesisUniqueAction sends every husk to the opposite
 * edge and back.
 */
using TMPro;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Handelabra.AeonsEnd.View
{
    public class CarapaceQueenSpecialView : NemesisSpecialView
    {
        /// <summary>
        /// True from the start of AnimateSwarm until its final wait ends.
        /// </summary>
        public bool AnimatingSwarm { get; private set; }
        /// <summary>
        /// Keys are the live images and values their resting anchored positions; a spot is written
        /// before the image moves there, so later placements avoid it.
        /// </summary>
        [NonSerialized]
        Dictionary<HuskImage, Vector2> _huskImageLocations = new Dictionary<HuskImage, Vector2>();

        public HuskView[] HuskViews;
        public GameObject HuskSummaryPanel;
        public GameObject HuskFullPanel;
        public Canvas HuskFullPanelCanvas;
        public DamageTargetView SummaryTargetView;
        public HuskImage HuskImagePrefab;

        public override void Configure(NemesisView view, Dictionary<Engine.Controller.LocationController, LocationView> locationViews, LocationInspectorView inspectorView)
        {
            base.Configure(view, locationViews, inspectorView);

            int count = view.NemesisController.NemesisSpecificTargets.Count;
            BoardTextLabel.text = GetSwarmText(count);

            var damageTargetViews = HuskViews.Select(v => v.TargetView).ToList();
            damageTargetViews.Add(SummaryTargetView);
            // The summary view is appended after the one target view per husk slot.
            _damageTargetViews = damageTargetViews;

            HuskFullPanel.SetActive(false);
            HuskSummaryPanel.SetActive(true);

            FullScreenPanel.gameObject.SetActive(true);

            // E.g. 5 targets and 2 images start three unanimated AddHuskImage coroutines; each
            // reserves its spot synchronously, so they do not pick spots within 30 units of each
            // other.
            int difference = count - _huskImageLocations.Count;
            Debug.Log("Difference: " + difference);
            if (difference > 0)
            {
                for (int i = 0; i < difference; i++)
                {
                    StartCoroutine(AddHuskImage(false));
                }
            }
            else if (difference < 0)
            {
                for (int i = 0; i < -difference; i++)
                {
                    StartCoroutine(RemoveHuskImage(false));
                }
            }
        }

        /// <summary>
        /// Runs every frame, so the sorting override switches back as soon as a drag ends.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            // If not dragging a card, override the sorting layer for the husk canvas so it shows up over the view bounds
            HuskFullPanelCanvas.overrideSorting = CardView.DraggingCardView == null;
        }

        public override void HandleDidPerformAction(GameAction action)
        {
            base.HandleDidPerformAction(action);

            if (action is AddNemesisSpecificTargetAction)
            {
                // The new count comes from the label's adjusted value rather than from the
                // controller's target list.
                var count = TargetCountLabel.AdjustNumber(1);
                BoardTextLabel.text = GetSwarmText(count);
                UpdateTrackPanels();
                StartCoroutine(AddHuskImage(true));
            }
            else if (action is RemoveNemesisSpecificTargetAction)
            {
                var count = TargetCountLabel.AdjustNumber(-1);
                BoardTextLabel.text = GetSwarmText(count);
                UpdateTrackPanels();
                StartCoroutine(RemoveHuskImage(true));
            }
        }

        public override void HandleWillPerformAction(GameAction action)
        {
            base.HandleWillPerformAction(action);

            if (action is NemesisUniqueAction)
            {
                // Started from the will-perform hook, so the swarm begins before the action
                // resolves.
                StartCoroutine(AnimateSwarm());
            }
        }

        protected override void UpdateTrackPanels()
        {
            var targets = NemesisView.NemesisController.NemesisSpecificTargets;
            for (int i = 0; i < HuskViews.Length; i++)
            {
                var huskView = HuskViews[i];
                // ElementAtOrDefault yields null past the end of the list, so slots beyond the
                // target count show their empty view.
                var target = targets.ElementAtOrDefault(i);
                if (target == null)
                {
                    huskView.ShowTarget(false, null);
                }
                else
                {
                    huskView.ShowTarget(true, target);
                }

                // Deactivating and reactivating the slot makes Unity run its OnDisable and
                // OnEnable handlers again.
                huskView.gameObject.SetActive(false);
                huskView.gameObject.SetActive(true);
            }

            // The summary gets the last target, or null when there are none.
            SummaryTargetView.Configure(targets.LastOrDefault());
        }

        private string GetSwarmText(int count)
        {
            string effectText = null;
            switch(count)
            {
                // Ranges are inclusive, e.g. 8 husks takes the 7 to 10 case; any count not
                // matched, including 13 and above, takes the default.
                case int n when (0 <= n && n <= 3):
                    effectText = "Place four husks into play."; break;
                case int n when (4 <= n && n <= 6):
                    effectText = "Any player discards a prepped spell. Place two husks into play."; break;
                case int n when (7 <= n && n <= 10):
                    effectText = "Gravehold suffers 5 damage."; break;
                case int n when (11 <= n && n <= 12):
                    effectText = "The player with the lowest life suffers 3 damage. Discard a husk."; break;
                default:
                    // count >= 13
                    effectText = "The players lose."; break;
            }

            return $"Swarm: {effectText}";
        }

        private IEnumerator AddHuskImage(bool animated)
        {
            Debug.Log("AddHuskImage: " + animated);
            // Created under the nemesis portrait so the husk starts from there before being moved
            // to its spot.
            var image = Instantiate<HuskImage>(HuskImagePrefab, NemesisView.MainImage.transform);
            image.Configure(this);
            image.Animating = true;

            Vector3 rotation;
            var target = GetHuskImageTarget(out rotation);
            // The spot is reserved before any yield, so coroutines started together and later
            // searches see it.
            _huskImageLocations[image] = target;

            if (animated)
            {
                float scaleDuration = 0.3f;

                // Starts at 1% scale, 60 units below the portrait, is reparented while keeping its
                // world position, then grows over 0.3 seconds.
                image.transform.localScale = Vector3.one * 0.01f;
                image.transform.localPosition += Vector3.down * 60f;
                image.transform.SetParent(FullScreenPanel.transform);
                image.transform.DOScale(1f, scaleDuration);

                // Halfway through the growth the husk starts flying to its spot.
                yield return new WaitForSeconds(scaleDuration / 2f);
                // Unity reports a destroyed object as null, so if RemoveHuskImage destroyed the
                // husk during the wait the coroutine stops here.
                if (image == null)
                {
                    yield break;
                }
                float duration = animated ? 0.6f : 0f;
                image.RectTransform.DOAnchorPos(target, duration);
                image.transform.DORotate(rotation, duration);

                // Waits out the rest of the growth plus the flight, 0.15 + 0.6 = 0.75 seconds.
                yield return new WaitForSeconds(scaleDuration / 2f + duration);
            }
            else
            {
                image.transform.SetParent(FullScreenPanel.transform);
                image.RectTransform.anchoredPosition = target;
                image.transform.rotation = Quaternion.Euler(rotation);
            }

            if (image != null)
            {
                image.Wiggle(rotation);
                // Until Animating is cleared HuskImage ignores hover, so the husk cannot be moved
                // mid-flight.
                image.Animating = false;
            }
        }

        /// <summary>
        /// Picks a random spot on one of the panel's four edges plus a z rotation for that edge,
        /// retrying until the spot is at least 30 units from every reserved spot.
        /// </summary>
        public Vector2 GetHuskImageTarget(out Vector3 rotation)
        {
            Vector2 target = Vector2.zero;
            rotation = Vector3.one;

            bool foundSpot = false;
            while (!foundSpot)
            {
                target = UnityEngine.Random.insideUnitCircle;

                rotation = Vector3.zero;

                // Clamp x or y to max amounts
                if (Mathf.Abs(target.x) > Mathf.Abs(target.y))
                {
                    target.x = target.x > 0 ? 1 : -1;
                    rotation.z = target.x > 0 ? 90 : 270;
                    // On the right edge y is limited to -1..0.25, leaving the upper part of that
                    // edge free.
                    if (target.x > 0)
                        target.y = UnityEngine.Random.Range(-1f, 0.25f);
                    else
                        target.y = UnityEngine.Random.Range(-1f, 1f);
                }
                else
                {
                    target.y = target.y > 0 ? 1 : -1;
                    rotation.z = target.y > 0 ? 180 : 0;
                    // On the top edge x is limited to 0.5..1 in magnitude, keeping the middle of
                    // the top clear.
                    if (target.y > 0)
                    {
                        if (target.x < 0)
                            target.x = UnityEngine.Random.Range(-1f, -0.5f);
                        else
                            target.x = UnityEngine.Random.Range(0.5f, 1f);
                    }
                    else
                        target.x = UnityEngine.Random.Range(-1f, 1f);
                }
                
                // Scales to half the panel size less about 19 ± 3 units, e.g. an 800-wide panel
                // with padding -19 puts a right-edge husk at x = 781 / 2 = 390.5.
                float padding = -19f + UnityEngine.Random.Range(-3f, 3f);
                target.x = target.x * ((padding + FullScreenPanel.rect.width) / 2f);
                target.y = target.y * ((padding + FullScreenPanel.rect.height) / 2f);
                
                foundSpot = true;
                // Checked against every stored spot, including a moving husk's own old spot when
                // called from MoveHuskImage.
                foreach(var position in _huskImageLocations.Values)
                {
                    if (Vector3.Distance(position, target) < 30f)
                    {
                        foundSpot = false;
                        break;
                    }
                }
            }

            return target;
        }

        private IEnumerator RemoveHuskImage(bool animated)
        {
            Debug.Log("RemoveHuskImage: " + animated);
            // Takes whichever image the dictionary enumerates first and frees its spot before any
            // animation, so the map matches the new count at once.
            var image = _huskImageLocations.Keys.FirstOrDefault();
            _huskImageLocations.Remove(image);

            if (animated)
            {
                // When animated, destruction waits for the husk's destroy effect and fade to
                // finish.
                yield return StartCoroutine(image.AnimateDestroy());
            }

            Destroy(image.gameObject);
        }

        /// <summary>
        /// Called by HuskImage on hover: the husk slides 50 units outward past its edge, pauses,
        /// jumps to a new spot offset 50 units outward, turns to that edge's rotation and slides
        /// back in.
        /// </summary>
        public IEnumerator MoveHuskImage(HuskImage image)
        {
            image.Animating = true;
            // Kills the looping wiggle tweens so they do not fight the move.
            image.transform.DOKill();
            Vector3 rotation;
            var target = GetHuskImageTarget(out rotation);
            // The old entry is still present during the search, so the new spot lies at least 30
            // units from the old one.
            _huskImageLocations[image] = target;

            var moveDirection = GetMoveDirectionFromRotation(image.transform.rotation.eulerAngles);
            float moveDuration = 0.3f;
            float moveAmount = 50f;
            image.transform.DOBlendableLocalMoveBy(moveDirection * moveAmount, moveDuration);
            yield return new WaitForSeconds(moveDuration);

            // Total wait before the jump is 0.3 + 0.2 = 0.5 seconds.
            yield return new WaitForSeconds(0.2f);
            image.RectTransform.anchoredPosition = target;
            moveDirection = GetMoveDirectionFromRotation(rotation);
            image.RectTransform.localPosition += moveDirection * moveAmount;
            image.transform.rotation = Quaternion.Euler(rotation);
            image.transform.DOBlendableLocalMoveBy(-moveDirection * moveAmount, moveDuration);
            yield return new WaitForSeconds(moveDuration);
            

            if (image != null)
            {
                image.Wiggle(rotation);
                image.Animating = false;
            }

            yield return null;
        }

        /// <summary>
        /// Maps an edge rotation to its outward direction: above 340 or up to 70 gives down, up to
        /// 160 right, up to 250 up, up to 340 left; the 340 cut-off also sends down a bottom husk
        /// whose wiggle wrapped 0 round to 359.
        /// </summary>
        private Vector3 GetMoveDirectionFromRotation(Vector3 rotation)
        {
            var moveDirection = Vector3.down;
            if (rotation.z > 340f)
            {
                moveDirection = Vector3.down;
            }
            else if (rotation.z > 250f )
            {
                moveDirection = Vector3.left;
            }
            else if (rotation.z > 160f)
            {
                moveDirection = Vector3.up;
            }
            else if (rotation.z > 70f)
            {
                moveDirection = Vector3.right;
            }

            return moveDirection;
        }

        public void SummaryTargetViewClicked()
        {
            // If the summary target cannot be selected, the click toggles the track panels
            // instead.
            var success = SummaryTargetView.SelectIfPossible();
            if (!success)
            {
                ToggleTrackPanels();
            }
        }


        private IEnumerator AnimateSwarm()
        {
            AnimatingSwarm = true;

            // Works on a snapshot; the ContainsKey checks skip images removed while the swarm
            // runs.
            var images = _huskImageLocations.Keys.ToList();
            float minDuration = 0.4f;
            float maxDuration = 0.8f;

            float minDelay = 0f;
            float maxDelay = 0.2f;
            foreach (var image in images)
            {
                if (_huskImageLocations.ContainsKey(image))
                {
                    image.Animating = true;
                    image.transform.DOKill();
                    var rectTransform = image.RectTransform;
                    var duration = UnityEngine.Random.Range(minDuration, maxDuration);
                    var delay = UnityEngine.Random.Range(minDelay, maxDelay);
                    // Each husk flies to its mirrored spot and turns 180 degrees, e.g. (390, -100)
                    // goes to (-390, 100) on the opposite edge.
                    var target = -_huskImageLocations[image];
                    rectTransform.DOAnchorPos(target, duration).SetDelay(delay);
                    rectTransform.DOBlendableRotateBy(new Vector3(0,0,180f), duration).SetDelay(delay);
                }
            }

            // Waits the longest duration plus delay, 0.8 + 0.2 = 1 second, so every tween has
            // finished.
            yield return new WaitForSeconds(maxDuration + maxDelay);

            foreach (var image in images)
            {
                // The null check covers images destroyed during the first wait.
                if (image != null && _huskImageLocations.ContainsKey(image))
                {
                    var rectTransform = image.RectTransform;
                    var duration = UnityEngine.Random.Range(minDuration, maxDuration);
                    var delay = UnityEngine.Random.Range(minDelay, maxDelay);
                    var target = _huskImageLocations[image];
                    rectTransform.DOAnchorPos(target, duration).SetDelay(delay);
                    // The second half-turn totals 360 degrees, so each husk regains its
                    // orientation as it returns to its stored spot.
                    rectTransform.DOBlendableRotateBy(new Vector3(0, 0, 180f), duration).SetDelay(delay);
                }
            }

            yield return new WaitForSeconds(maxDuration + maxDelay);
            AnimatingSwarm = false;
            foreach (var image in images)
            {
                if (image != null)
                {
                    // Wiggle restarts from the current rotation and hover moves are allowed again.
                    image.Wiggle(image.transform.rotation.eulerAngles);
                    image.Animating = false;
                }
            }
        }

        public override IEnumerable<DamageTargetView> FindDamageTargetViews(DamageTargetController target)
        {
            var views = base.FindDamageTargetViews(target);
            // When no base view for the target is active and the summary is visible, the summary
            // is returned in their place.
            if (!views.Any(v => v.isActiveAndEnabled) && SummaryTargetView.gameObject.activeInHierarchy)
            {
                Debug.Log("FindDamageTargetViews returning SummaryTargetView");
                views = new[] { SummaryTargetView };
            }

            return views;
        }

    }
}

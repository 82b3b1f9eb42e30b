/*
 * Shows Gravehold's health through the background by swapping between a set of "good" images and a
 * set of "bad" images. Configure resets to all good images hidden-bad, seeds a private random
 * generator from the game's seed, then replays current damage without animation.
 * AdjustGraveholdLife flips a share of images that matches the fraction of max life gained or
 * lost. ShowImage does each switch, fading with DOTween when animated. Configure must run before
 * AdjustGraveholdLife, because only Configure creates the random generator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class GameBackground : MonoBehaviour
    {
        public Image[] GoodImages;
        public Image[] BadImages;
        public Color HintColor;
        public Color HUDColor;
        public Color PlayAreaColor;
        [System.NonSerialized]
        private System.Random _rng;

        const float ShowHideImageFadeDuration = 0.5f;

        private void ResetImages()
        {
            foreach (var image in GoodImages)
            {
                ShowImage(image, true, false);
            }

            foreach (var image in BadImages)
            {
                ShowImage(image, false, false);
            }
        }

        public void Configure(GameController gc)
        {
            ResetImages();

            // Seeding from the game's seed makes the same game pick the same images; a null seed
            // falls back to 0.
            _rng = new System.Random(gc.Game.RandomSeed ?? 0);

            // Both sides are nullable, so a missing value gives null, the test below is false and
            // no damage is replayed.
            var graveholdDamage = gc.GraveholdController.MaxLife - gc.GraveholdController.Life;
            if (graveholdDamage > 0)
            {
                // Damage is passed as a negative adjustment so it takes the loss path, with no
                // fade.
                AdjustGraveholdLife(-graveholdDamage.Value, gc.GraveholdController, false);
            }
        }

        private void ShowImage(Image image, bool show, bool animated)
        {
            if (animated)
            {
                if (show)
                {
                    image.gameObject.SetActive(true);
                    image.color = Color.clear;
                    image.DOColor(Color.white, ShowHideImageFadeDuration);
                }
                else if (image.gameObject.activeSelf)
                {
                    // Only images that are currently active fade out; the object is deactivated
                    // once the fade completes.
                    image.DOFade(0, ShowHideImageFadeDuration).OnComplete(() =>
                    {
                        image.gameObject.SetActive(false);
                    });
                }
            }
            else
            {
                image.gameObject.SetActive(show);
                image.color = show ? Color.white : Color.clear;
            }
        }

        public void AdjustGraveholdLife(int adjustment, DamageTargetController graveholdController, bool animated)
        {
            // The adjustment becomes a fraction of max life, e.g. -6 / 30 = -0.2; zero leaves both
            // sets null and nothing changes.
            float failLevel = adjustment / (float)graveholdController.MaxLife.Value;
            IEnumerable<Image> loseImages = null;
            IEnumerable<Image> gainImages = null;
            if (failLevel < 0)
            {
                loseImages = BadImages;
                gainImages = GoodImages;
            }
            else if (failLevel > 0)
            {
                loseImages = GoodImages;
                gainImages = BadImages;
            }

            if (loseImages != null && gainImages != null)
            {
                // The candidates are the images that can still flip: those in gainImages that are
                // visible plus those in loseImages that are hidden. On a loss that means good
                // images still shown and bad images not yet shown.
                var inactive = gainImages.Where(g => g.isActiveAndEnabled).Concat(loseImages.Where(b => !b.isActiveAndEnabled)).ToList();
                // The flip count rounds up, so with -0.2 and 12 candidates it is ceil(2.4) = 3,
                // and any nonzero change flips at least one image when candidates exist.
                var showCount = Mathf.CeilToInt(Mathf.Abs(failLevel) * inactive.Count);
                for (int i = 0; i < showCount && inactive.Any(); i++)
                {
                    var image = inactive.TakeRandomFirstOrDefault(_rng);
                    if (image != null)
                    {
                        inactive.Remove(image);
                        // A chosen gainImages entry was visible and is hidden; a loseImages entry
                        // was hidden and is shown.
                        if (gainImages.Contains(image))
                        {
                            ShowImage(image, false, animated);
                        }
                        else
                        {
                            ShowImage(image, true, animated);
                        }
                    }
                }
            }
        }
    }
}

/*
 * One decorative husk sprite managed by CarapaceQueenSpecialView: it picks a random look, idles
 * with endless wiggle tweens, can play a destroy effect the view waits on before destroying it,
 * and asks the view to move it on pointer enter unless Animating is set.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class HuskImage : MonoBehaviour, IPointerEnterHandler
    {
        public Image Image;
        public UnityEngine.U2D.SpriteAtlas HuskImageAtlas;
        public RectTransform RectTransform;
        public CarapaceQueenSpecialView SpecialView;
        public AnimationView DestroyAnimationPrefab;
        public bool Animating;

        public void Configure(CarapaceQueenSpecialView specialView)
        {
            SpecialView = specialView;

            // The integer Range excludes its upper bound, so the sprite is one of the variants
            // numbered 1 to 3.
            int huskIndex = UnityEngine.Random.Range(1, 4);
            Image.sprite = HuskImageAtlas.GetSprite($"CarapaceQueenHusk{huskIndex}");
        }

        public void Wiggle(Vector3 rotation)
        {
            if (transform == null) return;

            rotation.z += UnityEngine.Random.Range(-1f, 1f);

            // Both are infinite yoyo loops around a target nudged by up to one degree; the view
            // calls DOKill on the transform before moving the husk.
            transform.DORotate(rotation, UnityEngine.Random.Range(0.5f, 1f)).SetLoops(-1, LoopType.Yoyo);
            transform.DOScale(UnityEngine.Random.Range(0.98f, 1.02f), UnityEngine.Random.Range(0.5f, 1f)).SetLoops(-1, LoopType.Yoyo);
        }

        public IEnumerator AnimateDestroy()
        {
            var destroyAnimation = Instantiate(DestroyAnimationPrefab, transform);
            destroyAnimation.SetSpeed(GameConstants.AnimationSpeedFactor);
            destroyAnimation.gameObject.SetActive(true);

            Image.DOFade(0f, destroyAnimation.Duration);
            // Only waits; the caller destroys the GameObject afterwards.
            yield return new WaitForSeconds(destroyAnimation.Duration + destroyAnimation.DestroyDelay);
        }

        public void OnPointerEnter(PointerEventData data)
        {
            if (Animating) return;

            StartCoroutine(SpecialView.MoveHuskImage(this));
        }
    }
}

/*
 * Base for timed particle effects: callers read Duration and DestroyDelay, may rescale both with
 * SetSpeed, and call DestroyAfterDelay to remove the effect once it has played.
 */
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class AnimationView : MonoBehaviour
    {
        public float Duration;
        public float DestroyDelay;

        public void DestroyAfterDelay()
        {
            this.StartCoroutine(this.DestroyCoroutine());
        }

        private System.Collections.IEnumerator DestroyCoroutine()
        {
            // After the wait the object may already be gone, and these checks rely on Unity's
            // overloaded null comparison to skip the Destroy in that case.
            yield return new WaitForSeconds(this.DestroyDelay);
            if (this != null)
            {
                if (this.gameObject != null)
                {
                    Destroy(this.gameObject);
                }
            }
        }

        public void SetSpeed(float speedFactor)
        {
            foreach(ParticleSystem ps in this.GetComponentsInChildren<ParticleSystem>())
            {
                var main = ps.main;
                main.simulationSpeed = speedFactor;
            }
            // Timings shrink as speed grows: a factor of 2 turns a Duration of 3 into 1.5.
            this.Duration /= speedFactor;
            this.DestroyDelay /= speedFactor;
        }

        protected void SetParticleStartAlpha(ParticleSystem system, float alpha)
        {
            var main = system.main;
            var startColor = main.startColor;

            Color color = startColor.color;
            startColor.color = new Color(color.r, color.g, color.b, color.a * alpha);

            Color colorMax = startColor.colorMax;
            startColor.colorMax = new Color(colorMax.r, colorMax.g, colorMax.b, colorMax.a * alpha);

            Color colorMin = startColor.colorMin;
            startColor.colorMin = new Color(colorMin.r, colorMin.g, colorMin.b, colorMin.a * alpha);

            // startColor is a struct copy, so the scaled alpha (for example 1 times .7 gives .7)
            // takes effect only when it is assigned back.
            main.startColor = startColor;
        }
    }
}

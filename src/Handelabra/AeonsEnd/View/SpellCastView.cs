/*
 * Spell projectile effect that points each of its Trails at a target and, when the cast is
 * misaligned, roughens and fades them.
 */
using Handelabra;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class SpellCastView : AnimationView
    {
        public RFX4_ParticleTrail[] Trails;

        public void SetTarget(GameObject target)
        {
            foreach(RFX4_ParticleTrail trail in this.Trails)
            {
                trail.Target = target;
            }
        }

        /// <summary>
        /// Only a true value changes anything: each trail gets a random turbulence offset and ten
        /// times its turbulence, and its particle system, if it has one, starts at 70% alpha.
        /// </summary>
        public void SetMisaligned(bool misaligned)
        {
            if (misaligned)
            {
                foreach(RFX4_ParticleTrail trail in Trails)
                {
                    trail.RandomTurbulenceOffset = true;
                    trail.TurbulenceStrength *= 10;
                    ParticleSystem system = trail.GetComponent<ParticleSystem>();
                    if (system != null)
                    {
                        this.SetParticleStartAlpha(system, .7f);
                    }
                }                
            }
        }
    }
}

/*
 * Impact effect whose misaligned variant sets every child particle system's start-speed multiplier
 * to 1 and fades its start alpha to 70%.
 */
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class SpellDamageView : AnimationView
    {
        public void SetMisaligned(bool misaligned)
        {
            if (misaligned)
            {
                foreach(ParticleSystem system in this.GetComponentsInChildren<ParticleSystem>())
                {
                    var main = system.main;
                    main.startSpeedMultiplier = 1f;
                    this.SetParticleStartAlpha(system, .7f);
                }
            }
        }
    }
}

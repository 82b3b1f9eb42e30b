/*
 * Mid-flight spell effect: when misaligned, every child particle system runs at simulation speed
 * .5, uses a start size multiplier of .5, and starts at 70% of its start alpha.
 */
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class SpellIntermediateView : AnimationView
    {
        public void SetMisaligned(bool misaligned)
        {
            if (misaligned)
            {
                foreach (ParticleSystem system in this.GetComponentsInChildren<ParticleSystem>())
                {
                    var main = system.main;
                    main.simulationSpeed = .5f;
                    this.SetParticleStartAlpha(system, .7f);
                    main.startSizeMultiplier = .5f;
                }
            }
        }
    }
}

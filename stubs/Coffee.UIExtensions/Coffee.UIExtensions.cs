// Stand-in for Coffee's UI effects (Coffee.UIExtensions): UIShiny and UIDissolve keep their settings; switching them on and off is Behaviour.enabled. No mesh is modified, nothing is drawn.
using System;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    /// <summary>Timing of an effect's animation.</summary>
    [Serializable]
    public class EffectPlayer
    {
        public float initialPlayDelay { get; set; }
        public float loopDelay { get; set; }
        public float duration { get; set; }
    }

    public class UIDissolve : UIEffectBase
    {
        public float duration { get; set; }
        /// <summary>
        /// Any value is kept in this stub, unlike UIDissolve, which clamps it to 0..1.
        /// </summary>
        public float effectFactor { get; set; }
    }

    public abstract class UIEffectBase : BaseMeshEffect
    {
    }

    public class UIShiny : UIEffectBase
    {
        private EffectPlayer _effectPlayer = new EffectPlayer();

        /// <summary>The shine's timing. Never null.</summary>
        public EffectPlayer EffectPlayer
        {
            get { return _effectPlayer; }
            set { _effectPlayer = value ?? new EffectPlayer(); }
        }

        public float rotation { get; set; }
        public float brightness { get; set; }
    }
}

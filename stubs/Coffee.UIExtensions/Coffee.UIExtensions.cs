// Stand-in for Coffee.UIExtensions (Coffee.UIExtensions): a plain replacement written from its callers in src/.
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    public class EffectPlayer
    {
        public float initialPlayDelay { get; set; }
        public float loopDelay { get; set; }
        public float duration { get; set; }
    }

    public class UIDissolve : UIEffectBase
    {
        public float duration { get; set; }
        public int effectFactor { get; set; }
    }

    public abstract class UIEffectBase : BaseMeshEffect
    {
    }

    public class UIShiny : UIEffectBase
    {
        public EffectPlayer EffectPlayer { get; set; }
        public float rotation { get; set; }
        public float brightness { get; set; }
    }
}

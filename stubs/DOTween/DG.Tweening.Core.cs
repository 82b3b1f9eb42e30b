// Stand-in for DOTween (DG.Tweening.Core): a plain replacement written from its callers in src/.
using DG.Tweening;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

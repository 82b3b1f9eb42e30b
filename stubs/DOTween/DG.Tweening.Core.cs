// Stand-in for DOTween (DG.Tweening.Core): a plain replacement written from its callers in src/.
namespace DG.Tweening.Core
{
    /// <summary>Reads the value a DOTween.To tween moves.</summary>
    public delegate T DOGetter<out T>();

    /// <summary>Writes the value a DOTween.To tween moves.</summary>
    public delegate void DOSetter<in T>(T pNewValue);
}

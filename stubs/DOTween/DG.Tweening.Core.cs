// Stand-in for DOTween (DG.Tweening.Core): the getter and setter delegates a tween drives.
namespace DG.Tweening.Core
{
    /// <summary>Reads the value a DOTween.To tween moves.</summary>
    public delegate T DOGetter<out T>();

    /// <summary>Writes the value a DOTween.To tween moves.</summary>
    public delegate void DOSetter<in T>(T pNewValue);
}

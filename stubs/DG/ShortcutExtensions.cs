// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): the tween shortcuts the code calls on a Transform.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(() =>
            {
                var position = target.position;
                position.y = endValue;
                target.position = position;
            });
        }
    }
}

// Replaces the DOTween plug-in (DG.Tweening): a small working replacement, written from its callers in src/.
// Transform shortcuts; each tween's target is the Transform.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 s = Vector3.zero;
            return DOTween.Make(target, duration, () => s = target.localScale, e => target.localScale = s + (endValue - s) * e);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            float s = 0;
            return DOTween.Make(target, duration, () => s = target.localScale.y, e =>
            {
                Vector3 v = target.localScale;
                v.y = s + (endValue - s) * e;
                target.localScale = v;
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 s = Vector3.zero;
            return DOTween.Make(target, duration, () => s = target.position, e => target.position = s + (endValue - s) * e);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 s = Vector3.zero;
            return DOTween.Make(target, duration, () => s = target.localPosition, e => target.localPosition = s + (endValue - s) * e);
        }

        /// <summary>With snapping the value is rounded to whole units.</summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float s = 0;
            return DOTween.Make(target, duration, () => s = target.localPosition.y, e =>
            {
                Vector3 v = target.localPosition;
                v.y = s + (endValue - s) * e;
                if (snapping) v.y = (float)System.Math.Round(v.y);
                target.localPosition = v;
            });
        }

        /// <summary>Moves the world position along the straight segments from the current position through path, at even speed.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration)
        {
            // DOTween's own DOPath also takes a path type: Linear by default, or curved types such
            // as CatmullRom. This stub has no such choice and always follows straight segments.
            // pts[0] holds the position captured when the tween starts.
            var pts = new Vector3[path.Length + 1];
            var lens = new float[path.Length + 1];
            return DOTween.Make(target, duration, () =>
            {
                pts[0] = target.position;
                for (int i = 0; i < path.Length; i++)
                {
                    pts[i + 1] = path[i];
                    lens[i + 1] = lens[i] + Vector3.Distance(pts[i], pts[i + 1]);
                }
            }, e =>
            {
                float d = lens[path.Length] * e;
                int i = 1;
                while (i < path.Length && lens[i] < d) i++;
                float seg = lens[i] - lens[i - 1];
                float f = seg > 0 ? (d - lens[i - 1]) / seg : 1f;
                target.position = pts[i - 1] + (pts[i] - pts[i - 1]) * f;
            });
        }
    }
}

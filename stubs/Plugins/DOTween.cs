// Stand-in for DOTween (DG.Tweening): the transform shortcuts the game uses, sequences and loops. Tweens run on the frame
// loop (EngineHost.BeforeUpdate, by Time.deltaTime), take their start value when they first update, ease with DOTween's
// default (OutQuad), fire OnComplete when they end and stop quietly when their target is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool started, completed, inSequence;

        internal float FullDuration { get { return duration * Math.Max(loops, 1); } }
        internal virtual bool TargetAlive { get { return true; } }
        internal virtual void Startup() { }
        internal abstract void Goto(float t);

        // Places the tween at e seconds of its whole run (loops included).
        internal void ApplyAt(float e)
        {
            if (!started) { started = true; Startup(); }
            if (duration <= 0f) { Goto(0f); return; }
            int loop = (int)(e / duration);
            float t = e - loop * duration;
            if (loops >= 0 && e >= FullDuration) { loop = Math.Max(loops, 1) - 1; t = duration; }
            Goto(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - t : t);
        }

        internal void Complete()
        {
            completed = true;
            if (onComplete != null) onComplete();
        }

        // One frame of an independent tween; true when it is over.
        internal bool Advance(float dt)
        {
            if (!TargetAlive) return true;
            elapsed += dt;
            ApplyAt(elapsed);
            if (loops < 0 || elapsed < FullDuration) return false;
            Complete();
            return true;
        }
    }

    public class Tweener : Tween
    {
        internal Transform target;
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 from, to;
        internal bool angles;

        internal override bool TargetAlive { get { return target != null; } }

        internal override void Startup()
        {
            from = getter();
            if (angles) to = new Vector3(Near(from.x, to.x), Near(from.y, to.y), Near(from.z, to.z));
        }

        // The angle equal to b (mod 360) nearest to a: rotations take the short way round (+180 on a tie).
        static float Near(float a, float b) { float d = b - a; return a + d - 360f * (float)Math.Ceiling((d - 180f) / 360f); }

        internal override void Goto(float t)
        {
            if (target == null) return;
            float k = duration <= 0f ? 1f : t / duration;
            k = k * (2f - k);
            setter(from + (to - from) * k);
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();

        internal override bool TargetAlive { get { return items.TrueForAll(x => x.TargetAlive); } }

        internal override void Goto(float t)
        {
            float[] starts = new float[items.Count];
            for (int i = 1; i < items.Count; i++) starts[i] = starts[i - 1] + items[i - 1].FullDuration;
            for (int i = items.Count - 1; i >= 0; i--)
                if (starts[i] > t && items[i].started) { items[i].ApplyAt(0f); items[i].completed = false; }
            for (int i = 0; i < items.Count && starts[i] <= t; i++)
            {
                Tween x = items[i];
                float local = Math.Min(t - starts[i], x.FullDuration);
                x.ApplyAt(local);
                if (local >= x.FullDuration && !x.completed) x.Complete();
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();
        static DOTween() { EngineHost.BeforeUpdate += Update; }

        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static T Add<T>(T t) where T : Tween { running.Add(t); return t; }

        static void Update()
        {
            foreach (Tween t in running.ToArray())
            {
                if (t.inSequence) { running.Remove(t); continue; }
                bool over;
                try { over = t.Advance(Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); over = true; }
                if (over) running.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 to, float duration)
        {
            return DOTween.Add(new Tweener { target = target, getter = getter, setter = setter, to = to, duration = duration });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Tweener t = To(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration);
            t.angles = true;
            return t;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localPosition,
                v => { Vector3 p = target.localPosition; p.x = v.x; target.localPosition = p; }, new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localPosition,
                v => { Vector3 p = target.localPosition; p.y = v.y; target.localPosition = p; }, new Vector3(0f, endValue, 0f), duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            t.inSequence = true;
            s.items.Add(t);
            s.duration += t.FullDuration;
            return s;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.started) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}

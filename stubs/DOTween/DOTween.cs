// Stand-in for the DOTween library (namespace DG.Tweening): tweens and sequences that run on the engine
// loop's frames (EngineLoop.Tick, Time.deltaTime) with linear interpolation whatever the ease, ids, loops,
// relative values, intervals, callbacks, OnComplete and OnKill. Only the members the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Every tween here runs linear.
    public enum Ease { Linear }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, WorldAxisAdd }

    public abstract class Tween
    {
        internal object mId;
        internal UnityEngine.Object mTarget;
        internal float mDuration, mElapsed;
        internal int mLoops = 1;
        internal LoopType mLoopType;
        internal bool mRelative, mStarted, mKilled;
        internal TweenCallback mOnComplete, mOnKill;

        internal abstract void Startup();
        internal abstract void Apply(float fraction);

        // Its target was destroyed (a tween without a target never loses it).
        internal virtual bool TargetLost => !ReferenceEquals(mTarget, null) && mTarget == null;
        // One loop when looping forever (inside a sequence an endless tween takes one loop's time).
        internal float FullDuration => mLoops < 0 ? mDuration : mDuration * mLoops;

        // Puts the tween at t seconds after its start; true once all its loops have played.
        internal bool Goto(float t)
        {
            if (!mStarted) {
                mStarted = true;
                Startup();
            }
            bool done = mLoops >= 0 && t >= FullDuration;
            int loop = 0;
            float f = 1f;
            if (done) loop = mLoops - 1;
            else if (mDuration > 0) {
                loop = (int)(t / mDuration);
                f = (t - loop * mDuration) / mDuration;
            }
            if (mLoopType == LoopType.Yoyo && loop % 2 == 1) f = 1f - f;
            Apply(f);
            return done;
        }

        // A root tween's frame: plays on, and completes then kills itself at the end.
        internal void Step(float dt)
        {
            mElapsed += dt;
            if (Goto(mElapsed)) {
                DOTween.Call(mOnComplete);
                Kill();
            }
        }

        // Stops the tween (at its end first, with OnComplete, when complete is true); OnKill runs.
        public void Kill(bool complete = false)
        {
            if (mKilled) return;
            if (complete) {
                if (mLoops >= 0) Goto(FullDuration);
                DOTween.Call(mOnComplete);
            }
            mKilled = true;
            DOTween.sTweens.Remove(this);
            DOTween.Call(mOnKill);
        }
    }

    // A tween of one value: reads its start value on its first frame and writes the value each frame.
    public sealed class Tweener : Tween
    {
        internal Action mStartup;
        internal Action<float> mApply;

        internal override void Startup() { mStartup(); }
        internal override void Apply(float fraction) { if (!TargetLost) mApply(fraction); }
    }

    public sealed class Sequence : Tween
    {
        // A tween, or a callback (no tween), placed at a time of the sequence.
        class Item { public float mAt; public Tween mTween; public TweenCallback mCallback; public bool mDone; }
        readonly List<Item> mItems = new List<Item>();

        public Sequence Append(Tween t)
        {
            DOTween.sTweens.Remove(t);
            mItems.Add(new Item { mAt = mDuration, mTween = t });
            mDuration += t.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            mDuration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            mItems.Add(new Item { mAt = mDuration, mCallback = callback });
            return this;
        }

        internal override bool TargetLost => mItems.Any(i => i.mTween != null && i.mTween.TargetLost);

        internal override void Startup() { }

        // Plays each item up to the position: items not reached yet are left alone, a finished one
        // is put at its end once (with its OnComplete or callback).
        internal override void Apply(float fraction)
        {
            float pos = fraction * mDuration;
            foreach (Item it in mItems.ToArray()) {
                float start = it.mAt;
                float end = start + (it.mTween == null ? 0 : it.mTween.FullDuration);
                if (pos < start) {
                    it.mDone = false;
                    continue;
                }
                if (it.mDone && pos >= end) continue;
                if (it.mTween == null) {
                    it.mDone = true;
                    DOTween.Call(it.mCallback);
                    continue;
                }
                it.mDone = it.mTween.Goto(pos - start);
                if (it.mDone) DOTween.Call(it.mTween.mOnComplete);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> sTweens = new List<Tween>();
        static float sLastTime;

        // Accepted; the stand-in's frames give one delta time, used as it is.
        public static bool useSmoothDeltaTime;

        // Hooks the tweens to the engine loop (also done by every new tween).
        public static void Init()
        {
            EngineLoop.Tick -= Update;
            EngineLoop.Tick += Update;
        }

        public static Sequence Sequence() { return Register(new Sequence()); }

        // Kills every playing tween with this id; returns how many.
        public static int Kill(object id, bool complete = false)
        {
            List<Tween> hits = sTweens.Where(t => Equals(t.mId, id)).ToList();
            foreach (Tween t in hits) t.Kill(complete);
            return hits.Count;
        }

        internal static T Register<T>(T t) where T : Tween
        {
            Forget();
            sTweens.Add(t);
            Init();
            return t;
        }

        // The engine loop was reset (its time went back): tweens from before are dropped unplayed.
        static void Forget()
        {
            if (Time.time < sLastTime) sTweens.Clear();
            sLastTime = Time.time;
        }

        static void Update()
        {
            Forget();
            float dt = Time.deltaTime;
            foreach (Tween t in sTweens.ToArray()) {
                if (t.mKilled) continue;
                try {
                    if (t.TargetLost) t.Kill();
                    else t.Step(dt);
                } catch (Exception e) {
                    Debug.LogException(e);
                    t.Kill();
                }
            }
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try {
                callback();
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { t.mId = id; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetRelative<T>(this T t) where T : Tween { t.mRelative = true; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.mOnComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.mOnKill = action; return t; }

        // -1 (or any negative count) loops forever; 0 plays once.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.mLoops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.mLoopType = loopType;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        // A tween from the value get() gives at its start to end (to get() + end when relative).
        static Tweener To<V>(UnityEngine.Object target, Func<V> get, Action<V> set, V end, float duration,
            Func<V, V, float, V> lerp, Func<V, V, V> add)
        {
            Tweener tw = new Tweener { mTarget = target, mDuration = duration };
            tw.mStartup = () => {
                V from = get();
                V to = tw.mRelative ? add(from, end) : end;
                tw.mApply = f => set(lerp(from, to, f));
            };
            return DOTween.Register(tw);
        }

        static Tweener To(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping = false)
        {
            return To(target, get, v => set(snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v),
                end, duration, Vector3.Lerp, (a, b) => a + b);
        }

        static Tweener To(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration, bool snapping = false)
        {
            return To(target, get, v => set(snapping ? Mathf.Round(v) : v), end, duration, Mathf.Lerp, (a, b) => a + b);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(t, () => t.position, v => t.position = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return To(t, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z),
                endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }

        // Fast: from the current angles to endValue. WorldAxisAdd: turns by endValue about the world axes.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Tweener tw = new Tweener { mTarget = t, mDuration = duration };
            tw.mStartup = () => {
                Quaternion start = t.rotation;
                Vector3 from = start.eulerAngles;
                Vector3 to = tw.mRelative ? from + endValue : endValue;
                if (mode == RotateMode.WorldAxisAdd)
                    tw.mApply = f => t.rotation = Quaternion.Euler(endValue * f) * start;
                else
                    tw.mApply = f => t.rotation = Quaternion.Euler(Vector3.Lerp(from, to, f));
            };
            return DOTween.Register(tw);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return To(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y),
                endValue, duration, snapping);
        }

        public static Tweener DOFillAmount(this Image image, float endValue, float duration)
        {
            return To(image, () => image.fillAmount, v => image.fillAmount = v, Mathf.Clamp01(endValue), duration);
        }

        public static Tweener DOColor(this Image image, Color endValue, float duration)
        {
            return To(image, () => image.color, c => image.color = c, endValue, duration, Color.Lerp,
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        }
    }
}

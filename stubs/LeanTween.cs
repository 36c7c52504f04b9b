// Stand-in for the LeanTween tweening library: tweens of position, scale, Z rotation and plain
// values, with delays, eases, sequences and delayed calls, which Engine advances once a frame after
// the Updates. A tween reads its start value when its delay ends, so sequenced tweens chain.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int maxTweens = 400, lastId;

    public static void init(int maxSimultaneousTweens) => maxTweens = maxSimultaneousTweens;
    public static bool isTweening(int id) => id != 0 && tweens.Exists(t => t.id == id);
    public static LTSeq sequence(bool initSequence = true) => new LTSeq();

    public static void reset()
    {
        foreach (LTDescr t in tweens) t.dead = true;
        tweens.Clear();
    }

    internal static void cancel(int id)
    {
        foreach (LTDescr t in tweens.FindAll(t => t.id == id)) Drop(t);
    }

    static void Drop(LTDescr d)
    {
        d.dead = true;
        tweens.Remove(d);
    }

    public static void update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.dead) continue;
            if (!ReferenceEquals(d.target, null) && d.target == null) { Drop(d); continue; }
            float dt = d.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (d.apply == null)
            {
                // The delay adds up like the run time, so a delay and a run of equal length end together.
                d.waited += dt;
                if (d.waited < d.delay) continue;
                d.apply = d.begin();
                dt = d.waited - d.delay;
            }
            d.passed = Math.Min(d.passed + dt, d.time);
            float ratio = d.time <= 0 ? 1 : d.passed / d.time;
            d.apply(ratio >= 1 ? 1 : d.ease(ratio));
            if (ratio < 1 || d.dead) continue;
            Drop(d);
            d.onComplete?.Invoke();
        }
    }

    // begin runs when the delay is over: it reads the start value and returns what applies an eased ratio.
    static LTDescr Make(GameObject target, float time, Func<Action<float>> begin)
    {
        var d = new LTDescr { target = target, time = time };
        if (tweens.Count >= maxTweens)
        {
            Debug.LogError("LeanTween: the pool of " + maxTweens + " tweens is full, this tween will not run (raise it with LeanTween.init)");
            return d;
        }
        d.id = ++lastId;
        d.begin = begin;
        tweens.Add(d);
        return d;
    }

    // At k = 1 the end value is exact.
    static float Lerp(float a, float b, float k) => k == 1 ? b : a + (b - a) * k;
    static Vector3 Lerp(Vector3 a, Vector3 b, float k) => new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k));
    static Color Lerp(Color a, Color b, float k) => new Color(Lerp(a.r, b.r, k), Lerp(a.g, b.g, k), Lerp(a.b, b.b, k), Lerp(a.a, b.a, k));

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Make(gameObject, time, () =>
        {
            float from = t.position.x;
            return k => { Vector3 p = t.position; p.x = Lerp(from, to, k); t.position = p; };
        });
    }

    public static LTDescr moveX(RectTransform rectTrans, float to, float time) => Make(rectTrans.gameObject, time, () =>
    {
        float from = rectTrans.anchoredPosition.x;
        return k => rectTrans.anchoredPosition = new Vector2(Lerp(from, to, k), rectTrans.anchoredPosition.y);
    });

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) => Make(rectTrans.gameObject, time, () =>
    {
        Vector2 from = rectTrans.anchoredPosition;
        return k => rectTrans.anchoredPosition = new Vector2(Lerp(from.x, to.x, k), Lerp(from.y, to.y, k));
    });

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) => Scale(gameObject.transform, to, time);
    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) => Scale(rectTrans, to, time);

    static LTDescr Scale(Transform t, Vector3 to, float time) => Make(t.gameObject, time, () =>
    {
        Vector3 from = t.localScale;
        return k => t.localScale = Lerp(from, to, k);
    });

    // The short way round: the change is brought into -180..180.
    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Make(gameObject, time, () =>
        {
            float from = t.localRotation.eulerAngles.z, by = ((to - from) % 360 + 540) % 360 - 180;
            return k => t.localRotation = Quaternion.Euler(0, 0, k == 1 ? to : from + by * k);
        });
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) =>
        Make(gameObject, time, () => k => callOnUpdate(Lerp(from, to, k)));

    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        LTDescr d = null;
        return d = Make(gameObject, time, () => k => d.onUpdateColor?.Invoke(Lerp(from, to, k), d.param));
    }

    public static LTDescr delayedCall(float delayTime, Action callback) =>
        Make(null, 0, () => k => { }).setDelay(delayTime).setOnComplete(callback);
}

public class LTDescr
{
    const float BackOvershoot = 1.70158f;

    public int id;
    internal GameObject target;
    internal float time, delay, waited, passed;
    internal bool useEstimatedTime, dead;
    internal Func<float, float> ease = t => t;
    internal Func<Action<float>> begin;
    internal Action<float> apply;
    internal Action onComplete;
    internal Action<Color, object> onUpdateColor;
    internal object param;

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<Color, object> onUpdate) { onUpdateColor = onUpdate; return this; }
    public LTDescr setOnUpdateParam(object onUpdateParam) { param = onUpdateParam; return this; }
    public LTDescr setUseEstimatedTime(bool useEstimatedTime) { this.useEstimatedTime = useEstimatedTime; return this; }

    LTDescr Ease(Func<float, float> ease) { this.ease = ease; return this; }
    public LTDescr setEaseInCubic() => Ease(t => t * t * t);
    public LTDescr setEaseOutCubic() => Ease(t => 1 - (1 - t) * (1 - t) * (1 - t));
    public LTDescr setEaseOutQuad() => Ease(t => 1 - (1 - t) * (1 - t));
    public LTDescr setEaseInBack() => Ease(t => t * t * ((BackOvershoot + 1) * t - BackOvershoot));
    public LTDescr setEaseOutBack() => Ease(t => 1 + (BackOvershoot + 1) * (t - 1) * (t - 1) * (t - 1) + BackOvershoot * (t - 1) * (t - 1));
}

public class LTSeq
{
    float total;

    // Each tween starts when those appended before it have ended.
    public LTSeq append(LTDescr tween)
    {
        tween.delay += total;
        total = tween.delay + tween.time;
        return this;
    }
}

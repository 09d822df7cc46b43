// Stand-in for the iTween animation library: hashtable-driven tweens that run as a component on their GameObject.
using System.Collections;
using UnityEngine;

namespace GarnoNo
{
    public class iTween : MonoBehaviour
    {
        public enum EaseType
        {
            linear,
            easeInSine, easeOutSine, easeInOutSine,
            easeInOutQuad,
            easeInCirc, easeOutCirc,
            easeOutExpo, easeInOutExpo,
            easeInBack, easeOutBack, easeInOutBack,
            easeOutElastic
        }

        public enum LoopType { none, loop, pingPong }

        private enum Kind { Value, Scale, Move, MoveBy, Rotate, RotateBy, Shake }

        private Kind kind;
        private Hashtable args;
        private string tweenName;
        private float time, delay, elapsed;
        private EaseType easeType;
        private LoopType loopType;
        private bool isLocal, ignoreTimeScale, running, reverse, stopped;
        // Value tweens: float, Vector2, Vector3 or Color; the others: Vector3 (Shake: "to" is the amplitude).
        private object from, to;

        public static Hashtable Hash(params object[] args)
        {
            var hash = new Hashtable();
            // An odd trailing argument is dropped without a word; iTween instead logs an error and
            // returns null.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                hash[args[i]] = args[i + 1];
            }
            return hash;
        }

        public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
        public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
        public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
        public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
        public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
        public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy); }
        public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }

        public static void Stop(GameObject target) { StopTweens(target, null); }
        public static void StopByName(GameObject target, string name) { StopTweens(target, name); }

        private static void StopTweens(GameObject target, string name)
        {
            if (target == null)
            {
                return;
            }
            // GetComponents gives a copy, so a tween started from a callback meanwhile is not touched.
            foreach (iTween tween in target.GetComponents<iTween>())
            {
                if (!tween.stopped && (name == null || tween.tweenName == name))
                {
                    tween.Kill();
                }
            }
        }

        private static void Launch(GameObject target, Hashtable hash, Kind kind)
        {
            // Keys are matched case-insensitively ("onUpdate", "easeType", "loopType").
            var args = new Hashtable();
            foreach (DictionaryEntry entry in hash)
            {
                args[((string)entry.Key).ToLowerInvariant()] = entry.Value;
            }

            iTween tween = target.AddComponent<iTween>();
            tween.kind = kind;
            tween.args = args;
            tween.tweenName = args["name"] as string;
            tween.time = Float(args, "time", 1f);
            tween.delay = Float(args, "delay", 0f);
            tween.easeType = Option(args["easetype"], EaseType.easeOutExpo);
            tween.loopType = Option(args["looptype"], LoopType.none);
            tween.isLocal = System.Convert.ToBoolean(args["islocal"]);
            tween.ignoreTimeScale = System.Convert.ToBoolean(args["ignoretimescale"]);
            if (kind == Kind.Value)
            {
                tween.from = args["from"];
                tween.to = args["to"];
                if (!(tween.from is Vector2 || tween.from is Vector3 || tween.from is Color))
                {
                    tween.from = System.Convert.ToSingle(tween.from);
                    tween.to = System.Convert.ToSingle(tween.to);
                }
            }
        }

        private static float Float(Hashtable args, string key, float fallback)
        {
            return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : fallback;
        }

        // An enum value, or its name as a string in any case ("pingpong", "easeInOutExpo").
        private static T Option<T>(object value, T fallback) where T : struct
        {
            if (value is string text)
            {
                return System.Enum.Parse<T>(text, true);
            }
            return value == null ? fallback : (T)value;
        }

        private void Update()
        {
            if (stopped)
            {
                return;
            }
            float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (!running)
            {
                delay -= dt;
                if (delay > 0f)
                {
                    return;
                }
                dt = -delay;
                running = true;
                Begin();
            }

            elapsed += dt;
            if (elapsed >= time)
            {
                if (loopType == LoopType.none)
                {
                    Finish();
                    return;
                }
                elapsed = time > 0f ? elapsed % time : 0f;
                if (loopType == LoopType.pingPong)
                {
                    reverse = !reverse;
                }
            }
            float percent = time > 0f ? elapsed / time : 1f;
            Apply(ValueAt(Ease(reverse ? 1f - percent : percent)));
        }

        // Transform tweens take their start from the object when they start running, after the delay.
        private void Begin()
        {
            if (kind == Kind.Value)
            {
                return;
            }
            Vector3 current = Current;
            bool relative = kind == Kind.MoveBy || kind == Kind.RotateBy || kind == Kind.Shake;
            // Axes that are not given keep the current value (or move by nothing).
            Vector3 amount = relative ? Vector3.zero : current;
            if (kind == Kind.Scale && args["scale"] is Vector3 scale)
            {
                amount = scale;
            }
            amount.x = Float(args, "x", amount.x);
            amount.y = Float(args, "y", amount.y);
            amount.z = Float(args, "z", amount.z);

            from = current;
            switch (kind)
            {
                case Kind.MoveBy:
                    // The amount is along the object's own axes.
                    to = current + (isLocal ? amount : transform.TransformDirection(amount));
                    break;
                case Kind.RotateBy:
                    // Whole turns: 0.25 is 90 degrees.
                    to = current + amount * 360f;
                    break;
                case Kind.Rotate:
                    // Target angles in degrees, reached the short way round.
                    to = current + new Vector3(Mathf.DeltaAngle(current.x, amount.x),
                        Mathf.DeltaAngle(current.y, amount.y), Mathf.DeltaAngle(current.z, amount.z));
                    break;
                default:
                    to = amount;
                    break;
            }
        }

        private void Finish()
        {
            // The last update gets exactly the end value; a shake ends where it started.
            Apply(kind == Kind.Shake ? from : to);
            if (stopped)
            {
                return;
            }
            Kill();
            // The message carries no argument; iTween would pass "oncompleteparams".
            Send("oncomplete", null);
        }

        private void Kill()
        {
            stopped = true;
            Destroy(this);
        }

        private object ValueAt(float t)
        {
            if (kind == Kind.Shake)
            {
                // Random angles up to the amplitude, shrinking as the tween goes on.
                Vector3 size = (Vector3)to * (1f - t);
                return (Vector3)from + new Vector3(Random.Range(-size.x, size.x),
                    Random.Range(-size.y, size.y), Random.Range(-size.z, size.z));
            }
            if (from is float f)
            {
                return f + ((float)to - f) * t;
            }
            if (from is Vector2 v2)
            {
                return v2 + ((Vector2)to - v2) * t;
            }
            if (from is Vector3 v3)
            {
                return v3 + ((Vector3)to - v3) * t;
            }
            Color c = (Color)from;
            return c + ((Color)to - c) * t;
        }

        private void Apply(object value)
        {
            if (kind != Kind.Value)
            {
                Current = (Vector3)value;
            }
            // Every tween passes its current value here; iTween passes it only from ValueTo and
            // otherwise sends "onupdateparams".
            Send("onupdate", value);
        }

        private void Send(string key, object value)
        {
            if (args[key] is string method)
            {
                GameObject target = args[key + "target"] as GameObject ?? gameObject;
                target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
            }
        }

        private Vector3 Current
        {
            get
            {
                switch (kind)
                {
                    case Kind.Scale: return transform.localScale;
                    case Kind.Move:
                    case Kind.MoveBy: return isLocal ? transform.localPosition : transform.position;
                    default: return isLocal ? transform.localEulerAngles : transform.eulerAngles;
                }
            }
            set
            {
                switch (kind)
                {
                    case Kind.Scale: transform.localScale = value; break;
                    case Kind.Move:
                    case Kind.MoveBy:
                        if (isLocal) transform.localPosition = value;
                        else transform.position = value;
                        break;
                    default:
                        if (isLocal) transform.localEulerAngles = value;
                        else transform.eulerAngles = value;
                        break;
                }
            }
        }

        // Robert Penner's easing curves; t runs 0..1.
        private float Ease(float t)
        {
            switch (easeType)
            {
                case EaseType.easeInSine: return Sine(t);
                case EaseType.easeOutSine: return Out(Sine, t);
                case EaseType.easeInOutSine: return InOut(Sine, t);
                case EaseType.easeInOutQuad: return InOut(x => x * x, t);
                case EaseType.easeInCirc: return Circ(t);
                case EaseType.easeOutCirc: return Out(Circ, t);
                case EaseType.easeOutExpo: return Out(Expo, t);
                case EaseType.easeInOutExpo: return InOut(Expo, t);
                case EaseType.easeInBack: return Back(t, 1.70158f);
                case EaseType.easeOutBack: return Out(x => Back(x, 1.70158f), t);
                case EaseType.easeInOutBack: return InOut(x => Back(x, 1.70158f * 1.525f), t);
                case EaseType.easeOutElastic: return Out(Elastic, t);
                default: return t;
            }
        }

        private static float Out(System.Func<float, float> easeIn, float t)
        {
            return 1f - easeIn(1f - t);
        }

        private static float InOut(System.Func<float, float> easeIn, float t)
        {
            return t < 0.5f ? easeIn(2f * t) / 2f : 1f - easeIn(2f - 2f * t) / 2f;
        }

        private static float Sine(float t)
        {
            return 1f - Mathf.Cos(t * Mathf.PI / 2f);
        }

        private static float Circ(float t)
        {
            return 1f - Mathf.Sqrt(1f - t * t);
        }

        private static float Expo(float t)
        {
            return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
        }

        private static float Back(float t, float overshoot)
        {
            return t * t * ((overshoot + 1f) * t - overshoot);
        }

        private static float Elastic(float t)
        {
            if (t <= 0f || t >= 1f)
            {
                return t;
            }
            return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * 2f * Mathf.PI / 3f);
        }
    }
}

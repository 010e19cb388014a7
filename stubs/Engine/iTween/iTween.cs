// Stand-in for iTween: every tween reaches its end value at once (position, scale, rotation, look
// direction; ValueTo calls its onupdate with the end value) and then calls its oncomplete. Times, delays,
// speeds, ease types and loops are read by nobody, so no tween is ever running.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInOutQuad,
        easeOutQuad,
        easeInOutCubic,
        easeInOutSine,
        easeInExpo,
        easeInBounce,
        linear
    }

    public delegate float EasingFunction(float start, float end, float value);

    /// <summary>
    /// Builds a Hashtable from key, value pairs.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static EasingFunction GetEasingFunction(EaseType easeType)
    {
        switch (easeType)
        {
            case EaseType.easeInOutQuad:
                return EaseInOutQuad;
            case EaseType.easeOutQuad:
                return EaseOutQuad;
            case EaseType.easeInOutCubic:
                return EaseInOutCubic;
            case EaseType.easeInOutSine:
                return EaseInOutSine;
            case EaseType.easeInExpo:
                return EaseInExpo;
            case EaseType.easeInBounce:
                return EaseInBounce;
            default:
                return Linear;
        }
    }

    /// <summary>
    /// Number of tweens running on the object: tweens end when they start, so none.
    /// </summary>
    public static int Count(GameObject target)
    {
        return 0;
    }

    /// <summary>
    /// Stops the object's tweens: tweens end when they start, so none is running.
    /// </summary>
    public static void Stop(GameObject target)
    {
    }

    public static void StopByName(GameObject target, string name)
    {
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    /// <summary>
    /// Puts the object at "position" (a Vector3 or a Transform's position) or at the given "x", "y", "z";
    /// in local space when "islocal" is true.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        bool isLocal = IsLocal(args);
        Transform transform = target.transform;
        Vector3 current = isLocal ? transform.localPosition : transform.position;
        Vector3 end = TargetVector(args, "position", current, isLocal);
        if (isLocal)
        {
            transform.localPosition = end;
        }
        else
        {
            transform.position = end;
        }
        Complete(target, args);
    }

    /// <summary>
    /// Moves the object by "amount" (or "x", "y", "z") in its own space.
    /// </summary>
    public static void MoveBy(GameObject target, Hashtable args)
    {
        target.transform.Translate(Amount(args));
        Complete(target, args);
    }

    /// <summary>
    /// Would move the object from the given place back to where it is: it ends where it is.
    /// </summary>
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Complete(target, args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    /// <summary>
    /// Sets the local scale to "scale" (a Vector3 or a Transform's local scale) or to the given "x", "y", "z".
    /// </summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Transform transform = target.transform;
        object scale = Arg(args, "scale");
        if (scale is Transform)
        {
            transform.localScale = ((Transform)scale).localScale;
        }
        else
        {
            transform.localScale = TargetVector(args, "scale", transform.localScale, true);
        }
        Complete(target, args);
    }

    public static void ScaleFrom(GameObject target, Vector3 scale, float time)
    {
        ScaleFrom(target, Hash("scale", scale, "time", time));
    }

    /// <summary>
    /// Would scale the object from the given scale back to its own: it ends at its own scale.
    /// </summary>
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Complete(target, args);
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        RotateTo(target, Hash("rotation", rotation, "time", time));
    }

    /// <summary>
    /// Sets the rotation to the Euler angles "rotation" (a Vector3 or a Transform's angles) or to the given
    /// "x", "y", "z"; in local space when "islocal" is true.
    /// </summary>
    public static void RotateTo(GameObject target, Hashtable args)
    {
        bool isLocal = IsLocal(args);
        Transform transform = target.transform;
        Vector3 current = isLocal ? transform.localRotation.eulerAngles : transform.eulerAngles;
        object rotation = Arg(args, "rotation");
        Vector3 end;
        if (rotation is Transform)
        {
            end = isLocal ? ((Transform)rotation).localRotation.eulerAngles : ((Transform)rotation).eulerAngles;
        }
        else
        {
            end = TargetVector(args, "rotation", current, true);
        }
        if (isLocal)
        {
            transform.localRotation = Quaternion.Euler(end);
        }
        else
        {
            transform.eulerAngles = end;
        }
        Complete(target, args);
    }

    /// <summary>
    /// Turns the object by "amount" (or "x", "y", "z") full turns about its own axes.
    /// </summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        target.transform.Rotate(Amount(args) * 360f);
        Complete(target, args);
    }

    public static void LookTo(GameObject target, Vector3 looktarget, float time)
    {
        LookTo(target, Hash("looktarget", looktarget, "time", time));
    }

    /// <summary>
    /// Turns the object to look at "looktarget" (a Vector3 or a Transform).
    /// </summary>
    public static void LookTo(GameObject target, Hashtable args)
    {
        object lookTarget = Arg(args, "looktarget");
        if (lookTarget is Transform)
        {
            target.transform.LookAt((Transform)lookTarget);
        }
        else if (lookTarget is Vector3)
        {
            target.transform.LookAt((Vector3)lookTarget);
        }
        Complete(target, args);
    }

    /// <summary>
    /// Calls "onupdate" with the end value "to" (a number is passed as a float), then "oncomplete".
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        object to = Arg(args, "to");
        if (to is int || to is double || to is long || to is short || to is byte || to is decimal)
        {
            to = Convert.ToSingle(to);
        }
        Call(target, Arg(args, "onupdate"), Arg(args, "onupdatetarget"), to, true);
        Complete(target, args);
    }

    private static void Complete(GameObject target, Hashtable args)
    {
        object parameters = Arg(args, "oncompleteparams");
        Call(target, Arg(args, "oncomplete"), Arg(args, "oncompletetarget"), parameters, parameters != null);
    }

    /// <summary>
    /// A callback is a method name, sent to the given target object (or the tweened object), or a delegate.
    /// </summary>
    private static void Call(GameObject target, object callback, object callbackTarget, object value, bool withValue)
    {
        if (callback == null)
        {
            return;
        }
        string method = callback as string;
        if (method != null)
        {
            GameObject receiver = callbackTarget as GameObject;
            if (receiver == null)
            {
                receiver = target;
            }
            if (withValue)
            {
                receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
            }
            return;
        }
        Action action = callback as Action;
        if (action != null)
        {
            action();
            return;
        }
        Delegate other = callback as Delegate;
        if (other != null)
        {
            if (other.Method.GetParameters().Length == 0)
            {
                other.DynamicInvoke();
            }
            else
            {
                other.DynamicInvoke(value);
            }
        }
    }

    /// <summary>
    /// The end vector: the Vector3 under key, else the current vector with "x", "y", "z" replaced where given.
    /// </summary>
    private static Vector3 TargetVector(Hashtable args, string key, Vector3 current, bool isLocal)
    {
        object value = Arg(args, key);
        if (value is Vector3)
        {
            return (Vector3)value;
        }
        if (value is Transform)
        {
            return isLocal ? ((Transform)value).localPosition : ((Transform)value).position;
        }
        return new Vector3(Float(args, "x", current.x), Float(args, "y", current.y), Float(args, "z", current.z));
    }

    private static Vector3 Amount(Hashtable args)
    {
        object amount = Arg(args, "amount");
        if (amount is Vector3)
        {
            return (Vector3)amount;
        }
        return new Vector3(Float(args, "x", 0f), Float(args, "y", 0f), Float(args, "z", 0f));
    }

    private static bool IsLocal(Hashtable args)
    {
        object value = Arg(args, "islocal");
        return value is bool && (bool)value;
    }

    private static float Float(Hashtable args, string key, float fallback)
    {
        object value = Arg(args, key);
        return value == null ? fallback : Convert.ToSingle(value);
    }

    /// <summary>
    /// The value under key; keys are matched without regard to case ("isLocal" and "islocal" are one key).
    /// </summary>
    private static object Arg(Hashtable args, string key)
    {
        foreach (DictionaryEntry entry in args)
        {
            string name = entry.Key as string;
            if (name != null && string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
            {
                return entry.Value;
            }
        }
        return null;
    }

    private static float Linear(float start, float end, float value)
    {
        return start + (end - start) * value;
    }

    private static float EaseOutQuad(float start, float end, float value)
    {
        return start - (end - start) * value * (value - 2f);
    }

    private static float EaseInOutQuad(float start, float end, float value)
    {
        float change = end - start;
        value *= 2f;
        if (value < 1f)
        {
            return start + change / 2f * value * value;
        }
        value -= 1f;
        return start - change / 2f * (value * (value - 2f) - 1f);
    }

    private static float EaseInOutCubic(float start, float end, float value)
    {
        float change = end - start;
        value *= 2f;
        if (value < 1f)
        {
            return start + change / 2f * value * value * value;
        }
        value -= 2f;
        return start + change / 2f * (value * value * value + 2f);
    }

    private static float EaseInOutSine(float start, float end, float value)
    {
        return start - (end - start) / 2f * ((float)Math.Cos(Math.PI * value) - 1f);
    }

    private static float EaseInExpo(float start, float end, float value)
    {
        return start + (end - start) * (float)Math.Pow(2.0, 10.0 * (value - 1f));
    }

    private static float EaseInBounce(float start, float end, float value)
    {
        float change = end - start;
        return start + change - EaseOutBounce(0f, change, 1f - value);
    }

    private static float EaseOutBounce(float start, float end, float value)
    {
        float change = end - start;
        if (value < 1f / 2.75f)
        {
            return start + change * (7.5625f * value * value);
        }
        if (value < 2f / 2.75f)
        {
            value -= 1.5f / 2.75f;
            return start + change * (7.5625f * value * value + 0.75f);
        }
        if (value < 2.5f / 2.75f)
        {
            value -= 2.25f / 2.75f;
            return start + change * (7.5625f * value * value + 0.9375f);
        }
        value -= 2.625f / 2.75f;
        return start + change * (7.5625f * value * value + 0.984375f);
    }
}

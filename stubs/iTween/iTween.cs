// Stand-in for iTween: a tween sets its end value at once and sends its oncomplete on the next frame.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutExpo }

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
        Vector3 p = args.ContainsKey("position") ? ToVector(args["position"]) : local ? t.localPosition : t.position;
        if (args.ContainsKey("x")) p.x = ToFloat(args["x"]);
        if (args.ContainsKey("y")) p.y = ToFloat(args["y"]);
        if (args.ContainsKey("z")) p.z = ToFloat(args["z"]);
        if (local) t.localPosition = p; else t.position = p;
        Complete(target, args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Vector3 s = args.ContainsKey("scale") ? ToVector(args["scale"]) : target.transform.localScale;
        if (args.ContainsKey("x")) s.x = ToFloat(args["x"]);
        if (args.ContainsKey("y")) s.y = ToFloat(args["y"]);
        if (args.ContainsKey("z")) s.z = ToFloat(args["z"]);
        target.transform.localScale = s;
        Complete(target, args);
    }

    public static void RotateBy(GameObject target, Vector3 amount, float time)
    {
        target.transform.localEulerAngles += amount * 360f;
        Complete(target, Hash("time", time));
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        target.transform.eulerAngles = rotation;
        Complete(target, Hash("time", time));
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        if (args.ContainsKey("onupdate"))
        {
            var receiver = args["onupdatetarget"] as GameObject ?? target;
            // Sends onupdate once with the end value, where iTween sends it each frame with values
            // running from the start to the end.
            receiver.SendMessage((string)args["onupdate"], args["to"]);
        }
        Complete(target, args);
    }

    private static void Complete(GameObject target, Hashtable args)
    {
        if (!args.ContainsKey("oncomplete")) return;
        var receiver = args["oncompletetarget"] as GameObject ?? target;
        string method = (string)args["oncomplete"];
        object param = args["oncompleteparams"];
        Engine.Later(() => { if (receiver != null) receiver.SendMessage(method, param); });
    }

    private static Vector3 ToVector(object o) { return o is Transform t ? t.position : o is Vector2 v2 ? (Vector3)v2 : (Vector3)o; }
    private static float ToFloat(object o) { return System.Convert.ToSingle(o); }
}

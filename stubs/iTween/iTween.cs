// Stand-in for iTween 2.0 (Bob Berkebile): position, rotation, scale and value tweens run in game time by an iTween
// component on the tweened object from the call until the tween ends. Keys are matched case-insensitively and keys a
// tween has no use for are ignored. Paths follow iTween's Catmull-Rom spline; "orienttopath" turns at once (looktime 0).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each launch lowercases the argument keys, reuses or adds an iTween component, and Begin fills it
/// with start and end values; Update then eases between them every frame until Dispose removes it
/// and oncomplete is sent. The static list holds every live tween so that Stop, Pause and Resume
/// can find an object's own.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutSine, easeOutExpo, linear }

    static List<iTween> tweens = new List<iTween>();
    public float time;
    string type, method;
    Hashtable args;
    EaseType ease;
    bool isLocal;
    float runningTime;
    Vector3 from, to, last;
    Vector3[] path;

    public static Hashtable Hash(params object[] Args)
    {
        Hashtable H = new Hashtable(Args.Length / 2);
        for (int i = 0; i + 1 < Args.Length; i += 2) H[Args[i]] = Args[i + 1];
        return H;
    }

    // Warms iTween up, as the real one does, with an empty move.
    public static void Init(GameObject Target) { Launch(Target, Hash("amount", Vector3.zero, "time", 0f), "move", "add"); }

    public static void MoveTo(GameObject Target, Vector3 Position, float Seconds) { MoveTo(Target, Hash("position", Position, "time", Seconds)); }
    public static void MoveTo(GameObject Target, Hashtable Args) { Launch(Target, Args, "move", Args.ContainsKey("path") ? "path" : "to"); }
    public static void MoveAdd(GameObject Target, Vector3 Amount, float Seconds) { MoveAdd(Target, Hash("amount", Amount, "time", Seconds)); }
    public static void MoveAdd(GameObject Target, Hashtable Args) { Launch(Target, Args, "move", "add"); }
    public static void RotateTo(GameObject Target, Vector3 Rotation, float Seconds) { RotateTo(Target, Hash("rotation", Rotation, "time", Seconds)); }
    public static void RotateTo(GameObject Target, Hashtable Args) { Launch(Target, Args, "rotate", "to"); }
    public static void RotateAdd(GameObject Target, Vector3 Amount, float Seconds) { RotateAdd(Target, Hash("amount", Amount, "time", Seconds)); }
    public static void RotateAdd(GameObject Target, Hashtable Args) { Launch(Target, Args, "rotate", "add"); }
    public static void ScaleTo(GameObject Target, Vector3 Scale, float Seconds) { ScaleTo(Target, Hash("scale", Scale, "time", Seconds)); }
    public static void ScaleTo(GameObject Target, Hashtable Args) { Launch(Target, Args, "scale", "to"); }
    public static void ValueTo(GameObject Target, Hashtable Args) { Launch(Target, Args, "value", "to"); }

    // One frame of a damped turn toward Rotation (world euler angles), for use every Update.
    public static void RotateUpdate(GameObject Target, Vector3 Rotation, float Seconds)
    {
        float Smooth = Math.Max(0.0001f, Seconds * 0.05f), X = 2f / Smooth * Time.deltaTime;
        float Keep = (1f + X) / (1f + X + 0.48f * X * X + 0.235f * X * X * X);
        Vector3 From = Target.transform.eulerAngles, Goal = From + Delta(From, Rotation);
        Target.transform.eulerAngles = Goal - (Goal - From) * Keep;
    }

    // The running tweens of an object (finished and stopped ones leave the list at once).
    static List<iTween> On(GameObject Target)
    {
        tweens.RemoveAll(T => !T);
        return tweens.FindAll(T => T.gameObject == Target);
    }

    public static void Stop(GameObject Target)
    {
        foreach (iTween T in On(Target)) T.Dispose();
    }
    public static void Pause(GameObject Target) { foreach (iTween T in On(Target)) T.enabled = false; }
    public static void Resume(GameObject Target) { foreach (iTween T in On(Target)) T.enabled = true; }

    void Dispose()
    {
        tweens.Remove(this);
        enabled = false;
        Destroy(this);
    }

    // A new move, rotate or scale tween takes over the component of the one of its kind running on the object.
    static void Launch(GameObject Target, Hashtable Args, string Type, string Method)
    {
        Hashtable Clean = new Hashtable();
        foreach (DictionaryEntry E in Args) Clean[E.Key.ToString().ToLower()] = E.Value;
        iTween T = Type == "value" ? null : On(Target).Find(Old => Old.type == Type);
        if (T == null)
        {
            T = Target.AddComponent<iTween>();
            tweens.Add(T);
        }
        T.enabled = true;
        T.runningTime = 0f;
        T.from = T.to = T.last = Vector3.zero;
        T.path = null;
        T.type = Type;
        T.method = Method;
        T.args = Clean;
        T.Begin();
    }

    float Number(string Key, float Default) { return args.ContainsKey(Key) ? Convert.ToSingle(args[Key]) : Default; }

    Vector3 Axes(Vector3 V)
    {
        return new Vector3(Number("x", V.x), Number("y", V.y), Number("z", V.z));
    }

    Vector3 Given(string Key, Vector3 Default) { return args.ContainsKey(Key) ? (Vector3)args[Key] : Default; }

    static Vector3 Delta(Vector3 From, Vector3 To)
    {
        return new Vector3(Angle(To.x - From.x), Angle(To.y - From.y), Angle(To.z - From.z));
    }

    static float Angle(float D)
    {
        D -= MathF.Floor(D / 360f) * 360f;
        return D > 180f ? D - 360f : D;
    }

    void Begin()
    {
        Transform T = transform;
        // A missing easetype gives easeOutExpo, as in iTween, but the value must be one of the
        // three EaseType values here; iTween also takes the ease name as a string, which this cast
        // throws on.
        ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
        isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        time = Number("time", 1f);
        switch (type + method)
        {
            case "moveto":
                from = isLocal ? T.localPosition : T.position;
                to = Axes(Given("position", from));
                break;
            case "movepath":
                Vector3 Start = isLocal ? T.localPosition : T.position;
                Vector3[] Points = (Vector3[])args["path"];
                bool Plot = Start != Points[0] && (!args.ContainsKey("movetopath") || (bool)args["movetopath"]);
                int Offset = Plot ? 2 : 1;
                path = new Vector3[Points.Length + Offset + 1];
                if (Plot) path[1] = Start;
                Array.Copy(Points, 0, path, Offset, Points.Length);
                int L = path.Length;
                path[0] = path[1] + (path[1] - path[2]);
                path[L - 1] = path[L - 2] + (path[L - 2] - path[L - 3]);
                break;
            case "moveadd":
            case "rotateadd":
                to = Axes(Given("amount", Vector3.zero));
                break;
            case "rotateto":
                from = isLocal ? T.localEulerAngles : T.eulerAngles;
                to = from + Delta(from, Axes(Given("rotation", from)));
                break;
            case "scaleto":
                from = T.localScale;
                to = Axes(Given("scale", from));
                break;
            // from and to are read as single numbers, so only float values tween here, whereas
            // iTween's ValueTo also tweens Vector2, Vector3, Color and Rect values.
            case "valueto":
                from.x = Number("from", 0f);
                to.x = Number("to", 0f);
                break;
        }
        if (args.ContainsKey("speed")) time = (path != null ? PathLength() : Vector3.Distance(from, to)) / Number("speed", 1f);
    }

    float Ease(float Start, float End, float Value)
    {
        if (Value >= 1f) return End;
        if (ease == EaseType.linear) return Start + (End - Start) * Value;
        if (ease == EaseType.easeOutSine) return Start + (End - Start) * MathF.Sin(Value * MathF.PI / 2f);
        return Start + (End - Start) * (1f - MathF.Pow(2f, -10f * Value));
    }

    Vector3 Ease(Vector3 Start, Vector3 End, float Value)
    {
        return new Vector3(Ease(Start.x, End.x, Value), Ease(Start.y, End.y, Value), Ease(Start.z, End.z, Value));
    }

    Vector3 Interp(float T)
    {
        int Sections = path.Length - 3, Current = Math.Min((int)MathF.Floor(T * Sections), Sections - 1);
        float U = T * Sections - Current;
        Vector3 A = path[Current], B = path[Current + 1], C = path[Current + 2], D = path[Current + 3];
        return 0.5f * ((-A + 3f * B - 3f * C + D) * (U * U * U) + (2f * A - 5f * B + 4f * C - D) * (U * U) + (-A + C) * U + 2f * B);
    }

    float PathLength()
    {
        float Length = 0f;
        Vector3 Previous = Interp(0f);
        int Steps = (path.Length - 2) * 20;
        for (int i = 1; i <= Steps; i++)
        {
            Vector3 Point = Interp((float)i / Steps);
            Length += Vector3.Distance(Previous, Point);
            Previous = Point;
        }
        return Length;
    }

    void Update()
    {
        // delay, looptype and onstart are not read, so a tween starts at once, plays once and
        // sends only onupdate and oncomplete; iTween honours all three.
        runningTime += Time.deltaTime;
        float Percentage = time > 0f ? Math.Clamp(runningTime / time, 0f, 1f) : 1f;
        Transform T = transform;
        Vector3 Now = Ease(from, to, Percentage);
        switch (type + method)
        {
            case "moveto":
                if (isLocal) T.localPosition = Now; else T.position = Now;
                break;
            case "movepath":
                Now = Interp(Math.Clamp(Ease(0f, 1f, Percentage), 0f, 1f));
                if (isLocal) T.localPosition = Now; else T.position = Now;
                if (args.ContainsKey("orienttopath") && (bool)args["orienttopath"])
                    LookAt(T, Interp(Math.Clamp(Ease(0f, 1f, Math.Min(1f, Percentage + Number("lookahead", 0.05f))), 0f, 1f)) - Now);
                break;
            // The space key is not read, so both add tweens always step through Space.Self,
            // whereas iTween's MoveAdd and RotateAdd take space to work in world axes.
            case "moveadd":
                T.Translate(Now - last);
                break;
            case "rotateadd":
                T.Rotate(Now - last);
                break;
            case "rotateto":
                if (isLocal) T.localEulerAngles = Now; else T.eulerAngles = Now;
                break;
            case "scaleto":
                T.localScale = Now;
                break;
        }
        last = Now;
        if (Percentage < 1f || type == "value") Call("onupdate", type == "value" ? (object)Now.x : null);
        if (Percentage < 1f) return;
        Dispose();
        Call("oncomplete", null);
    }

    // Turns the object's forward axis along Direction, keeping it upright.
    static void LookAt(Transform T, Vector3 Direction)
    {
        float Length = Vector3.Distance(Direction, Vector3.zero);
        if (Length == 0f) return;
        float Yaw = MathF.Atan2(Direction.x, Direction.z), Pitch = -MathF.Asin(Direction.y / Length);
        T.rotation = Quaternion.Euler(Pitch * 180f / MathF.PI, Yaw * 180f / MathF.PI, 0f);
    }

    void Call(string Callback, object Value)
    {
        if (!args.ContainsKey(Callback)) return;
        GameObject Target = args.ContainsKey(Callback + "target") ? (GameObject)args[Callback + "target"] : gameObject;
        if (args.ContainsKey(Callback + "params")) Value = args[Callback + "params"];
        Target.SendMessage((string)args[Callback], Value, SendMessageOptions.DontRequireReceiver);
    }
}

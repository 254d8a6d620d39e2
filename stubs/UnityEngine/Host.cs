// Stand-in for the Unity engine (UnityEngine): Time, Application, Debug, and UnityHost, the frame loop of the player.
//
// UnityHost is what the Unity player does around the scripts. A host or test:
//   UnityHost.RegisterScene("Name", () => { new GameObject("X").AddComponent<Script>(); ... });  // scene builders
//   UnityHost.SetDefaultScene(Name => ...);         // builder for any level with no registered builder
//   UnityHost.RegisterPrefab("Path", () => go);     // Resources.Load("Path") asset, built lazily, no messages
//   UnityHost.LoadScene("Name");                    // = Application.LoadLevel, done at once
//   UnityHost.Step(1f / 30f);                       // one frame
//   UnityHost.QuitRequested (Application.Quit), PlayerPrefsPath, ResourcesRoot, Reset() between tests.
// Step: time, InputFrame, OnEngineFrame, Start, FixedUpdate + PhysicsFrame, MouseEvents, Start, Update, coroutines,
// Invoke timers, LateUpdate, then destroys, pending level load and async loads. Scene builders and Instantiate defer
// Awake/OnEnable until the whole scene / clone exists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static double Now;
        public static float time { get { return (float)Now; } }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        internal static string PendingLevel;
        internal static List<AsyncOperation> Loads = new List<AsyncOperation>();
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(string Name) { PendingLevel = Name; }
        public static AsyncOperation LoadLevelAsync(string Name)
        {
            AsyncOperation Op = new AsyncOperation();
            Op.Level = Name;
            Op.allowSceneActivation = true;
            Loads.Add(Op);
            return Op;
        }
        public static void Quit() { UnityHost.QuitRequested = true; }
    }

    /// <summary>
    /// Unity's LogType also has Assert (1) and Exception (4), which do not exist here.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3 }

    public static class Debug
    {
        public static void Log(object Message) { System.Console.WriteLine(Message); }
        public static void LogWarning(object Message) { System.Console.WriteLine("Warning: " + Message); }
        public static void LogError(object Message) { System.Console.WriteLine("Error: " + Message); }
        public static void LogException(Exception X)
        {
            string Where = X.StackTrace == null ? "" : " | " + X.StackTrace.Split('\n')[0].Trim();
            System.Console.WriteLine("Exception: " + X.GetType().Name + ": " + X.Message + Where);
        }
        /// <summary>
        /// Does nothing here, while in Unity it pauses the Editor.
        /// </summary>
        public static void Break() { }
    }

    public static partial class UnityHost
    {
        public static bool QuitRequested;
        public static string PlayerPrefsPath;
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        static Action<string> DefaultScene;
        static readonly Dictionary<string, Func<GameObject>> PrefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        internal static List<MonoBehaviour> Scripts = new List<MonoBehaviour>();
        internal static int BuildingAsset;
        static int Deferring;
        static readonly List<MonoBehaviour> Deferred = new List<MonoBehaviour>();
        static readonly List<Object> ToDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> Timed = new List<KeyValuePair<Object, double>>();

        static partial void InputFrame();
        static partial void MouseEvents();
        static partial void PhysicsFrame();
        static partial void ResetInput();
        static partial void ResetPhysics();
        static partial void ResetMedia();

        public static void RegisterScene(string Name, Action Build) { Scenes[Name] = Build; }
        public static void SetDefaultScene(Action<string> Build) { DefaultScene = Build; }
        public static void RegisterPrefab(string Path, Func<GameObject> Build) { PrefabBuilders[Path] = Build; }

        internal static GameObject LoadPrefab(string Path)
        {
            GameObject G;
            if (Prefabs.TryGetValue(Path, out G) && G != null) return G;
            Func<GameObject> Build;
            if (!PrefabBuilders.TryGetValue(Path, out Build)) return null;
            BuildingAsset++;
            try { G = Build(); }
            finally { BuildingAsset--; }
            Prefabs[Path] = G;
            return G;
        }

        // ---- script life cycle ----
        static void Call(MonoBehaviour Script, string Method) { Component.Dispatch(Script, Method, null, false); }

        internal static void ComponentAdded(Component C)
        {
            MonoBehaviour Script = C as MonoBehaviour;
            if (Script == null || C.gameObject.IsAsset) return;
            Scripts.Add(Script);
            if (C.gameObject.activeInHierarchy) Awaken(Script);
        }
        static void Awaken(MonoBehaviour Script)
        {
            if (Deferring > 0) { if (!Deferred.Contains(Script)) Deferred.Add(Script); return; }
            if (Script.Awoken || Script.Destroyed) return;
            Script.Awoken = true;
            Call(Script, "Awake");
            if (Script.IsEnabled && !Script.Destroyed && Script.gameObject.activeInHierarchy) Call(Script, "OnEnable");
        }
        static void Flush()
        {
            if (--Deferring > 0) return;
            MonoBehaviour[] Batch = Deferred.ToArray();
            Deferred.Clear();
            foreach (MonoBehaviour Script in Batch)
                if (!Script.Destroyed && Script.gameObject.activeInHierarchy) Awaken(Script);
        }

        // Called after G's activeInHierarchy changed; walks G and its children whose state followed.
        internal static void ActivationChanged(GameObject G, bool Active)
        {
            if (G.IsAsset) return;
            foreach (Component C in G.Components.ToArray())
            {
                MonoBehaviour Script = C as MonoBehaviour;
                if (Script == null || Script.Destroyed) continue;
                if (Active)
                {
                    if (!Script.Awoken) Awaken(Script);
                    else if (Script.IsEnabled) Call(Script, "OnEnable");
                }
                else
                {
                    if (Script.Awoken && Script.IsEnabled) Call(Script, "OnDisable");
                    Script.StopAllCoroutines();
                }
            }
            foreach (Transform Child in G.transform.Children.ToArray())
                if (Child.gameObject.ActiveSelf) ActivationChanged(Child.gameObject, Active);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object Obj, float Delay)
        {
            if (Delay > 0f) Timed.Add(new KeyValuePair<Object, double>(Obj, Time.Now + Delay));
            else if (!ToDestroy.Contains(Obj)) ToDestroy.Add(Obj);
        }
        internal static void DestroyNow(Object Obj)
        {
            if (Obj.Destroyed) return;
            GameObject G = Obj as GameObject;
            if (G != null)
            {
                bool Active = G.activeInHierarchy;
                foreach (Component C in G.Components.ToArray()) if (!(C is Transform)) DestroyComponent(C, Active);
                foreach (Transform Child in G.transform.Children.ToArray()) DestroyNow(Child.gameObject);
                G.transform.Unlink();
                G.transform.Destroyed = true;
                G.Destroyed = true;
                GameObject.SceneObjects.Remove(G);
                GameObject.Assets.Remove(G);
                return;
            }
            Component Comp = (Component)Obj;
            if (Comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            DestroyComponent(Comp, Comp.gameObject.activeInHierarchy);
        }
        static void DestroyComponent(Component C, bool Active)
        {
            MonoBehaviour Script = C as MonoBehaviour;
            if (Script != null && Script.Awoken)
            {
                if (Active && Script.IsEnabled) Call(Script, "OnDisable");
                Call(Script, "OnDestroy");
            }
            C.Destroyed = true;
            C.gameObject.Components.Remove(C);
            if (Script == null) return;
            Scripts.Remove(Script);
            Script.StopAllCoroutines();
            Script.CancelInvoke();
        }

        // ---- Instantiate ----
        internal static GameObject CloneTree(GameObject Source, Dictionary<object, object> Map, bool Place, Vector3 Position, Quaternion Rotation)
        {
            Deferring++;
            try
            {
                GameObject Root = CloneObject(Source, null, Map);
                Root.name = Source.name + "(Clone)";
                if (Place)
                {
                    Root.transform.position = Position;
                    Root.transform.rotation = Rotation;
                }
                foreach (KeyValuePair<object, object> Pair in Map)
                    if (Pair.Key is Component && !(Pair.Key is Transform)) CopyFields(Pair.Key, Pair.Value, Map);
                foreach (KeyValuePair<object, object> Pair in Map)
                    if (Pair.Value is MonoBehaviour) ComponentAdded((Component)Pair.Value);
                return Root;
            }
            finally { Flush(); }
        }
        static GameObject CloneObject(GameObject Source, Transform Parent, Dictionary<object, object> Map)
        {
            GameObject G = new GameObject(Source.name);
            Map[Source] = G;
            Map[Source.transform] = G.transform;
            G.tag = Source.tag;
            G.ActiveSelf = Source.ActiveSelf;
            if (Parent != null) G.transform.SetParent(Parent, false);
            G.transform.localPosition = Source.transform.localPosition;
            G.transform.localRotation = Source.transform.localRotation;
            G.transform.localScale = Source.transform.localScale;
            foreach (Component C in Source.Components)
                if (!(C is Transform) && !C.Destroyed) Map[C] = G.NewComponent(C.GetType());
            foreach (Transform Child in Source.transform.Children) CloneObject(Child.gameObject, G.transform, Map);
            return G;
        }
        static void CopyFields(object From, object To, Dictionary<object, object> Map)
        {
            if (From is Behaviour) ((Behaviour)To).IsEnabled = ((Behaviour)From).IsEnabled;
            Assembly Core = typeof(Component).Assembly;
            // Every instance field is copied, private ones and the game's own [NonSerialized]
            // fields included, since only this assembly's [NonSerialized] fields are skipped.
            // Unity's Instantiate copies serialized fields only. Fields other than one-dimensional
            // arrays and List<T> keep the same reference in both objects, so a Dictionary or a
            // plain class instance, for example, is shared between original and clone.
            for (Type T = From.GetType(); T != typeof(MonoBehaviour) && T != typeof(Behaviour) && T != typeof(Component); T = T.BaseType)
                foreach (FieldInfo F in T.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!(T.Assembly == Core && F.IsDefined(typeof(NonSerializedAttribute), false))) F.SetValue(To, Remap(F.GetValue(From), Map));
        }
        static object Remap(object Value, Dictionary<object, object> Map)
        {
            object Mapped;
            if (Value is Object) return Map.TryGetValue(Value, out Mapped) ? Mapped : Value;
            Array A = Value as Array;
            if (A != null && A.Rank == 1)
            {
                Array Copy = Array.CreateInstance(A.GetType().GetElementType(), A.Length);
                for (int I = 0; I < A.Length; I++) Copy.SetValue(Remap(A.GetValue(I), Map), I);
                return Copy;
            }
            if (Value != null && Value.GetType().IsGenericType && Value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList Copy = (IList)Activator.CreateInstance(Value.GetType());
                foreach (object Item in (IList)Value) Copy.Add(Remap(Item, Map));
                return Copy;
            }
            return Value;
        }

        // ---- scenes ----
        public static void LoadScene(string Name)
        {
            Application.PendingLevel = null;
            foreach (GameObject G in GameObject.SceneObjects.ToArray())
                if (!G.Destroyed && G.transform.parent == null && !G.KeepOnLoad) DestroyNow(G);
            Application.loadedLevelName = Name;
            Deferring++;
            try
            {
                Action Build;
                if (Scenes.TryGetValue(Name, out Build)) Build();
                else if (DefaultScene != null) DefaultScene(Name);
                else Debug.LogError("Level '" + Name + "' couldn't be loaded: no scene builder registered");
            }
            catch (Exception X) { Debug.LogException(X); }
            finally { Flush(); }
        }

        // ---- frame loop ----
        static void ForScripts(string Method)
        {
            foreach (MonoBehaviour S in Scripts.ToArray())
                if (!S.Destroyed && S.Started && S.IsEnabled && S.gameObject.activeInHierarchy) Call(S, Method);
        }

        public static void Step(float DeltaTime)
        {
            // Not capped here, so a long step passes its whole length, where Unity limits
            // deltaTime by Time.maximumDeltaTime.
            Time.deltaTime = DeltaTime * Time.timeScale;
            Time.Now += Time.deltaTime;
            Time.frameCount++;
            InputFrame();
            foreach (GameObject G in GameObject.SceneObjects.ToArray())
            {
                if (G.Destroyed || !G.activeInHierarchy) continue;
                foreach (Component C in G.Components.ToArray())
                    if (!C.Destroyed && (!(C is Behaviour) || ((Behaviour)C).IsEnabled))
                        try { C.OnEngineFrame(); } catch (Exception X) { Debug.LogException(X); }
            }
            StartScripts();
            // FixedUpdate runs exactly once per step whatever the step length, where Unity runs it
            // as many times as fixedDeltaTime fits in the elapsed time, possibly zero or several.
            // Time.deltaTime inside it also stays the frame's value, while Unity gives
            // fixedDeltaTime there.
            ForScripts("FixedUpdate");
            PhysicsFrame();
            MouseEvents();
            StartScripts();
            ForScripts("Update");
            Coroutine.Frame();
            Invocation.Frame();
            ForScripts("LateUpdate");
            EndOfFrame();
        }

        // As Unity, a new script starts before its first FixedUpdate, physics message or Update.
        static void StartScripts()
        {
            foreach (MonoBehaviour S in Scripts.ToArray())
                if (!S.Destroyed && S.Awoken && !S.Started && S.IsEnabled && S.gameObject.activeInHierarchy)
                {
                    S.Started = true;
                    Call(S, "Start");
                }
        }

        static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, double> T in Timed.ToArray())
                if (T.Value <= Time.Now + 1e-5) { Timed.Remove(T); ScheduleDestroy(T.Key, 0f); }
            while (ToDestroy.Count > 0)
            {
                Object O = ToDestroy[0];
                ToDestroy.RemoveAt(0);
                DestroyNow(O);
            }
            if (Application.PendingLevel != null) LoadScene(Application.PendingLevel);
            foreach (AsyncOperation Op in Application.Loads.ToArray())
            {
                // Progress rises by a fixed 0.3 per step and is capped at 0.9. Once it reaches 0.9
                // with allowSceneActivation set, the level loads within that step and progress
                // becomes 1, so a load starting at 0 takes three steps. Unity's progress follows
                // the actual loading work.
                Op.progress = Mathf.Min(0.9f, Op.progress + 0.3f);
                if (Op.progress < 0.9f || !Op.allowSceneActivation) continue;
                Application.Loads.Remove(Op);
                LoadScene(Op.Level);
                Op.progress = 1f;
                Op.isDone = true;
            }
        }

        public static void Reset()
        {
            Deferring = 0;
            Deferred.Clear();
            foreach (GameObject G in GameObject.SceneObjects.ToArray()) if (G.transform.parent == null) DestroyNow(G);
            foreach (GameObject G in GameObject.Assets.ToArray()) if (G.transform.parent == null) DestroyNow(G);
            GameObject.SceneObjects.Clear();
            GameObject.Assets.Clear();
            Scripts.Clear();
            Coroutine.Running.Clear();
            Invocation.Pending.Clear();
            ToDestroy.Clear();
            Timed.Clear();
            Scenes.Clear();
            DefaultScene = null;
            PrefabBuilders.Clear();
            Prefabs.Clear();
            BuildingAsset = 0;
            Time.Now = 0;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Application.loadedLevelName = "";
            Application.PendingLevel = null;
            Application.Loads.Clear();
            QuitRequested = false;
            ResetInput();
            ResetPhysics();
            ResetMedia();
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): Component and Behaviour, with Unity's SendMessage family.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Component : Object
    {
        internal static GameObject Constructing;
        GameObject m_GameObject;

        public Component() { m_GameObject = Constructing; }

        public GameObject gameObject { get { return m_GameObject; } }
        internal void Attach(GameObject Owner) { m_GameObject = Owner; }
        public Transform transform { get { return m_GameObject.transform; } }
        internal override string GetName() { return m_GameObject.name; }
        internal override void SetName(string Value) { m_GameObject.name = Value; }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string Tag) { return m_GameObject.CompareTag(Tag); }
        public bool active { get { return m_GameObject.active; } set { m_GameObject.active = value; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }

        internal virtual void OnEngineFrame() { }

        public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool IncludeInactive) where T : Component { return m_GameObject.GetComponentsInChildren<T>(IncludeInactive); }
        public T GetComponentInParent<T>() where T : Component { return m_GameObject.GetComponentInParent<T>(); }

        public void SendMessage(string Method) { m_GameObject.SendMessage(Method); }
        public void SendMessage(string Method, object Value) { m_GameObject.SendMessage(Method, Value); }
        public void SendMessage(string Method, SendMessageOptions Options) { m_GameObject.SendMessage(Method, Options); }
        public void SendMessage(string Method, object Value, SendMessageOptions Options) { m_GameObject.SendMessage(Method, Value, Options); }
        public void SendMessageUpwards(string Method, object Value = null, SendMessageOptions Options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessageUpwards(Method, Value, Options); }
        public void BroadcastMessage(string Method, SendMessageOptions Options) { m_GameObject.BroadcastMessage(Method, null, Options); }

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>>[] Methods = { new Dictionary<Type, Dictionary<string, MethodInfo>>(), new Dictionary<Type, Dictionary<string, MethodInfo>>() };

        // Finds a script method by name (private too): with an argument prefer one parameter, else none.
        internal static MethodInfo FindMethod(Type Kind, string Name, bool HasArg)
        {
            Dictionary<string, MethodInfo> Known;
            if (!Methods[HasArg ? 1 : 0].TryGetValue(Kind, out Known)) Methods[HasArg ? 1 : 0][Kind] = Known = new Dictionary<string, MethodInfo>();
            MethodInfo Found;
            if (Known.TryGetValue(Name, out Found)) return Found;
            MethodInfo One = null, None = null;
            for (Type T = Kind; T != null && T != typeof(MonoBehaviour); T = T.BaseType)
                foreach (MethodInfo M in T.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (M.Name != Name || M.IsGenericMethodDefinition) continue;
                    int N = M.GetParameters().Length;
                    if (N == 1 && One == null) One = M;
                    if (N == 0 && None == null) None = M;
                }
            Found = HasArg && One != null ? One : None;
            Known[Name] = Found;
            return Found;
        }

        // Calls a message on one script; returns false when it has no such method.
        internal static bool Dispatch(Component Target, string Method, object Arg, bool HasArg)
        {
            MonoBehaviour Script = Target as MonoBehaviour;
            if (Script == null) return false;
            MethodInfo M = FindMethod(Target.GetType(), Method, HasArg);
            if (M == null) return false;
            object Result;
            try
            {
                Result = M.Invoke(Target, M.GetParameters().Length == 1 ? new object[] { Arg } : null);
            }
            catch (TargetInvocationException X) { Debug.LogException(X.InnerException); return true; }
            catch (ArgumentException X) { Debug.LogException(X); return true; }
            if (Result is System.Collections.IEnumerator) Script.StartCoroutine((System.Collections.IEnumerator)Result);
            return true;
        }
    }

    public class Behaviour : Component
    {
        internal bool IsEnabled = true;
        public bool enabled
        {
            get { return IsEnabled; }
            set
            {
                if (IsEnabled == value) return;
                IsEnabled = value;
                MonoBehaviour Script = this as MonoBehaviour;
                if (Script != null && Script.Awoken && !Destroyed && gameObject.activeInHierarchy)
                    Dispatch(this, value ? "OnEnable" : "OnDisable", null, false);
            }
        }
    }
}

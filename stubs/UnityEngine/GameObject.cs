// Stand-in for the Unity engine (UnityEngine): GameObject, its components, activation, tags, Find and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Only Quad exists here, while Unity's enum also has Sphere, Capsule, Cylinder, Cube and
    /// Plane.
    /// </summary>
    public enum PrimitiveType { Quad }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> SceneObjects = new List<GameObject>();
        internal static List<GameObject> Assets = new List<GameObject>();
        internal List<Component> Components = new List<Component>();
        internal bool IsAsset, KeepOnLoad, ActiveSelf = true;
        Transform m_Transform;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string Name)
        {
            ObjectName = Name;
            IsAsset = UnityHost.BuildingAsset > 0;
            if (IsAsset) Assets.Add(this); else SceneObjects.Add(this);
            m_Transform = (Transform)AddComponent(typeof(Transform));
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here and by CompareTag, where Unity reports an error for
        /// a tag that is not defined in the project.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool CompareTag(string Tag) { return m_Tag == Tag; }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        public bool activeSelf { get { return ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (IsAsset) return false;
                for (Transform T = m_Transform; T != null; T = T.parent) if (!T.gameObject.ActiveSelf) return false;
                return true;
            }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public void SetActive(bool Value)
        {
            if (ActiveSelf == Value || Destroyed) return;
            bool Was = activeInHierarchy;
            ActiveSelf = Value;
            if (Was != activeInHierarchy) UnityHost.ActivationChanged(this, !Was);
        }
        public void SetActiveRecursively(bool State)
        {
            foreach (Transform Child in new List<Transform>(m_Transform.Children)) Child.gameObject.SetActiveRecursively(State);
            SetActive(State);
        }

        static readonly Dictionary<string, Type> TypesByName = new Dictionary<string, Type>();
        internal static Type FindType(string Name)
        {
            Type Found;
            if (TypesByName.TryGetValue(Name, out Found)) return Found;
            foreach (Assembly A in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] All;
                try { All = A.GetTypes(); } catch (ReflectionTypeLoadException X) { All = X.Types; }
                foreach (Type T in All)
                    if (T != null && (T.Name == Name || T.FullName == Name) && typeof(Component).IsAssignableFrom(T)) Found = T;
                if (Found != null) break;
            }
            TypesByName[Name] = Found;
            return Found;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string ClassName)
        {
            Type Kind = FindType(ClassName);
            if (Kind != null) return AddComponent(Kind);
            Debug.LogError("AddComponent: script '" + ClassName + "' not found");
            return null;
        }
        public Component AddComponent(Type Kind)
        {
            // Only the first type of each RequireComponent is added here, while Unity also adds
            // m_Type1 and m_Type2.
            foreach (RequireComponent R in Kind.GetCustomAttributes(typeof(RequireComponent), true))
                if (R.m_Type0 != null && GetComponent(R.m_Type0) == null) AddComponent(R.m_Type0);
            Component C = NewComponent(Kind);
            UnityHost.ComponentAdded(C);
            return C;
        }
        internal Component NewComponent(Type Kind)
        {
            GameObject Saved = Component.Constructing;
            Component.Constructing = this;
            Component C;
            try { C = (Component)Activator.CreateInstance(Kind, true); }
            finally { Component.Constructing = Saved; }
            C.Attach(this);
            Components.Add(C);
            return C;
        }

        public Component GetComponent(Type Kind)
        {
            foreach (Component C in Components) if (Kind.IsInstanceOfType(C) && !C.Destroyed) return C;
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() where T : Component
        {
            List<Component> Found = new List<Component>();
            foreach (Component C in Components) if (C is T && !C.Destroyed) Found.Add(C);
            return Cast<T>(Found.ToArray());
        }
        static T[] Cast<T>(Component[] All)
        {
            T[] Result = new T[All.Length];
            Array.Copy(All, Result, All.Length);
            return Result;
        }
        void Collect(Type Kind, bool IncludeInactive, List<Component> Found)
        {
            if (!IncludeInactive && !activeInHierarchy) return;
            foreach (Component C in Components) if (Kind.IsInstanceOfType(C) && !C.Destroyed) Found.Add(C);
            foreach (Transform Child in m_Transform.Children) Child.gameObject.Collect(Kind, IncludeInactive, Found);
        }
        public Component[] GetComponentsInChildren(Type Kind, bool IncludeInactive = false)
        {
            List<Component> Found = new List<Component>();
            Collect(Kind, IncludeInactive, Found);
            return Found.ToArray();
        }
        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool IncludeInactive) where T : Component { return Cast<T>(GetComponentsInChildren(typeof(T), IncludeInactive)); }
        public T GetComponentInChildren<T>() where T : Component
        {
            T[] All = GetComponentsInChildren<T>(false);
            return All.Length > 0 ? All[0] : null;
        }
        /// <summary>
        /// Inactive objects are searched too here, where Unity's GetComponentInParent without
        /// arguments matches only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform T0 = m_Transform; T0 != null; T0 = T0.parent)
            {
                T C = T0.gameObject.GetComponent<T>();
                if (C != null) return C;
            }
            return null;
        }

        public static GameObject Find(string Name)
        {
            if (Name.Contains("/"))
            {
                string Path = Name.TrimStart('/');
                int Cut = Path.IndexOf('/');
                string RootName = Cut < 0 ? Path : Path.Substring(0, Cut);
                foreach (GameObject G in SceneObjects)
                    if (!G.Destroyed && G.m_Transform.parent == null && G.ObjectName == RootName)
                    {
                        Transform T = Cut < 0 ? G.m_Transform : G.m_Transform.Find(Path.Substring(Cut + 1));
                        if (T != null && T.gameObject.activeInHierarchy) return T.gameObject;
                    }
                return null;
            }
            foreach (GameObject G in SceneObjects)
                if (!G.Destroyed && G.ObjectName == Name && G.activeInHierarchy) return G;
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType Kind)
        {
            // A quad here gets a MeshRenderer and a BoxCollider, while Unity's quad gets a
            // MeshFilter, a MeshRenderer and a MeshCollider.
            GameObject G = new GameObject(Kind.ToString());
            G.AddComponent<MeshRenderer>();
            G.AddComponent<BoxCollider>();
            return G;
        }

        public void SendMessage(string Method) { Send(Method, null, false, SendMessageOptions.RequireReceiver, 0); }
        public void SendMessage(string Method, object Value) { Send(Method, Value, true, SendMessageOptions.RequireReceiver, 0); }
        public void SendMessage(string Method, SendMessageOptions Options) { Send(Method, null, false, Options, 0); }
        public void SendMessage(string Method, object Value, SendMessageOptions Options) { Send(Method, Value, true, Options, 0); }
        public void SendMessageUpwards(string Method, object Value = null, SendMessageOptions Options = SendMessageOptions.RequireReceiver) { Send(Method, Value, true, Options, -1); }
        public void BroadcastMessage(string Method, object Value, SendMessageOptions Options = SendMessageOptions.RequireReceiver) { Send(Method, Value, true, Options, 1); }

        // Direction: 0 this object, -1 this and its parents, 1 this and its children.
        void Send(string Method, object Value, bool HasArg, SendMessageOptions Options, int Direction)
        {
            List<GameObject> Targets = new List<GameObject>();
            if (Direction < 0) for (Transform T = m_Transform; T != null; T = T.parent) Targets.Add(T.gameObject);
            else if (Direction > 0) AddTree(Targets);
            else Targets.Add(this);
            bool Received = false;
            foreach (GameObject G in Targets)
            {
                if (G.Destroyed || !G.activeInHierarchy) continue;
                foreach (Component C in G.Components.ToArray())
                    if (!C.Destroyed && Component.Dispatch(C, Method, Value, HasArg)) Received = true;
            }
            if (!Received && Options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + Method + " has no receiver! (" + ObjectName + ")");
        }
        void AddTree(List<GameObject> Targets)
        {
            Targets.Add(this);
            foreach (Transform Child in m_Transform.Children) Child.gameObject.AddTree(Targets);
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): Object base with Unity null semantics, Destroy, Instantiate, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool Destroyed;
        internal string ObjectName = "";

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return ObjectName; }
        internal virtual void SetName(string Value) { ObjectName = Value; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object Other)
        {
            Object O = Other as Object;
            if (Other != null && (object)O == null) return false;
            return this == O;
        }
        public override int GetHashCode() { return base.GetHashCode(); }

        static bool IsNull(Object O) { return (object)O == null || O.Destroyed; }
        public static bool operator ==(Object A, Object B)
        {
            bool AN = IsNull(A), BN = IsNull(B);
            if (AN || BN) return AN && BN;
            return ReferenceEquals(A, B);
        }
        public static bool operator !=(Object A, Object B) { return !(A == B); }
        public static implicit operator bool(Object O) { return !IsNull(O); }

        public static void Destroy(Object Obj) { Destroy(Obj, 0f); }
        public static void Destroy(Object Obj, float Delay)
        {
            if (IsNull(Obj)) return;
            UnityHost.ScheduleDestroy(Obj, Delay);
        }
        public static void DestroyObject(Object Obj) { Destroy(Obj, 0f); }

        public static void DontDestroyOnLoad(Object Target)
        {
            GameObject G = Target as GameObject;
            if (Target is Component) G = ((Component)Target).gameObject;
            if (G != null) G.transform.root.gameObject.KeepOnLoad = true;
        }

        public static Object Instantiate(Object Original) { return Clone(Original, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object Original, Vector3 Position, Quaternion Rotation) { return Clone(Original, true, Position, Rotation); }
        static Object Clone(Object Original, bool Place, Vector3 Position, Quaternion Rotation)
        {
            if (IsNull(Original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject or a Component can be cloned in this stub; any other Object, such
            // as a Material, fails the Component cast with an InvalidCastException, whereas
            // Unity's Instantiate copies it.
            GameObject Source = Original as GameObject ?? ((Component)Original).gameObject;
            Dictionary<object, object> Map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject Clone = UnityHost.CloneTree(Source, Map, Place, Position, Rotation);
            return Original is GameObject ? (Object)Clone : (Object)Map[Original];
        }

        public static Object FindObjectOfType(Type Kind)
        {
            Object[] All = FindObjectsOfType(Kind);
            return All.Length > 0 ? All[0] : null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type Kind)
        {
            List<Object> Found = new List<Object>();
            foreach (GameObject G in GameObject.SceneObjects)
            {
                if (G.Destroyed || !G.activeInHierarchy) continue;
                if (Kind.IsInstanceOfType(G)) Found.Add(G);
                foreach (Component C in G.Components)
                    if (Kind.IsInstanceOfType(C) && !C.Destroyed) Found.Add(C);
            }
            return Found.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] All = FindObjectsOfType(typeof(T));
            T[] Result = new T[All.Length];
            for (int I = 0; I < All.Length; I++) Result[I] = (T)All[I];
            return Result;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type Required) { m_Type0 = Required; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// Min and Max are dropped in this stub; Unity's RangeAttribute keeps them in its public
        /// min and max fields.
        /// </summary>
        public RangeAttribute(float Min, float Max) { }
    }
}

// Stand-in for the Unity engine (UnityEngine): Transform hierarchy with local/world pose composed through parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stores each pose locally and composes world position, rotation and scale up the parent chain
    /// on every read; SetParent moves the transform between parents' Children lists and, to keep
    /// the world pose, re-solves the local one from values read before the move.
    /// </summary>
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> Children = new List<Transform>();
        Transform m_Parent;
        Vector3 m_LocalPosition = Vector3.zero, m_LocalScale = Vector3.one;
        Quaternion m_LocalRotation = Quaternion.identity;

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Scale is composed axis by axis, ignoring rotation, whereas Unity's lossyScale follows
        /// the world matrix; a child turned 90° about z under a parent scaled (2,1,1) gets (2,1,1)
        /// here but (1,2,1) in Unity.
        /// </summary>
        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        static Vector3 Divide(Vector3 A, Vector3 B)
        {
            return new Vector3(B.x == 0f ? 0f : A.x / B.x, B.y == 0f ? 0f : A.y / B.y, B.z == 0f ? 0f : A.z / B.z);
        }
        public Vector3 TransformPoint(Vector3 Point)
        {
            Vector3 P = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, Point);
            return m_Parent == null ? P : m_Parent.TransformPoint(P);
        }
        public Vector3 InverseTransformPoint(Vector3 Point)
        {
            Vector3 P = m_Parent == null ? Point : m_Parent.InverseTransformPoint(Point);
            return Divide(Quaternion.Inverse(m_LocalRotation) * (P - m_LocalPosition), m_LocalScale);
        }
        public Vector3 TransformDirection(Vector3 Direction) { return rotation * Direction; }

        public void Translate(Vector3 Translation) { Translate(Translation, Space.Self); }
        public void Translate(Vector3 Translation, Space RelativeTo)
        {
            position += RelativeTo == Space.World ? Translation : TransformDirection(Translation);
        }
        public void Translate(float X, float Y, float Z) { Translate(new Vector3(X, Y, Z), Space.Self); }
        public void Translate(float X, float Y, float Z, Space RelativeTo) { Translate(new Vector3(X, Y, Z), RelativeTo); }
        public void Rotate(Vector3 Euler) { Rotate(Euler, Space.Self); }
        public void Rotate(Vector3 Euler, Space RelativeTo)
        {
            if (RelativeTo == Space.Self) m_LocalRotation = m_LocalRotation * Quaternion.Euler(Euler);
            else rotation = Quaternion.Euler(Euler) * rotation;
        }
        public void Rotate(float X, float Y, float Z) { Rotate(new Vector3(X, Y, Z)); }
        public void Rotate(Vector3 Axis, float Angle) { m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(Angle, Axis); }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public void SetParent(Transform Parent, bool WorldPositionStays)
        {
            if (Parent == m_Parent) return;
            for (Transform T = Parent; T != null; T = T.m_Parent) if (T == this) return;
            Vector3 P = position, S = lossyScale;
            Quaternion R = rotation;
            bool Was = gameObject.activeInHierarchy;
            if (m_Parent != null) m_Parent.Children.Remove(this);
            m_Parent = Parent;
            if (Parent != null) Parent.Children.Add(this);
            if (WorldPositionStays)
            {
                position = P;
                rotation = R;
                m_LocalScale = Parent == null ? S : Divide(S, Parent.lossyScale);
            }
            if (Was != gameObject.activeInHierarchy) UnityHost.ActivationChanged(gameObject, !Was);
        }
        internal void Unlink()
        {
            if (m_Parent != null) m_Parent.Children.Remove(this);
            m_Parent = null;
        }
        public Transform root { get { Transform T = this; while (T.m_Parent != null) T = T.m_Parent; return T; } }
        public int childCount { get { return Children.Count; } }
        public Transform GetChild(int Index) { return Children[Index]; }
        public Transform Find(string Name)
        {
            Transform T = this;
            foreach (string Part in Name.Split('/'))
            {
                Transform Next = null;
                foreach (Transform C in T.Children) if (C.name == Part) { Next = C; break; }
                if (Next == null) return null;
                T = Next;
            }
            return T;
        }
        public Transform FindChild(string Name) { return Find(Name); }
        public IEnumerator GetEnumerator() { return Children.ToArray().GetEnumerator(); }
    }
}

// Stand-in for the Unity engine (UnityEngine): colliders as axis-aligned boxes, raycasts, simple rigidbody motion and
// the OnTrigger*/OnCollision* messages from box overlaps (with Unity's rigidbody rules).
using System.Collections.Generic;

namespace UnityEngine
{
    internal interface IShape
    {
        Bounds bounds { get; }
        bool isTrigger { get; }
        bool enabled { get; }
    }

    public class Collider : Component, IShape
    {
        bool m_Enabled = true;
        public bool isTrigger { get; set; }
        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; if (!value) Physics.Forget(this); }
        }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal virtual Bounds Local { get { return new Bounds(Vector3.zero, Vector3.one); } }
        public Bounds bounds { get { return Physics.ToWorld(transform, Local); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // Unity fits a new box to the renderer already on the object.
        public BoxCollider()
        {
            Renderer R = gameObject == null ? null : gameObject.GetComponent<Renderer>();
            if (R == null || R.LocalBounds.size == Vector3.zero) return;
            center = R.LocalBounds.center;
            size = R.LocalBounds.size;
        }
        internal override Bounds Local { get { return new Bounds(center, size); } }
    }

    // 2D colliders lie flat in XY at the object's Z; they only meet other 2D colliders.
    public class Collider2D : Behaviour, IShape
    {
        public bool isTrigger { get; set; }
        internal virtual Bounds Local { get { return new Bounds(Vector3.zero, Vector3.one); } }
        public Bounds bounds
        {
            get
            {
                Bounds B = Physics.ToWorld(transform, Local);
                return new Bounds(new Vector3(B.center.x, B.center.y, transform.position.z), new Vector3(B.size.x, B.size.y, 0f));
            }
        }
    }

    public struct RaycastHit
    {
        internal Component Shape;
        public float distance;

        public Collider collider { get { return Shape as Collider; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public Transform transform
        {
            get
            {
                if (Shape == null) return null;
                return rigidbody != null ? rigidbody.transform : Shape.transform;
            }
        }
    }

    public class Collision
    {
        Collider m_Collider;
        internal Collision(Collider Other) { m_Collider = Other; }
        public Collider collider { get { return m_Collider; } }
    }

    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32
    }

    // Holds its rigidbody where it is until the joint is destroyed.
    [RequireComponent(typeof(Rigidbody))]
    public class FixedJoint : Component
    {
    }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity, Force;
        /// <summary>
        /// Only Sleep() sets this in this stub, so a body never falls asleep by itself as slow
        /// Unity bodies do. A sleeping body wakes only through velocity, AddForce or WakeUp, not
        /// when something hits it as in Unity.
        /// </summary>
        internal bool Sleeping;
        public bool useGravity = true, isKinematic;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;
        public RigidbodyConstraints constraints;

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; Sleeping = false; } }
        public void AddForce(Vector3 Force) { this.Force += Force; Sleeping = false; }
        public void Sleep() { Sleeping = true; m_Velocity = angularVelocity = Vector3.zero; }
        public void WakeUp() { Sleeping = false; }

        Vector3 Free(Vector3 V, int Bit)
        {
            int C = (int)constraints;
            return new Vector3((C & Bit) != 0 ? 0 : V.x, (C & Bit * 2) != 0 ? 0 : V.y, (C & Bit * 4) != 0 ? 0 : V.z);
        }

        // One step of mass-1 motion; a force acts over one fixed step, as Unity's ForceMode.Force.
        internal void Move(float Dt)
        {
            if (useGravity) m_Velocity += new Vector3(0f, -9.81f, 0f) * Dt;
            m_Velocity = Free(m_Velocity + Force * Time.fixedDeltaTime, 2);
            Force = Vector3.zero;
            transform.position += m_Velocity * Dt;
            angularVelocity = Free(angularVelocity, 16) * (1f - 0.05f * Dt);
            float Speed = angularVelocity.magnitude;
            if (Speed > maxAngularVelocity) { angularVelocity *= maxAngularVelocity / Speed; Speed = maxAngularVelocity; }
            if (Speed > 0f) transform.rotation = Quaternion.AngleAxis(Speed * Dt * Mathf.Rad2Deg, angularVelocity / Speed) * transform.rotation;
        }

        // Moves out of a solid box along the shallower of X/Y and stops motion into it.
        internal void PushOut(Bounds A, Bounds B)
        {
            float Px = Mathf.Min(A.max.x - B.min.x, B.max.x - A.min.x), Py = Mathf.Min(A.max.y - B.min.y, B.max.y - A.min.y);
            if (Px <= 0f || Py <= 0f || A.min.z > B.max.z || B.min.z > A.max.z) return;
            Vector3 Shift = Px < Py ? new Vector3(A.center.x < B.center.x ? -Px : Px, 0f, 0f) : new Vector3(0f, A.center.y < B.center.y ? -Py : Py, 0f);
            transform.position += Shift;
            if (Shift.x * m_Velocity.x < 0f) m_Velocity.x = 0f;
            if (Shift.y * m_Velocity.y < 0f) m_Velocity.y = 0f;
        }
    }

    public static class Physics
    {
        const float Eps = 1e-4f;

        public static bool Raycast(Vector3 Origin, Vector3 Direction, float Distance)
        {
            RaycastHit Hit;
            return Raycast(new Ray(Origin, Direction), out Hit, Distance);
        }
        public static bool Raycast(Vector3 Origin, Vector3 Direction, out RaycastHit Hit, float Distance)
        {
            return Raycast(new Ray(Origin, Direction), out Hit, Distance);
        }
        public static bool Raycast(Ray Ray, out RaycastHit Hit, float Distance)
        {
            List<RaycastHit> All = Cast(Ray, Distance, false);
            Hit = All.Count > 0 ? All[0] : new RaycastHit();
            return All.Count > 0;
        }
        /// <summary>
        /// Hits come back nearest first here, while Unity's RaycastAll promises no order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray Ray, float Distance) { return Cast(Ray, Distance, false).ToArray(); }

        /// <summary>
        /// Every shape becomes the world-axis box around its eight transformed corners. A rotated
        /// or non-box collider is therefore tested as that larger box in raycasts and contacts,
        /// unlike Unity, which uses the collider's real shape.
        /// </summary>
        internal static Bounds ToWorld(Transform T, Bounds Local)
        {
            Bounds World = new Bounds(T.TransformPoint(Local.min), Vector3.zero);
            for (int I = 1; I < 8; I++)
                World.Encapsulate(T.TransformPoint(new Vector3((I & 1) == 0 ? Local.min.x : Local.max.x, (I & 2) == 0 ? Local.min.y : Local.max.y, (I & 4) == 0 ? Local.min.z : Local.max.z)));
            return World;
        }

        static bool Live(Component C) { return !C.Destroyed && C.gameObject.activeInHierarchy && ((IShape)C).enabled; }

        // Enabled colliders of active objects (or rigidbodies), in scene order.
        static List<Component> Scene(bool Shapes)
        {
            List<Component> Found = new List<Component>();
            foreach (GameObject G in GameObject.SceneObjects)
            {
                if (G.Destroyed || !G.activeInHierarchy) continue;
                foreach (Component C in G.Components)
                    if (!C.Destroyed && (Shapes ? C is IShape && ((IShape)C).enabled : C is Rigidbody)) Found.Add(C);
            }
            return Found;
        }

        static float Axis(Vector3 V, int A) { return A == 0 ? V.x : A == 1 ? V.y : V.z; }

        // Distance at which the ray enters the box; a ray starting inside misses it, as in Unity.
        static bool Enter(Bounds B, Ray R, out float T)
        {
            float Near = float.NegativeInfinity, Far = float.PositiveInfinity;
            T = 0f;
            for (int A = 0; A < 3; A++)
            {
                float O = Axis(R.origin, A), D = Axis(R.direction, A), Min = Axis(B.min, A), Max = Axis(B.max, A);
                if (Mathf.Abs(D) < 1e-8f)
                {
                    if (O < Min || O > Max) return false;
                    continue;
                }
                float T1 = (Min - O) / D, T2 = (Max - O) / D;
                Near = Mathf.Max(Near, Mathf.Min(T1, T2));
                Far = Mathf.Min(Far, Mathf.Max(T1, T2));
            }
            T = Near;
            return Near >= 0f && Near <= Far;
        }

        // Hits nearest first (ties in scene order); 2D colliders only for the mouse events.
        internal static List<RaycastHit> Cast(Ray R, float Distance, bool With2D)
        {
            List<RaycastHit> Hits = new List<RaycastHit>();
            foreach (Component C in Scene(true))
            {
                float T;
                if ((!With2D && C is Collider2D) || !Enter(((IShape)C).bounds, R, out T) || T > Distance) continue;
                RaycastHit H = new RaycastHit();
                H.Shape = C;
                H.distance = T;
                int I = Hits.Count;
                while (I > 0 && Hits[I - 1].distance > T) I--;
                Hits.Insert(I, H);
            }
            return Hits;
        }

        sealed class Contact
        {
            public Component A, B;
            public bool Trigger, Seen;
        }
        static readonly List<Contact> Touching = new List<Contact>();

        internal static void Forget(Component C) { Touching.RemoveAll(K => K.A == (object)C || K.B == (object)C); }
        internal static void Clear() { Touching.Clear(); }

        static Rigidbody Body(Component C) { Collider K = C as Collider; return K == null ? null : K.attachedRigidbody; }

        static bool Overlap(Bounds A, Bounds B, bool Flat)
        {
            return A.min.x <= B.max.x + Eps && B.min.x <= A.max.x + Eps && A.min.y <= B.max.y + Eps && B.min.y <= A.max.y + Eps
                && (Flat || (A.min.z <= B.max.z + Eps && B.min.z <= A.max.z + Eps));
        }

        static void Send(Component To, Component Other, string Name, bool Trigger)
        {
            object Arg = Trigger ? (object)Other : new Collision((Collider)Other);
            To.gameObject.SendMessage(Name, Arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody R = Body(To);
            if (R != null && R.gameObject != To.gameObject) R.gameObject.SendMessage(Name, Arg, SendMessageOptions.DontRequireReceiver);
        }

        static void Notify(Contact K, string Phase)
        {
            string Name = (K.Trigger ? "OnTrigger" : "OnCollision") + Phase + (K.A is Collider2D ? "2D" : "");
            Send(K.A, K.B, Name, K.Trigger);
            Send(K.B, K.A, Name, K.Trigger);
        }

        internal static void Frame()
        {
            foreach (Component C in Scene(false))
            {
                Rigidbody R = (Rigidbody)C;
                // Bodies move once per rendered frame by Time.deltaTime, and contacts are checked
                // right after. Unity instead steps physics in FixedUpdate at fixedDeltaTime,
                // possibly several times in a frame or not at all.
                if (!R.isKinematic && !R.Sleeping && R.GetComponent<FixedJoint>() == null) R.Move(Time.deltaTime);
            }
            List<Component> All = Scene(true);
            foreach (Component C in All)
            {
                Collider A = C as Collider;
                Rigidbody R = A == null || A.isTrigger ? null : A.attachedRigidbody;
                if (R == null || R.isKinematic || R.Sleeping) continue;
                foreach (Component D in All)
                    if (D is Collider && !((Collider)D).isTrigger && Body(D) != R) R.PushOut(A.bounds, ((Collider)D).bounds);
            }

            int N = All.Count;
            Bounds[] Box = new Bounds[N];
            Rigidbody[] Bodies = new Rigidbody[N];
            for (int I = 0; I < N; I++) { Box[I] = ((IShape)All[I]).bounds; Bodies[I] = Body(All[I]); }
            foreach (Contact K in Touching) K.Seen = false;
            for (int I = 0; I < N; I++)
                for (int J = I + 1; J < N; J++)
                {
                    Component A = All[I], B = All[J];
                    bool Flat = A is Collider2D;
                    if (Flat != B is Collider2D) continue;
                    bool Trigger = ((IShape)A).isTrigger || ((IShape)B).isTrigger;
                    Rigidbody Ra = Bodies[I], Rb = Bodies[J];
                    // 2D pairs here give only trigger messages and need no rigidbody. Unity needs
                    // a Rigidbody2D on one of the pair for 2D triggers and also sends
                    // OnCollision*2D messages for solid 2D colliders.
                    if (Flat ? !Trigger : Ra == Rb || (Trigger ? Ra == null && Rb == null : (Ra == null || Ra.isKinematic) && (Rb == null || Rb.isKinematic))) continue;
                    if (!Overlap(Box[I], Box[J], Flat)) continue;
                    Contact Found = Touching.Find(K => K.Trigger == Trigger && ((K.A == (object)A && K.B == (object)B) || (K.A == (object)B && K.B == (object)A)));
                    if (Found != null)
                    {
                        Found.Seen = true;
                        Notify(Found, "Stay");
                        continue;
                    }
                    Found = new Contact();
                    Found.A = A;
                    Found.B = B;
                    Found.Trigger = Trigger;
                    Found.Seen = true;
                    Touching.Add(Found);
                    Notify(Found, "Enter");
                }
            // Like Unity 4, a collider that is destroyed, disabled or deactivated leaves without an Exit message.
            foreach (Contact K in Touching.ToArray())
            {
                if (K.Seen) continue;
                Touching.Remove(K);
                if (Live(K.A) && Live(K.B)) Notify(K, "Exit");
            }
        }
    }

    public static partial class UnityHost
    {
        static partial void PhysicsFrame() { Physics.Frame(); }
        static partial void ResetPhysics() { Physics.Clear(); }
    }
}

// Stand-in for the Unity engine (UnityEngine): value types and math (Vector2/3, Quaternion, Color, Rect, Bounds, Ray, Plane, Mathf, Random).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float X, float Y) { x = X; y = Y; }
        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 right { get { return new Vector2(1f, 0f); } }
        public float sqrMagnitude { get { return x * x + y * y; } }
        public float magnitude { get { return MathF.Sqrt(x * x + y * y); } }
        public Vector2 normalized { get { float M = magnitude; return M > 1E-05f ? this / M : zero; } }
        public static float Dot(Vector2 A, Vector2 B) { return A.x * B.x + A.y * B.y; }
        public static float Distance(Vector2 A, Vector2 B) { return (A - B).magnitude; }
        /// <summary>
        /// A zero-length vector normalizes to zero, which makes the dot product 0 and the result 90
        /// degrees. Unity returns 0 when either vector is near zero length.
        /// </summary>
        public static float Angle(Vector2 From, Vector2 To) { return MathF.Acos(Mathf.Clamp(Dot(From.normalized, To.normalized), -1f, 1f)) * Mathf.Rad2Deg; }
        public static Vector2 Lerp(Vector2 A, Vector2 B, float T) { T = Mathf.Clamp01(T); return new Vector2(A.x + (B.x - A.x) * T, A.y + (B.y - A.y) * T); }
        public static Vector2 operator +(Vector2 A, Vector2 B) { return new Vector2(A.x + B.x, A.y + B.y); }
        public static Vector2 operator -(Vector2 A, Vector2 B) { return new Vector2(A.x - B.x, A.y - B.y); }
        public static Vector2 operator -(Vector2 A) { return new Vector2(-A.x, -A.y); }
        public static Vector2 operator *(Vector2 A, float D) { return new Vector2(A.x * D, A.y * D); }
        public static Vector2 operator /(Vector2 A, float D) { return new Vector2(A.x / D, A.y / D); }
        public static bool operator ==(Vector2 A, Vector2 B) { return (A - B).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector2 A, Vector2 B) { return !(A == B); }
        public static implicit operator Vector2(Vector3 V) { return new Vector2(V.x, V.y); }
        public static implicit operator Vector3(Vector2 V) { return new Vector3(V.x, V.y, 0f); }
        public override bool Equals(object Other) { return Other is Vector2 && x.Equals(((Vector2)Other).x) && y.Equals(((Vector2)Other).y); }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float X, float Y, float Z) { x = X; y = Y; z = Z; }
        public Vector3(float X, float Y) { x = X; y = Y; z = 0f; }
        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float M = magnitude; return M > 1E-05f ? this / M : zero; } }
        public static Vector3 Scale(Vector3 A, Vector3 B) { return new Vector3(A.x * B.x, A.y * B.y, A.z * B.z); }
        public static float Dot(Vector3 A, Vector3 B) { return A.x * B.x + A.y * B.y + A.z * B.z; }
        public static Vector3 Cross(Vector3 A, Vector3 B) { return new Vector3(A.y * B.z - A.z * B.y, A.z * B.x - A.x * B.z, A.x * B.y - A.y * B.x); }
        public static float Distance(Vector3 A, Vector3 B) { return (A - B).magnitude; }
        /// <summary>
        /// As in Vector2.Angle, a zero-length argument gives 90 degrees here, while Unity returns
        /// 0.
        /// </summary>
        public static float Angle(Vector3 From, Vector3 To) { return MathF.Acos(Mathf.Clamp(Dot(From.normalized, To.normalized), -1f, 1f)) * Mathf.Rad2Deg; }
        public static Vector3 Lerp(Vector3 A, Vector3 B, float T) { T = Mathf.Clamp01(T); return new Vector3(A.x + (B.x - A.x) * T, A.y + (B.y - A.y) * T, A.z + (B.z - A.z) * T); }
        // Rotates the direction from A toward B by T of the angle between them, lerping the length.
        public static Vector3 Slerp(Vector3 A, Vector3 B, float T)
        {
            T = Mathf.Clamp01(T);
            float Ma = A.magnitude, Mb = B.magnitude;
            if (Ma < 1E-06f || Mb < 1E-06f) return Lerp(A, B, T);
            Vector3 Na = A / Ma, Nb = B / Mb;
            float D = Mathf.Clamp(Dot(Na, Nb), -1f, 1f);
            if (D > 0.99999f) return Lerp(A, B, T);
            Vector3 Axis = D < -0.99999f ? Cross(Mathf.Abs(Na.x) < 0.9f ? right : up, Na) : Cross(Na, Nb);
            return Quaternion.AngleAxis(MathF.Acos(D) * Mathf.Rad2Deg * T, Axis) * Na * Mathf.Lerp(Ma, Mb, T);
        }
        public static Vector3 operator +(Vector3 A, Vector3 B) { return new Vector3(A.x + B.x, A.y + B.y, A.z + B.z); }
        public static Vector3 operator -(Vector3 A, Vector3 B) { return new Vector3(A.x - B.x, A.y - B.y, A.z - B.z); }
        public static Vector3 operator -(Vector3 A) { return new Vector3(-A.x, -A.y, -A.z); }
        public static Vector3 operator *(Vector3 A, float D) { return new Vector3(A.x * D, A.y * D, A.z * D); }
        public static Vector3 operator *(float D, Vector3 A) { return new Vector3(A.x * D, A.y * D, A.z * D); }
        public static Vector3 operator /(Vector3 A, float D) { return new Vector3(A.x / D, A.y / D, A.z / D); }
        public static bool operator ==(Vector3 A, Vector3 B) { return (A - B).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector3 A, Vector3 B) { return !(A == B); }
        public override bool Equals(object Other)
        {
            if (!(Other is Vector3)) return false;
            Vector3 O = (Vector3)Other;
            return x.Equals(O.x) && y.Equals(O.y) && z.Equals(O.z);
        }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    /// <summary>
    /// This Quaternion defines no == or != operator. Unity's Quaternion calls two rotations equal
    /// when their dot product is within a small tolerance of 1.
    /// </summary>
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float X, float Y, float Z, float W) { x = X; y = Y; z = Z; w = W; }
        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Unity order: rotate about Z, then X, then Y (all in degrees).
        public static Quaternion Euler(float X, float Y, float Z) { return AngleAxis(Y, Vector3.up) * AngleAxis(X, Vector3.right) * AngleAxis(Z, Vector3.forward); }
        public static Quaternion Euler(Vector3 Angles) { return Euler(Angles.x, Angles.y, Angles.z); }
        public Vector3 eulerAngles
        {
            get
            {
                float M01 = 2f * (x * y - w * z), M02 = 2f * (x * z + w * y), M00 = 1f - 2f * (y * y + z * z);
                float M10 = 2f * (x * y + w * z), M11 = 1f - 2f * (x * x + z * z), M12 = 2f * (y * z - w * x), M22 = 1f - 2f * (x * x + y * y);
                float Cx = MathF.Sqrt(M02 * M02 + M22 * M22), X = MathF.Atan2(-M12, Cx), Y, Z = 0f;
                if (Cx > 1E-05f) { Y = MathF.Atan2(M02, M22); Z = MathF.Atan2(M10, M11); }
                else Y = M12 < 0f ? MathF.Atan2(M01, M00) : MathF.Atan2(-M01, M00);
                return new Vector3(Positive(X * Mathf.Rad2Deg), Positive(Y * Mathf.Rad2Deg), Positive(Z * Mathf.Rad2Deg));
            }
            set { this = Euler(value); }
        }
        static float Positive(float A)
        {
            if (A < -0.005729578f) return A + 360f;
            return A > 359.99427f ? A - 360f : A;
        }
        public static Quaternion AngleAxis(float Angle, Vector3 Axis)
        {
            Vector3 N = Axis.normalized;
            if (N == Vector3.zero) return identity;
            float H = Angle * Mathf.Deg2Rad * 0.5f, S = MathF.Sin(H);
            return new Quaternion(N.x * S, N.y * S, N.z * S, MathF.Cos(H));
        }
        public static Quaternion FromToRotation(Vector3 From, Vector3 To)
        {
            Vector3 A = From.normalized, B = To.normalized;
            float D = Vector3.Dot(A, B);
            if (D < -0.999999f) return AngleAxis(180f, Vector3.Cross(Mathf.Abs(A.x) < 0.9f ? Vector3.right : Vector3.up, A));
            Vector3 C = Vector3.Cross(A, B);
            return Normalize(new Quaternion(C.x, C.y, C.z, 1f + D));
        }
        public static Quaternion LookRotation(Vector3 Forward) { return LookRotation(Forward, Vector3.up); }
        public static Quaternion LookRotation(Vector3 Forward, Vector3 Up)
        {
            Vector3 F = Forward.normalized;
            // A zero forward vector returns identity silently here, while Unity also logs a
            // message.
            if (F == Vector3.zero) return identity;
            Vector3 R = Vector3.Cross(Up, F).normalized;
            if (R == Vector3.zero) R = Vector3.Cross(Mathf.Abs(F.x) < 0.9f ? Vector3.right : Vector3.up, F).normalized;
            Vector3 U = Vector3.Cross(F, R);
            float T = R.x + U.y + F.z, S;
            if (T > 0f) { S = MathF.Sqrt(T + 1f) * 2f; return new Quaternion((U.z - F.y) / S, (F.x - R.z) / S, (R.y - U.x) / S, S / 4f); }
            if (R.x > U.y && R.x > F.z) { S = MathF.Sqrt(1f + R.x - U.y - F.z) * 2f; return new Quaternion(S / 4f, (U.x + R.y) / S, (F.x + R.z) / S, (U.z - F.y) / S); }
            if (U.y > F.z) { S = MathF.Sqrt(1f + U.y - R.x - F.z) * 2f; return new Quaternion((U.x + R.y) / S, S / 4f, (F.y + U.z) / S, (F.x - R.z) / S); }
            S = MathF.Sqrt(1f + F.z - R.x - U.y) * 2f;
            return new Quaternion((F.x + R.z) / S, (F.y + U.z) / S, S / 4f, (R.y - U.x) / S);
        }
        public static Quaternion Inverse(Quaternion Q) { return new Quaternion(-Q.x, -Q.y, -Q.z, Q.w); }
        public static float Dot(Quaternion A, Quaternion B) { return A.x * B.x + A.y * B.y + A.z * B.z + A.w * B.w; }
        static Quaternion Normalize(Quaternion Q)
        {
            float M = MathF.Sqrt(Dot(Q, Q));
            return M < 1E-06f ? identity : new Quaternion(Q.x / M, Q.y / M, Q.z / M, Q.w / M);
        }
        public static Quaternion operator *(Quaternion A, Quaternion B)
        {
            return new Quaternion(A.w * B.x + A.x * B.w + A.y * B.z - A.z * B.y, A.w * B.y + A.y * B.w + A.z * B.x - A.x * B.z,
                A.w * B.z + A.z * B.w + A.x * B.y - A.y * B.x, A.w * B.w - A.x * B.x - A.y * B.y - A.z * B.z);
        }
        public static Vector3 operator *(Quaternion Q, Vector3 V)
        {
            Vector3 U = new Vector3(Q.x, Q.y, Q.z), T = 2f * Vector3.Cross(U, V);
            return V + Q.w * T + Vector3.Cross(U, T);
        }
        public override bool Equals(object Other)
        {
            if (!(Other is Quaternion)) return false;
            Quaternion O = (Quaternion)Other;
            return x.Equals(O.x) && y.Equals(O.y) && z.Equals(O.z) && w.Equals(O.w);
        }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2 ^ w.GetHashCode() >> 1; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float R, float G, float B, float A) { r = R; g = G; b = B; a = A; }
        public Color(float R, float G, float B) { r = R; g = G; b = B; a = 1f; }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color Lerp(Color A, Color B, float T) { T = Mathf.Clamp01(T); return A + (B - A) * T; }
        public static Color operator +(Color A, Color B) { return new Color(A.r + B.r, A.g + B.g, A.b + B.b, A.a + B.a); }
        public static Color operator -(Color A, Color B) { return new Color(A.r - B.r, A.g - B.g, A.b - B.b, A.a - B.a); }
        public static Color operator *(Color A, float D) { return new Color(A.r * D, A.g * D, A.b * D, A.a * D); }
        public override bool Equals(object Other)
        {
            if (!(Other is Color)) return false;
            Color O = (Color)Other;
            return r.Equals(O.r) && g.Equals(O.g) && b.Equals(O.b) && a.Equals(O.a);
        }
        public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    /// <summary>
    /// This Rect holds only x, y, width and height. Unity's Rect also offers xMin, xMax, center,
    /// Contains, Overlaps and more.
    /// </summary>
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float X, float Y, float Width, float Height) { x = X; y = Y; width = Width; height = Height; }
    }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 Origin, Vector3 Direction) { m_Origin = Origin; m_Direction = Direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 Center, Vector3 Size) { center = Center; extents = Size * 0.5f; }
        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }
        public void SetMinMax(Vector3 Min, Vector3 Max) { extents = (Max - Min) * 0.5f; center = Min + extents; }
        public void Encapsulate(Vector3 P)
        {
            Vector3 Lo = min, Hi = max;
            SetMinMax(new Vector3(Mathf.Min(Lo.x, P.x), Mathf.Min(Lo.y, P.y), Mathf.Min(Lo.z, P.z)), new Vector3(Mathf.Max(Hi.x, P.x), Mathf.Max(Hi.y, P.y), Mathf.Max(Hi.z, P.z)));
        }
        public void Encapsulate(Bounds B) { Encapsulate(B.center - B.extents); Encapsulate(B.center + B.extents); }
    }

    public struct Plane
    {
        Vector3 m_Normal;
        float m_Distance;
        public Plane(Vector3 Normal, Vector3 Point) { m_Normal = Normal.normalized; m_Distance = -Vector3.Dot(m_Normal, Point); }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float GetDistanceToPoint(Vector3 P) { return Vector3.Dot(m_Normal, P) + m_Distance; }
    }

    public static class Mathf
    {
        public const float PI = 3.14159274f;
        public const float Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;
        public static float Abs(float F) { return MathF.Abs(F); }
        public static int Abs(int V) { return Math.Abs(V); }
        public static float Sign(float F) { return F >= 0f ? 1f : -1f; }
        public static float Clamp(float V, float Min, float Max) { return V < Min ? Min : V > Max ? Max : V; }
        public static int Clamp(int V, int Min, int Max) { return V < Min ? Min : V > Max ? Max : V; }
        public static float Clamp01(float V) { return V < 0f ? 0f : V > 1f ? 1f : V; }
        public static float Min(float A, float B) { return A < B ? A : B; }
        public static float Max(float A, float B) { return A > B ? A : B; }
        public static int Max(int A, int B) { return A > B ? A : B; }
        public static float Lerp(float A, float B, float T) { return A + (B - A) * Clamp01(T); }
        public static float Repeat(float T, float Length) { return Clamp(T - MathF.Floor(T / Length) * Length, 0f, Length); }
        public static float PingPong(float T, float Length) { T = Repeat(T, Length * 2f); return Length - Abs(T - Length); }
        public static float Sin(float F) { return MathF.Sin(F); }
        public static float Cos(float F) { return MathF.Cos(F); }
        public static float Atan2(float Y, float X) { return MathF.Atan2(Y, X); }
        public static float Pow(float F, float P) { return MathF.Pow(F, P); }
        public static float Floor(float F) { return MathF.Floor(F); }
        public static float Ceil(float F) { return MathF.Ceiling(F); }
    }

    public static class Random
    {
        /// <summary>
        /// The generator gets an unpredictable seed, and there is no InitState or state to repeat a
        /// sequence as in Unity.
        /// </summary>
        static System.Random s_Rng = new System.Random();
        /// <summary>
        /// NextDouble never returns 1, so value lies in [0, 1), while Unity's Random.value can also
        /// return 1.
        /// </summary>
        public static float value { get { return (float)s_Rng.NextDouble(); } }
        /// <summary>
        /// For Min &lt; Max the result never reaches Max here, unlike Unity's float Range, which
        /// includes both ends.
        /// </summary>
        public static float Range(float Min, float Max) { return Min + (Max - Min) * value; }
        // Maximum excluded; if Max < Min the result lies in (Max, Min], as Unity.
        public static int Range(int Min, int Max)
        {
            if (Min < Max) return (int)(Min + s_Rng.NextInt64((long)Max - Min));
            if (Min > Max) return (int)(Min - s_Rng.NextInt64((long)Min - Max));
            return Min;
        }
    }
}

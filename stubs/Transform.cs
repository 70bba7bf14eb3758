// Stand-in for the Unity engine, not Unity itself: transforms and the vector and rotation types,
// with System.Numerics doing the algebra. Euler angles follow the engine's order: Z, then X, then Y.
using System;
using System.Collections.Generic;
using Num = System.Numerics;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) =>
            Vector3.From((Quaternion.Inverse(rotation) * (p - position)).N / lossyScale.N);

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var (pos, rot, scale) = (position, rotation, lossyScale);
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            localScale = p == null ? scale : Vector3.From(scale.N / p.lossyScale.N);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => Turn(Quaternion.Euler(eulers), relativeTo);
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => Turn(Quaternion.AngleAxis(angle, axis), relativeTo);

        void Turn(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// Width and height come from sizeDelta alone, with no x or y, unlike Unity, where the
        /// rect's size also depends on the anchors.
        /// </summary>
        public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
    }

    public struct Rect
    {
        public float width, height;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public override string ToString() => $"({Vector3.Text(x)}, {Vector3.Text(y)})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new(0, 0, 0);
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 right => new(1, 0, 0);
        public static Vector3 forward => new(0, 0, 1);
        public Vector3 normalized => From(Num.Vector3.Normalize(N));
        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.N + b.N);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.N - b.N);
        public static Vector3 operator *(Vector3 a, float d) => From(a.N * d);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static Vector3 Scale(Vector3 a, Vector3 b) => From(a.N * b.N);
        public static float Dot(Vector3 a, Vector3 b) => Num.Vector3.Dot(a.N, b.N);
        internal Num.Vector3 N => new(x, y, z);
        internal static Vector3 From(Num.Vector3 v) => new(v.X, v.Y, v.Z);
        /// <summary>
        /// Rounds to two places and drops trailing zeros, so 0.5 prints as 0.5, and adding 0f turns
        /// a rounded -0.001 into 0 rather than -0; Unity prints a fixed number of decimals.
        /// </summary>
        internal static string Text(float v) => (MathF.Round(v, 2) + 0f).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        public override string ToString() => $"({Text(x)}, {Text(y)}, {Text(z)})";
    }

    public struct Quaternion
    {
        const float Deg = MathF.PI / 180;
        internal Num.Quaternion q;
        Quaternion(Num.Quaternion q) => this.q = q;
        public static Quaternion identity => new(Num.Quaternion.Identity);
        public static Quaternion AngleAxis(float angle, Vector3 axis) => new(Num.Quaternion.CreateFromAxisAngle(axis.normalized.N, angle * Deg));
        public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        public static Quaternion Inverse(Quaternion r) => new(Num.Quaternion.Inverse(r.q));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
        public static Vector3 operator *(Quaternion r, Vector3 v) => Vector3.From(Num.Vector3.Transform(v.N, r.q));

        /// <summary>Degrees in [0, 360) that Euler turns back into this rotation.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                var (w, x, y, z) = (q.W, q.X, q.Y, q.Z);
                float m12 = 2 * (y * z - w * x);
                if (MathF.Abs(m12) > 0.9999f)
                    return Angles(-MathF.Sign(m12) * MathF.PI / 2, MathF.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z)), 0);
                return Angles(MathF.Asin(-m12), MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)), MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)));
            }
        }

        static Vector3 Angles(float x, float y, float z) => new(Wrap(x), Wrap(y), Wrap(z));
        /// <summary>
        /// Rounds each angle to three decimals before wrapping, which Unity does not; -90 degrees
        /// comes out as 270.
        /// </summary>
        static float Wrap(float radians) => (MathF.Round(radians / Deg, 3) % 360 + 360) % 360;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new(1, 1, 1);
    }
}

/*
 * A point or size in widget units. Float tuples convert to it implicitly and double tuples
 * explicitly. Rectangle2 is a position with a size.
 */
using System;

namespace Widgets.Core
{
    public readonly struct Vector2
    {
        public readonly float X;
        public readonly float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Allows var (x, y) = v.
        /// </summary>
        public void Deconstruct(out float x, out float y)
        {
            x = X;
            y = Y;
        }

        /// <summary>
        /// The Euclidean length: (3, 4) gives 5.
        /// </summary>
        public float Length() => (float)Math.Sqrt(X * X + Y * Y);

        public Vector2 Normalized()
        {
            var length = Length();
            // A zero vector comes back unchanged instead of being divided by zero. (3, 4) becomes
            // (0.6, 0.8).
            return length == 0 ? this : this * (1f / length);
        }

        /// <summary>
        /// Turns the vector a quarter turn: (x, y) becomes (-y, x).
        /// </summary>
        public Vector2 Rotate90() => new Vector2(-Y, X);

        /// <summary>
        /// The angle from the positive X axis, in degrees, between -180 and 180: (0, 1) gives 90
        /// and (-1, 0) gives 180.
        /// </summary>
        public float GetAngleDegrees() => (float)(Math.Atan2(Y, X) * 180 / Math.PI);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);

        public static Vector2 operator *(Vector2 a, float k) => new Vector2(a.X * k, a.Y * k);

        /// <summary>
        /// Lets a pair of floats be written where a vector is expected.
        /// </summary>
        public static implicit operator Vector2((float X, float Y) value) => new Vector2(value.X, value.Y);

        /// <summary>
        /// This conversion is explicit because double to float can lose precision.
        /// </summary>
        public static explicit operator Vector2((double X, double Y) value) => new Vector2((float)value.X, (float)value.Y);

        public override string ToString() => $"({X}, {Y})";
    }

    public readonly struct Rectangle2
    {
        public readonly float X;
        public readonly float Y;
        public readonly float Width;
        public readonly float Height;

        public Rectangle2(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// The tuple order is X, Y, Width, Height.
        /// </summary>
        public static implicit operator Rectangle2((float X, float Y, float Width, float Height) value) => new Rectangle2(value.X, value.Y, value.Width, value.Height);
    }
}

using System;

namespace MicroF1.Shared.Utilities
{
    /// <summary>
    /// A 2D point on the track plane (world x, z) in the shared, engine-free track data.
    /// </summary>
    [Serializable]
    public struct Vector2
    {
        public float X { get; set; }
        public float Y { get; set; }

        public Vector2(float x, float y) : this()
        {
            X = x;
            Y = y;
        }

        public Vector2(Vector2 other) : this(other.X, other.Y)
        {
        }

        public float LengthSquared()
        {
            return X * X + Y * Y;
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X - b.X, a.Y - b.Y);
        }
    }
}

/*
 * Holds a mutable two-component float vector that can be filled from either point type, measured,
 * normalized in place, and scaled by a scalar.
 */
using System;
namespace MineTra.Utilities
{
    public struct VectorF
    {
        private float x;
        private float y;

        public VectorF(float x = 0, float y = 0)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Euclidean length; for example, (3, 4) gives 5.
        /// </summary>
        public float Length => MathF.Sqrt(x * x + y * y);

        public void Set(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// The double coordinates are narrowed to float.
        /// </summary>
        public void Set(Xamarin.Forms.Point p)
        {
            x = (float)p.X;
            y = (float)p.Y;
        }

        public void Set(System.Drawing.Point p)
        {
            x = p.X;
            y = p.Y;
        }

        public float X { get { return x; } set { x = value; } }
        public float Y { get { return y; } set { y = value; } }

        /// <summary>
        /// Scales the vector to unit length in place; a zero-length vector stays (0, 0) rather than
        /// being divided by zero.
        /// </summary>
        public void Normalize()
        {
            var length = Length;
            if (length > 0)
            {
                x /= length;
                y /= length;
            }
        }

        public override string ToString()
        {
            return $"{x} {y}";
        }

        /// <summary>
        /// Returns a new vector, and the struct operand is passed by value, so the caller's copy is
        /// not changed.
        /// </summary>
        public static VectorF operator *(VectorF v, float d)
        {
            return new VectorF(v.x * d, v.y * d);
        }

        public static VectorF operator /(VectorF v, float d)
        {
            return new VectorF(v.x / d, v.y / d);
        }
    }
}

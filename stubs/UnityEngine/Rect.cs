// Plain stand-in for the Unity engine's Rect: an axis-aligned 2D rectangle (position and size).
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

        public Vector2 position { get { return new Vector2(x, y); } }
        public Vector2 size { get { return new Vector2(width, height); } }

        // True if the point lies inside (edges at the minimum included, at the maximum excluded).
        public bool Contains(Vector2 point)
        {
            float xMin = System.Math.Min(x, x + width), xMax = System.Math.Max(x, x + width);
            float yMin = System.Math.Min(y, y + height), yMax = System.Math.Max(y, y + height);
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }
}

/*
 * Segment types for ShapeUnit outlines. The internal constructor keeps subclassing within this
 * assembly, and each subclass stores its data in readonly fields.
 */
namespace Widgets.Core
{
    public class AShapeSegment
    {
        internal AShapeSegment() { }
    }

    public class Line : AShapeSegment
    {
        public readonly (double X, double Y) Point;

        public Line(double x, double y)
        {
            Point = (x, y);
        }

        public Line((double, double) point)
        {
            Point = point;
        }
    }

    public class Arc : AShapeSegment
    {
        public readonly (double X, double Y) Point;
        public readonly double Radius;
        public readonly bool IsRightSide;
        public readonly bool IsLargeArc;

        public Arc(double x, double y, double radius, bool isRightSide, bool isLargeArc)
        {
            Point = (x, y);
            Radius = radius;
            IsRightSide = isRightSide;
            IsLargeArc = isLargeArc;
        }
        /// <summary>
        /// The short form passes false for both IsRightSide and IsLargeArc.
        /// </summary>
        public Arc(double x, double y, double radius) : this(x, y, radius, isRightSide: false, isLargeArc: false) { }
    }

    public class StartPoint : AShapeSegment
    {
        /// <summary>
        /// Carries no data of its own.
        /// </summary>
        public StartPoint() { }
    }

    /// <summary>
    /// Two pixel channel orders, Rgba and Argb.
    /// </summary>
    public enum PixelFormat { Rgba, Argb }
}

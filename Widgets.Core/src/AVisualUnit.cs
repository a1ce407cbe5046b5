/*
 * Drawing units that a canvas's OnVisual returns: images placed at a rectangle, meshes of points
 * over an image, and shapes built from a start point and a list of AShapeSegment. Only this
 * assembly can subclass AVisualUnit, because its constructor is internal.
 */
namespace Widgets.Core
{
    public class AVisualUnit
    {
        internal AVisualUnit() { }
    }

    public class ImageUnit : AVisualUnit
    {
        /// <summary>
        /// The fields are public and mutable, so a unit can be filled with an object initializer.
        /// </summary>
        public IImage Image;
        public double X;
        public double Y;
        public double Width;
        public double Height;
    }

    public class MeshUnit : AVisualUnit
    {
        public readonly System.Collections.Generic.List<MeshUnitPoint> Points = new System.Collections.Generic.List<MeshUnitPoint>();
        public IImage Image;

        public void AddPoint(float x, float y, float tx, float ty)
        {
            Points.Add(new MeshUnitPoint(x, y, tx, ty));
        }

        /// <summary>
        /// Casts every value to float, so precision beyond float is lost; for example, 0.1 is
        /// stored as the nearest float.
        /// </summary>
        public void AddPoint(double x, double y, double tx, double ty)
        {
            Points.Add(new MeshUnitPoint((float)x, (float)y, (float)tx, (float)ty));
        }
    }

    public class MeshUnitPoint
    {
        public readonly float X, Y, TX, TY;

        public MeshUnitPoint(float x, float y, float tx, float ty)
        {
            X = x;
            Y = y;
            TX = tx;
            TY = ty;
        }
    }

    public class ShapeUnit : AVisualUnit
    {
        public readonly (double X, double Y) StartPoint;
        public readonly System.Collections.Generic.IReadOnlyCollection<AShapeSegment> Segments;
        public readonly bool IsClosed;
        public readonly double StrokeThickness;
        public readonly RgbaColor StrokeColor;
        public readonly RgbaColor FillColor;

        /// <summary>
        /// The only constructor that sets fill, closing, stroke thickness and stroke color
        /// together.
        /// </summary>
        public ShapeUnit((double X,double Y) startPoint, RgbaColor fillColor, bool isClosed, double strokeThickness, RgbaColor strokeColor, params AShapeSegment[] segments)
        {
            StartPoint = startPoint;
            IsClosed = isClosed;
            FillColor = fillColor;
            StrokeThickness = strokeThickness;
            StrokeColor = strokeColor;
            // Stores the params array as given, so a caller that passes its own array and changes
            // it later changes this unit's segments.
            Segments = segments;
        }

        /// <summary>
        /// Fill only: IsClosed stays false, StrokeThickness stays 0 and StrokeColor keeps its type
        /// default.
        /// </summary>
        public ShapeUnit((double X, double Y) startPoint, RgbaColor fillColor, params AShapeSegment[] segments)
        {
            StartPoint = startPoint;
            FillColor = fillColor;
            Segments = segments;
        }
        /// <summary>
        /// Stroke only: FillColor keeps its type default and IsClosed stays false.
        /// </summary>
        public ShapeUnit((double X, double Y) startPoint, double strokeThickness, RgbaColor strokeColor, params AShapeSegment[] segments)
        {
            StartPoint = startPoint;
            StrokeThickness = strokeThickness;
            StrokeColor = strokeColor;
            Segments = segments;
        }
        /// <summary>
        /// Stroke with explicit closing; FillColor keeps its type default.
        /// </summary>
        public ShapeUnit((double X, double Y) startPoint, bool isClosed, double strokeThickness, RgbaColor strokeColor, params AShapeSegment[] segments)
        {
            StartPoint = startPoint;
            IsClosed = isClosed;
            StrokeThickness = strokeThickness;
            StrokeColor = strokeColor;
            Segments = segments;
        }
    }

    public class Polyline : AShapeSegment
    {
        /// <summary>
        /// Public and writable; it holds the same array that was passed in.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<(double X, double Y)> Points;

        public Polyline(params (double X, double Y)[] points)
        {
            Points = points;
        }
    }
}

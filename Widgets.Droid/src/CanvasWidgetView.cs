/*
 * Draws a widget's visual description onto an Android canvas. Assigning a widget through
 * WidgetValue resets the subscriptions and binds new ones, and every change to the widget's visual
 * calls Invalidate to request a redraw. OnDraw passes the view's size in widget units to the
 * widget, gets back a list of shape and image units and paints them in order. Widget coordinates
 * are multiplied by the factory's density to get pixels, and the layout size is divided by it to
 * get widget units. Both paint helpers reconfigure one shared Paint.
 */
using System;
using System.Diagnostics;
using Widgets.Core;
using Widgets.Utils;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using static System.Math;

namespace Widgets.Droid
{
    internal class CanvasWidgetView : View, IWidgetView
    {
        private readonly ViewFactory _factory;

        public View AndroidView => this;
        public AWidget Widget { get => WidgetValue.Value; set => WidgetValue.Value = (CanvasWidget)value; }
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        public readonly BindableValue<CanvasWidget> WidgetValue = new BindableValue<CanvasWidget>(null);

        /// <summary>
        /// Shared by PrepareStrokePaint and PrepareFillPaint, so each returned Paint must be used
        /// before the other helper is called again.
        /// </summary>
        private readonly Paint _paint = new Paint();
        private readonly Paint _imagePaint = new Paint(PaintFlags.FilterBitmap | PaintFlags.AntiAlias);

        public CanvasWidgetView(ViewFactory factory) : base(factory.Context)
        {
            _factory = factory;
            LayoutParameters = new FrameLayout.LayoutParams(0, 0);
            SetLayerType(LayerType.Software, null);
            WidgetValue.Changed += OnWidgetChanged;
        }

        /// <summary>
        /// Disposing the old subscriptions first means a view that is reused for another widget no
        /// longer reacts to the previous one. A null widget leaves the view unbound.
        /// </summary>
        private void OnWidgetChanged()
        {
            _disposables.Clear();

            var widget = WidgetValue.Value;
            if (widget == null)
                return;

            this.BasicSubscriptions(widget, _factory, _disposables);

            _disposables.Add(widget.VisualValue.Subscribe(OnVisualChanged));
        }

        private void OnVisualChanged()
        {
            Invalidate();
        }

        /// <summary>
        /// Converts a shape into an Android Path in pixels. The start variable holds the last
        /// endpoint reached, because an arc is defined only by its end point and needs the previous
        /// point to find its centre. Any segment type other than polyline, line or arc throws.
        /// </summary>
        private Path BuildPath(ShapeUnit u)
        {
            var density = _factory.Density;
            var path = new Path();
            var start = u.StartPoint;
            path.MoveTo((float)u.StartPoint.X * density, (float)u.StartPoint.Y * density);
            foreach (var segment in u.Segments)
            {
                switch (segment)
                {
                    case Polyline polyline:
                        foreach (var point in polyline.Points)
                        {
                            path.LineTo((float)point.X * density, (float)point.Y * density);
                            start = point;
                        }
                        break;

                    case Line line:
                        path.LineTo((float)line.Point.X * density, (float)line.Point.Y * density);
                        start = line.Point;
                        break;

                    case Arc arc:
                        {
                            // If the radius is too small to span the chord, it is raised to half
                            // the chord length. For example, endpoints 4 apart with radius 1 give
                            // r = 2, which makes h = 0 and puts the centre at the chord midpoint.
                            float r = (float)arc.Radius * density;
                            var v1 = (Vector2)start * density;
                            var v2 = (Vector2)arc.Point * density;
                            var v = v2 - v1;
                            var vl = v.Length();
                            if (r * 2 < vl)
                                r = vl / 2;
                            var v0 = (v1 + v2) * 0.5f;
                            // h is the distance from the chord midpoint to the circle centre along
                            // the perpendicular bisector, by Pythagoras on half the chord and the
                            // radius.
                            var h = (float)Sqrt(r * r - vl * vl / 4);
                            // The centre lies on one side of the chord or the other. The side is
                            // flipped when exactly one of IsRightSide and IsLargeArc is set.
                            var c = (arc.IsRightSide != arc.IsLargeArc)
                                ? v0 - v.Rotate90().Normalized() * h
                                : v0 + v.Rotate90().Normalized() * h;

                            var startAngle = (v1 - c).GetAngleDegrees();
                            var endAngle = (v2 - c).GetAngleDegrees();
                            // da is the sweep from start to end going in the positive direction,
                            // and db is the sweep going the other way. Adding 720 keeps the
                            // dividend positive, because C# % keeps the sign of the dividend. For
                            // example, start 30 and end 300 give da 270 and db 90. A small arc
                            // then sweeps -90, and a large arc sweeps 270.
                            var da = (endAngle - startAngle + 720) % 360;
                            var db = (startAngle - endAngle + 720) % 360;
                            var sweepAngle = arc.IsLargeArc ? ((da > db) ? da : -db) : ((da < db) ? da : -db);

                            // With forceMoveTo false, Android joins the current point to the arc's
                            // start with a line. Because the centre was computed from the previous
                            // endpoint, this line has zero length.
                            path.ArcTo(c.X - r, c.Y - r, c.X + r, c.Y + r, startAngle, sweepAngle, false);
                            start = arc.Point;
                            break;
                        }

                    default:
                        throw new Exception($"segment not supported {segment}");
                }
            }
            if (u.IsClosed)
                path.Close();
            return path;
        }

        /// <summary>
        /// Flags is reset to None before anti-aliasing, filtering and dithering are set again, so
        /// no flag from earlier use carries over. Thickness is given in widget units and scaled to
        /// pixels.
        /// </summary>
        private Paint PrepareStrokePaint(RgbaColor color, float thickness)
        {
            _paint.Color = color.ToAndroidColor();
            _paint.StrokeWidth = thickness * _factory.Density;
            _paint.SetStyle(Paint.Style.Stroke);
            _paint.TextAlign = Paint.Align.Left;
            _paint.Flags = PaintFlags.None;
            _paint.AntiAlias = true;
            _paint.FilterBitmap = true;
            _paint.Dither = true;
            return _paint;
        }

        private Paint PrepareFillPaint(RgbaColor color)
        {
            _paint.Color = color.ToAndroidColor();
            _paint.SetStyle(Paint.Style.Fill);
            _paint.TextAlign = Paint.Align.Left;
            _paint.Flags = PaintFlags.None;
            _paint.AntiAlias = true;
            _paint.FilterBitmap = true;
            _paint.Dither = true;
            return _paint;
        }

        /// <summary>
        /// The canvas is cleared to transparent first, so shapes from the previous frame do not
        /// remain.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            try
            {
                canvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);

                var density = _factory.Density;
                // The widget is given its size in widget units. For example, a layout width of 300
                // px at density 2 gives 150.
                var realWidth = LayoutParameters.Width / density;
                var realHeight = LayoutParameters.Height / density;

                var widget = WidgetValue.Value;
                if (widget == null)
                    return;

                var visual = widget.OnVisual(realWidth, realHeight);
                foreach (var item in visual)
                {
                    switch (item)
                    {
                        case ShapeUnit shapeUnit:
                            {
                                // A shape is drawn only if it has a visible stroke or fill. A zero
                                // alpha or a zero thickness disables the matching pass.
                                var s = shapeUnit.StrokeColor.A > 0 && shapeUnit.StrokeThickness > 0;
                                var f = shapeUnit.FillColor.A > 0;
                                if (!s && !f)
                                    break;
                                var path = BuildPath(shapeUnit);
                                // The fill is drawn before the stroke, so the outline stays on top
                                // of the interior.
                                if (f)
                                    canvas.DrawPath(path, PrepareFillPaint(shapeUnit.FillColor));
                                if (s)
                                    canvas.DrawPath(path, PrepareStrokePaint(shapeUnit.StrokeColor, (float)shapeUnit.StrokeThickness));
                                break;
                            }

                        case ImageUnit imageUnit:
                            {
                                // Only images of this platform's Image type are drawn; other
                                // IImage types are skipped. The whole bitmap is stretched into the
                                // unit's rectangle, scaled to pixels.
                                if (imageUnit.Image is Image androidImage)
                                {
                                    canvas.DrawBitmap(
                                        androidImage.Bitmap,
                                        new Rect(0, 0, androidImage.Bitmap.Width, androidImage.Bitmap.Height),
                                        new RectF(
                                            (float)imageUnit.X * density,
                                            (float)imageUnit.Y * density,
                                            (float)(imageUnit.X + imageUnit.Width) * density,
                                            (float)(imageUnit.Y + imageUnit.Height) * density),
                                        _imagePaint);
                                }
                                break;
                            }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are compiled only in DEBUG
        /// builds.
        /// </summary>
        [Conditional("DEBUG")]
        private void ThrowDebugException(string message)
        {
            throw new Exception(message);
        }
    }
}

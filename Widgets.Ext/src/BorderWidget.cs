/*
 * Draws a rectangle, optionally rounded and with a drop shadow, that fills the widget's bounds
 * minus padding and half the stroke width. The four styled values and the Shadow and Padding
 * setters all call InvalidateVisual, so any change through a style or a setter leads to a redraw.
 * OnVisual computes the inner rectangle, yields the shadow layers and then the main shape, and
 * hands each rectangle to BuildShape to build the outline path.
 */
using System.Collections.Generic;
using Widgets.Core;

namespace Widgets.Ext
{
	public class BorderWidget : CanvasWidget
	{
		/// <summary>
		/// Each of these four styled values is subscribed to InvalidateVisual in the constructor. A
		/// value set directly or through a style therefore redraws the border.
		/// </summary>
		public readonly StyledBindableValue<RgbaColor> FillColorValue;
		public readonly StyledBindableValue<RgbaColor> StrokeColorValue;
		public readonly StyledBindableValue<double> StrokeThicknessValue;
		public readonly StyledBindableValue<double> RadiusValue;

		public RgbaColor FillColor
		{
			get => FillColorValue.Value;
			set => FillColorValue.Value = value;
		}

		public RgbaColor StrokeColor
		{
			get => StrokeColorValue.Value;
			set => StrokeColorValue.Value = value;
		}

		public double StrokeThickness
		{
			get => StrokeThicknessValue.Value;
			set => StrokeThicknessValue.Value = value;
		}

		public double Radius
		{
			get => RadiusValue.Value;
			set => RadiusValue.Value = value;
		}

		/// <summary>
		/// Number of shadow layers that OnVisual yields before the main shape. Zero or a negative
		/// value yields none.
		/// </summary>
		private int _shadow;

		public int Shadow
		{
			get => _shadow;
			set
			{
				_shadow = value;
				InvalidateVisual();
			}
		}

		private Thickness _padding;

		public Thickness Padding
		{
			get => _padding;
			set
			{
				_padding = value;
				InvalidateVisual();
			}
		}

		public BorderWidget()
		{
			// Zero padding, converted from 0f through Thickness's implicit conversion.
			_padding = 0f;
			FillColorValue = new StyledBindableValue<RgbaColor>((0, 0, 0, 0));
			StrokeColorValue = new StyledBindableValue<RgbaColor>((0, 0, 0, 0));
			StrokeThicknessValue = new StyledBindableValue<double>(0);
			RadiusValue = new StyledBindableValue<double>(0);
			FillColorValue.Subscribe(InvalidateVisual);
			StrokeColorValue.Subscribe(InvalidateVisual);
			StrokeThicknessValue.Subscribe(InvalidateVisual);
			RadiusValue.Subscribe(InvalidateVisual);
		}

		/// <summary>
		/// The rectangle is inset by half the stroke so the stroke stays inside the widget. For
		/// example, width 100, stroke 4 and zero padding give x1 = 2 and x2 = 98.
		/// </summary>
		public override IEnumerable<AVisualUnit> OnVisual(double width, double height)
		{
			var halfStrokeThickness = StrokeThickness * 0.5;
			var x1 = halfStrokeThickness + _padding.Left;
			var y1 = halfStrokeThickness + _padding.Top;
			var x2 = width - halfStrokeThickness - _padding.Right;
			var y2 = height - halfStrokeThickness - _padding.Bottom;

			// If padding and stroke leave no room, nothing is yielded at all, not even the shadow.
			if (x2 < x1 || y2 < y1)
			{
				yield break;
			}

			for (int i = 0; i < _shadow; i++)
			{
				// Layer i is widened by i*0.5 on each side and shifted down by i. Each layer is
				// translucent black with no stroke, so the stacked layers darken toward the lower
				// edge. Layer 0 covers the same rectangle as the main shape.
				yield return BuildShape(x1 - i * 0.5, y1 + i, x2 + i * 0.5, y2 + i, (0, 0, 0, 12), 0, 0u);
			}
			
			// The main shape is yielded after all shadow layers.
			yield return BuildShape(x1, y1, x2, y2, FillColor, StrokeThickness, StrokeColor);
		}

		private ShapeUnit BuildShape(double x1, double y1, double x2, double y2, RgbaColor fillColor, double strokeThickness, RgbaColor strokeColor)
		{
			// The radius is capped at half the width and half the height. For example, a 40 by 10
			// rectangle with Radius 8 uses radius 5.
			if (Radius > 0)
			{
				var maxWidth = x2 - x1;
				var maxHeight = y2 - y1;
				var radius = Radius;
				if (radius > maxWidth / 2)
				{
					radius = maxWidth / 2;
				}
				if (radius > maxHeight / 2)
				{
					radius = maxHeight / 2;
				}
				// The path starts on the top edge at (x2 - radius, y1). It arcs and runs clockwise
				// through the four corners and ends at (x1 + radius, y1), back on that same top
				// edge.
				return new ShapeUnit((x2 - radius, y1), fillColor, true, strokeThickness, strokeColor, 
					new Arc(x2, y1 + radius, radius),
					new Line(x2, y2 - radius),
					new Arc(x2 - radius, y2, radius),
					new Line(x1 + radius, y2),
					new Arc(x1, y2 - radius, radius),
					new Line(x1, y1 + radius),
					new Arc(x1 + radius, y1, radius)
				);
			}
			// Without a radius, the path starts at the top-left corner and the polyline lists only
			// the other three corners.
			return new ShapeUnit((x1, y1), fillColor, true, strokeThickness, strokeColor, 
				new Polyline(new[]
				{
					(x2, y1),
					(x2, y2),
					(x1, y2)
				})
			);
		}
	}
}

/*
 * Collects drawing primitives as visual units on a canvas of fixed size. A caller either builds a
 * helper directly or passes a drawing action to Create, which gives back a function that makes a
 * fresh helper for each width and height, runs the action on it and returns the units it added.
 * Shape methods only append to Elements, so units keep their call order until Clear empties the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Widgets.Core;

namespace Widgets.Ext {
	/// <summary>
	/// A helper object that allows custom rendering
	/// </summary>
	public class CanvasHelper {
		public readonly float Width;
		public readonly float Height;
		public readonly (float X, float Y) Center;

		/// <summary>
		/// Each call of the returned function makes a new helper, so one action can be reused for
		/// many sizes without sharing an element list.
		/// </summary>
		public static Func<double, double, IEnumerable<AVisualUnit>> Create(Action<CanvasHelper> action) {
			return (w, h) => {
				var res = new CanvasHelper(w, h);
				action(res);
				return res.Elements;
			};
		}

		public readonly List<AVisualUnit> Elements = new List<AVisualUnit>();

		public CanvasHelper(double width, double height) {
			Width = (float)width;
			Height = (float)height;
			Center = (Width / 2f, Height / 2f);
		}

		public void Clear() => Elements.Clear();

		public void Rectangle(float stroke, RgbaColor strokeColor) {
			// Insetting by half the stroke keeps the whole outline inside the canvas: with width
			// 100 and stroke 4, the right edge sits at 98.
			var halfStroke = stroke / 2f;
			var right = Width - halfStroke;
			var bottom = Height - halfStroke;
			var shape = new ShapeUnit(
					(halfStroke, halfStroke),
					true,
					stroke,
					strokeColor,
					new Polyline((right, halfStroke), (right, bottom), (halfStroke, bottom))
				);
			Elements.Add(shape);
		}

		public void Line(int stroke, RgbaColor strokeColor, (float X, float Y) p1, (float X, float Y) p2) {
			Elements.Add(
				 new ShapeUnit((p1.X, p1.Y), false, stroke, strokeColor, new Line((p2.X, p2.Y)))
			 );
		  }

		public void Line(int stroke, RgbaColor strokeColor, (float X, float Y) p0, params (float X, float Y)[] pp) {
			Elements.Add(
				new ShapeUnit(
					 (p0.X, p0.Y), 
					 false, 
					 stroke, 
					 strokeColor, 
					 new Polyline(pp.Select(it => ((double)it.X, (double)it.Y)).ToArray())
				)
			);
		}

		public void Circle((float X, float Y) center, float radius, RgbaColor fillColor) {
			Elements.Add(
				new CircleUnit((center.X, center.Y), radius, fillColor)
			);
		}
	}

	public class CircleUnit : ShapeUnit {
		public CircleUnit((double X, double Y) c, double r, RgbaColor fillColor)
			: this(c.X, c.Y, r, fillColor) { }

		/// <summary>
		/// The outline starts at the top point, and the four arcs' first two arguments run through
		/// the right, bottom and left points and back to the top.
		/// </summary>
		public CircleUnit(double cx, double cy, double r, RgbaColor fillColor)
			: base(
			  (cx, cy - r),
			  fillColor,
			  new Arc(cx + r, cy, r),
			  new Arc(cx, cy + r, r),
			  new Arc(cx - r, cy, r),
			  new Arc(cx, cy - r, r)
			  ) { }
	}
}

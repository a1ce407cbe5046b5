/*
 * Stacks children top to bottom and shares the leftover height among children with Stretch or Fill
 * vertical alignment, in proportion to their weights. Layout runs only when the child list or the
 * size changes, so new values of the plain Spacing or Padding fields take effect at the next such
 * change or at an explicit Layout call.
 */
using System;
using Widgets.Core;

namespace Widgets.Ext {
	public class VerticalGridWidget : ContainerWidget {
		public float Spacing;
		public Thickness Padding = 0;

		public VerticalGridWidget() {
			WidgetsValue.Changed += Layout;
			SizeValue.Changed += Layout;
		}

		public void Layout() {
			var widgets = Widgets;
			float totalWeight = 0;
			var totalSpace = widgets.Count > 1 ? (widgets.Count - 1) * Spacing : 0;
			foreach(var widget in widgets) {
				var l = widget.VerticalAlignment.Type;
				switch(l) {
				case AlignmentType.Stretch:
				case AlignmentType.Fill: {
					totalWeight += widget.VerticalAlignment.Weight;
					totalSpace += widget.Margin.Vertical;
					break;
				}
				default: {
					totalSpace += widget.Height + widget.Margin.Vertical;
					break;
				}
				}
			}
			var availableWidth = Height - Padding.Vertical - totalSpace;
			// Example: height 200, spacing 10, and children of fixed height 50, weight 1 and
			// weight 3 with no margins or padding leave 200 - 70 = 130, so the weighted heights
			// become 32.5 and 97.5. With no room left, weighted children get height 0.
			var weightPerPoint = availableWidth <= 0 ? 0 : availableWidth / totalWeight;
			var curY = Padding.Top;
			var totalWidth = Width;
			foreach(var widget in widgets) {
				var margin = widget.Margin;
				var horAlignment = widget.HorizontalAlignment.Type;
				switch(horAlignment) {
				case AlignmentType.Left: {
					widget.X = Padding.Left + margin.Left;
					break;
				}
				case AlignmentType.Right: {
					widget.X = totalWidth - Padding.Right - margin.Right - widget.Width;
					break;
				}
				case AlignmentType.Center: {
					widget.X = margin.Left + Padding.Left + (totalWidth - margin.Horizontal - Padding.Horizontal) / 2 - widget.Width / 2;
					break;
				}
				// Any horizontal type other than Left, Right or Center stretches the child across
				// the padded width.
				default: {
					widget.X = margin.Left + Padding.Left;
					widget.Width = totalWidth - margin.Horizontal - Padding.Horizontal;
					break;
				}
				}
				var align = widget.VerticalAlignment.Type;
				switch(align) {
				case AlignmentType.Stretch:
				case AlignmentType.Fill:
					widget.Y = curY + margin.Top;
					widget.Height = widget.VerticalAlignment.Weight * weightPerPoint;
					curY += widget.Height + margin.Vertical + Spacing;
					break;
				default:
					widget.Y = curY + margin.Top;
					curY += widget.Height + margin.Vertical + Spacing;
					break;
				}
			}
		}
	}
}

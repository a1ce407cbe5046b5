/*
 * Stacks children top to bottom with spacing and sizes itself to fit them; Layout reruns when the
 * child list or the size changes.
 */
using System;
using Widgets.Core;

namespace Widgets.Ext {
	public class VerticalStackWidget : ContainerWidget {
		public float Spacing;
		public Thickness Padding = 0;

		public VerticalStackWidget() {
			WidgetsValue.Changed += Layout;
			SizeValue.Changed += Layout;
		}

		public void Layout() {
			var curY = Padding.Top;
			var width = Width;
			var widgets = Widgets;
			for(var i = 0; i < widgets.Count; i++) {
				var widget = widgets[i];
				var margin = widget.Margin;

				switch(widget.HorizontalAlignment.Type) {
				case AlignmentType.Left: {
					widget.X = Padding.Left + margin.Left;
					break;
				}
				case AlignmentType.Right: {
					widget.X = width - Padding.Right - margin.Right - widget.Width;
					break;
				}
				case AlignmentType.Center: {
					widget.X = margin.Left + Padding.Left + (width - margin.Horizontal - Padding.Horizontal) / 2 - widget.Width / 2;
					break;
				}
				// Horizontal types other than Left, Right or Center stretch the child to the
				// padded width.
				default: {
					widget.X = margin.Left + Padding.Left;
					widget.Width = width - margin.Horizontal - Padding.Horizontal;
					break;
				}
				}
				widget.Y = curY + margin.Top;
				curY += widget.Height + margin.Vertical + Spacing;
			}
			// Removes the trailing spacing: heights 10 and 20 with spacing 4 end at curY 38, which
			// gives a height of 34 plus the bottom padding.
			Height = curY - Spacing + Padding.Bottom;
		}
	}
}

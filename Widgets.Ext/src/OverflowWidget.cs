/*
 * Places each child inside the container's padded area by its horizontal and vertical alignment,
 * and reruns the layout whenever the child list, the size or the padding changes. Children keep
 * their own size unless they are stretched. An alignment combined with the Overflow flag places a
 * child the same way as the plain alignment, so a child larger than the area extends past its
 * edges.
 */
using System;
using Widgets.Core;

namespace Widgets.Ext {
	/// <summary>
	/// Subwidgets can overflow out of itself
	/// </summary>
	public class OverflowWidget : ContainerWidget {
		public Thickness Padding {
			get { return PaddingValue.Value; }
			set { PaddingValue.Value = value; }
		}
		public readonly BindableValue<Thickness> PaddingValue = new BindableValue<Thickness>(0f);

		public OverflowWidget() {
			WidgetsValue.Changed += Layout;
			SizeValue.Changed += Layout;
			PaddingValue.Changed += Layout;
		}

		public void Layout() {
			// The alignment area is the size minus padding: width 100 with left and right padding
			// of 10 gives an area that starts at 10 and is 80 wide.
			var alignmentAreaStartX = Padding.Left;
			var alignmentAreaStartY = Padding.Top;
			var alignmentAreaWidth = Width - Padding.Horizontal;
			var alignmentAreaHeight = Height - Padding.Vertical;

			foreach(var widget in Widgets) {
				var margin = widget.Margin;
				//HORIZONTAL
				switch(widget.HorizontalAlignment.Type) {
				case AlignmentType.Stretch:
				case AlignmentType.Fill:
					widget.X = alignmentAreaStartX + margin.Left;
					widget.Width = alignmentAreaWidth - margin.Left - margin.Right;
					break;
				case AlignmentType.Center:
				case AlignmentType.Center | AlignmentType.Overflow:
					// Centres the child within the area less its margins: in that 80-wide area, a
					// 20-wide child with no margin gets X = 10 + 40 - 10 = 40.
					widget.X = alignmentAreaStartX + margin.Left + (alignmentAreaWidth - margin.Left - margin.Right) / 2 - widget.Width / 2;
					break;
				case AlignmentType.Left:
				case AlignmentType.Left | AlignmentType.Overflow:
					widget.X = alignmentAreaStartX + margin.Left;
					break;
				case AlignmentType.Right:
				case AlignmentType.Right | AlignmentType.Overflow:
					widget.X = alignmentAreaStartX + alignmentAreaWidth - widget.Width - margin.Right;
					break;
				// None leaves X untouched, as does any alignment type that is not listed here.
				case AlignmentType.None:
					break;
				}
				//VERTICAL
				switch(widget.VerticalAlignment.Type) {
				case AlignmentType.Stretch:
				case AlignmentType.Fill:
					widget.Y = alignmentAreaStartY + margin.Top;
					widget.Height = alignmentAreaHeight - margin.Top - margin.Bottom;
					break;
				case AlignmentType.Center:
				case AlignmentType.Center | AlignmentType.Overflow:
					widget.Y = alignmentAreaStartY + margin.Top + (alignmentAreaHeight - margin.Top - margin.Bottom) / 2 - widget.Height / 2;
					break;
				case AlignmentType.Top:
				case AlignmentType.Top | AlignmentType.Overflow:
					widget.Y = alignmentAreaStartY + margin.Top;
					break;
				case AlignmentType.Bottom:
				case AlignmentType.Bottom | AlignmentType.Overflow:
					widget.Y = alignmentAreaStartY + alignmentAreaHeight - widget.Height - margin.Bottom;
					break;
				case AlignmentType.None:
					break;
				case AlignmentType.None | AlignmentType.Overflow:
					break;
				}
			}
		}
	}
}

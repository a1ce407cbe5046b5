/*
 * Lays out child widgets left to right in one row. Each child's X follows the previous child's
 * width, horizontal margins and Spacing, its Y comes from its vertical alignment, and the stack's
 * Width is set to the resulting total. Layout runs again whenever the child list or the stack's
 * size changes. ResizeByWidgets instead sets the whole Size from the children.
 */
using System;
using Widgets.Core;

namespace Widgets.Ext
{
    public class HorizontalStackWidget : ContainerWidget
    {
	    public float Spacing;
        public Thickness Padding = 0; 

        public HorizontalStackWidget()
        {
            WidgetsValue.Changed += Layout;
            SizeValue.Changed += Layout;
        }

        public void Layout()
        {
            var x = Padding.Left;
            var height = Height;
            foreach (var widget in Widgets)
            {
                var margin = widget.Margin;
                switch (widget.VerticalAlignment.Type)
                {
                    case AlignmentType.Top:
                        widget.Y = Padding.Top + margin.Top;
                        break;
                    case AlignmentType.Bottom:
                    case AlignmentType.Leave:
                        // Bottom alignment, for example: with height 100, bottom padding 4, bottom
                        // margin 6 and child height 20, Y = 100 - 4 - 6 - 20 = 70.
                        widget.Y = height - Padding.Bottom - margin.Bottom - widget.Height;
                        break;
                    case AlignmentType.Center:
                    case AlignmentType.Distributed:
                        widget.Y = margin.Top + Padding.Top + (height - margin.Vertical - Padding.Vertical) / 2 - widget.Height / 2;
                        break;
                    default:
                        widget.Y = Padding.Top + margin.Top;
                        // Any alignment not listed above stretches the child to the inner height.
                        widget.Height = height - margin.Vertical - Padding.Vertical;
                        break;
                }
                widget.X = x + margin.Left;
                x += widget.Width + margin.Horizontal + Spacing;
            }
            // Subtracts the Spacing added after the last child. With two children 50 wide, no
            // margins, Spacing 10 and zero padding, x ends at 120 and Width is 110.
            Width = x - Spacing + Padding.Right;
        }

        public HorizontalStackWidget ResizeByWidgets()
        {
            var width = 0f;
            var height = 0f;
            foreach (var widget in Widgets)
            {
                width += widget.Width;
                height = Math.Max(widget.Height + widget.Margin.Vertical, height);
            }
            // Width here adds no margins or horizontal padding, while height includes vertical
            // margins and vertical padding.
            width += Widgets.Count > 1 ? Spacing * (Widgets.Count - 1) : 0f;
            Size = (width, height + Padding.Vertical);
            return this;
        }
    }
}

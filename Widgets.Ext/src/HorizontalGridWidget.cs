/*
 * Lays out children from left to right. Children with fixed widths keep their Width. Children
 * aligned None or Stretch share the leftover width in proportion to their
 * HorizontalAlignment.Weight. Layout runs on every change to the child list or the size, places
 * each child vertically by its VerticalAlignment, and puts Spacing between neighbours.
 */
using System;
using Widgets.Core;

namespace Widgets.Ext
{
    public class HorizontalGridWidget : ContainerWidget
    {
        public float Spacing;
        public Thickness Padding = 0;

        public HorizontalGridWidget()
        {
            WidgetsValue.Changed += Layout;
            SizeValue.Changed += Layout;
        }

        /// <summary>
        /// For example, take Width 300, Spacing 10, no padding or margins, and three children: A
        /// fixed at 50, B with weight 1 and C with weight 2. The reserved space is 20 + 50 = 70,
        /// leaving 230, so B gets about 76.7 and C about 153.3.
        /// </summary>
        public void Layout()
        {
            var widgets = Widgets;
            var length = 0f;
            // Spacing appears only between children, so n children add n-1 gaps.
            var totalHorizontalSpacing = widgets.Count > 1
                ? (widgets.Count - 1) * Spacing
                : 0;
            foreach (var widget in widgets)
            {
                var type = widget.HorizontalAlignment.Type;
                // Weighted children reserve only their margins. Fixed children reserve their width
                // plus their margins.
                if (type == AlignmentType.None || type == AlignmentType.Stretch)
                {
                    length += widget.HorizontalAlignment.Weight;
                    totalHorizontalSpacing += widget.Margin.Horizontal;
                }
                else
                {
                    totalHorizontalSpacing += widget.Width + widget.Margin.Horizontal;
                }
            }

            var totalWidth = Width - Padding.Horizontal - totalHorizontalSpacing;
            // If the reserved space exceeds the available width, the pixel width per weight is 0
            // and weighted children get zero width.
            var pixelWidth = totalWidth > 0 ? totalWidth / length : 0;

            var x = Padding.Left;
            var height = Height;
            foreach (var widget in widgets)
            {
                var margin = widget.Margin;
                switch (widget.VerticalAlignment.Type)
                {
                    case AlignmentType.Top:
                        widget.Y = Padding.Top + margin.Top;
                        break;
                    case AlignmentType.Bottom:
                    case AlignmentType.Leave:
                        widget.Y = height - Padding.Bottom - margin.Bottom - widget.Height;
                        break;
                    case AlignmentType.Center:
                    case AlignmentType.Distributed:
                        widget.Y = margin.Top + Padding.Top + (height - margin.Vertical - Padding.Vertical) / 2 - widget.Height / 2;
                        break;
                    // Any other vertical type fills the height inside the padding and the margins.
                    default:
                        widget.Y = Padding.Top + margin.Top;
                        widget.Height = height - margin.Vertical - Padding.Vertical;
                        break;
                }
                
                var type = widget.HorizontalAlignment.Type;
                if (type == AlignmentType.None || type == AlignmentType.Stretch)
                {
                    widget.X = x + margin.Left;
                    widget.Width = widget.HorizontalAlignment.Weight * pixelWidth;
                    // The cursor advances by the width just assigned plus margins and Spacing.
                    x += widget.Width + margin.Horizontal + Spacing;
                }
                else
                {
                    widget.X = x + margin.Left;
                    x += widget.Width + margin.Horizontal + Spacing;
                }
            }
        }
    }
}

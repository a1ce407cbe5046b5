/*
 * Lays out every child in one padded column inside a scrolled container and shows only the
 * children that overlap the current viewport. Assigning RecycledWidgets stores the list and sizes
 * the container to the full column height. SyncVisibleWidgets then reruns on size, scroll, spacing
 * or padding changes: it repositions all children and replaces the container's children with the
 * visible subset.
 */
using System.Collections.Generic;
using System.Linq;
using Widgets.Core;

namespace Widgets.Ext {
	/// <summary>
	/// A vertical scrolling widget that is capable of showing a large list of items
	/// by creating a small number of recyclable items and connecting these to varying models
	/// </summary>
	public class RecycledListWidget : ScrollWidget {
		readonly ContainerWidget _containerWidget;

		ImmutableList<AWidget> _recycledWidgets = ImmutableList<AWidget>.Empty;
		public BindableValue<float> SpacingValue = new BindableValue<float>(0);
		public BindableValue<Thickness> PaddingValue = new BindableValue<Thickness>(0);

		public ImmutableList<AWidget> RecycledWidgets { set { SetRecycledWidgets(value); } }

		public float Spacing {
			get { return SpacingValue.Value; }
			set { SpacingValue.Value = value; }
		}
		public Thickness Padding {
			get { return PaddingValue.Value; }
			set { PaddingValue.Value = value; }
		}

		public RecycledListWidget() {
			Content = _containerWidget = new ContainerWidget();
			SizeValue.Changed += SyncVisibleWidgets;
			ScrollYValue.Changed += SyncVisibleWidgets;
			SpacingValue.Changed += SyncVisibleWidgets;
			PaddingValue.Changed += SyncVisibleWidgets;
		}

		void SetRecycledWidgets(ImmutableList<AWidget> value) {
			_recycledWidgets = value ?? ImmutableList<AWidget>.Empty;

			// Spacing sits only between children: heights 30 and 40 with spacing 5 give 35 + 45 -
			// 5 = 75 before padding is added.
			var totalHeight = _recycledWidgets.Count == 0 ? 0 : _recycledWidgets.Sum(it => it.Height + Spacing) - Spacing;
			_containerWidget.Height = totalHeight + Padding.Vertical;

			SyncVisibleWidgets();
		}

		void SyncVisibleWidgets() {
			var visibleWidgets = new List<AWidget>();
			var scrollOffsetY = ScrollYValue.Value;
			var visibleY = scrollOffsetY + Height;

			var padding = Padding;
			var y = padding.Top;
			foreach(var widget in _recycledWidgets) {
				widget.X = padding.Left;
				widget.Y = y;
				widget.Width = Width - padding.Horizontal;
				y += widget.Height + Spacing;

				// This is an inclusive overlap test against the range from the scroll offset to
				// the offset plus the viewport height, so a child that touches either edge counts
				// as visible.
				if(scrollOffsetY <= widget.Y + widget.Height && widget.Y <= visibleY) {
					visibleWidgets.Add(widget);
				}
			}

			_containerWidget.Widgets = visibleWidgets.ToImmutableList();

			var totalHeight = _recycledWidgets.Count == 0 ? 0 : _recycledWidgets.Sum(it => it.Height + Spacing) - Spacing;
			_containerWidget.Height = totalHeight + Padding.Vertical;
		}
	}

}

using Widgets.Core;

namespace Widgets.Ext
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;

	/// <summary>
	/// Shows a vertical list of fixed-height rows inside a scroll view. Setting ItemsSource copies
	/// the items and builds one widget per item through DataTemplate, or a fallback text widget
	/// when no template or no widget is returned. It then installs the rows in a container whose
	/// height covers them all. On each size change, every row is given its position again and a
	/// width that leaves room for the scroll bar.
	/// </summary>
	public class ListWidget : ScrollWidget
	{
		private readonly List<object> _itemsSource;
		private readonly ContainerWidget _containerWidget;
		private CancellationTokenSource _cts;
		
		public float ItemHeight;
		public Func<object, CancellationToken, AWidget> DataTemplate;

		/// <summary>
		/// The getter returns a new list each time, so changing the result does not affect the
		/// items.
		/// </summary>
		public IEnumerable<object> ItemsSource
		{
			get => _itemsSource.ToList();
			set => SetItemsSource(value);
		}

		public ListWidget()
		{
			_itemsSource = new List<object>();
			ItemHeight = 20;
			Content = _containerWidget = new ContainerWidget();
			SizeValue.Changed += OnPositionChanged;
		}

		private void SetItemsSource(IEnumerable<object> value)
		{
			_itemsSource.Clear();
			_itemsSource.AddRange(value);
			// The container's height is count × ItemHeight. For example, 5 items at 20 give a
			// height of 100.
			_containerWidget.Height = _itemsSource.Count * ItemHeight;
			
			// This token is passed to every DataTemplate call for this batch of items.
			var ct = Utils.Cts.NewCts(ref _cts).Token;
			_containerWidget.Widgets = null;
			var widgets = new List<AWidget>();
			for (var i = 0; i < _itemsSource.Count; i++)
			{
				var widget = DataTemplate?.Invoke(_itemsSource[i], ct);
				if (widget == null)
				{
					widget = new TextWidget
					{
						Text = $"Not found {_itemsSource[i]}"
					};	
				}
				// Row i sits at i × ItemHeight. For example, the fourth row, with i = 3, is at y =
				// 60 when ItemHeight is 20.
				widget.Position = (0, i * ItemHeight);
				widget.Size = (Width, ItemHeight);
				widgets.Add(widget);
			}
			_containerWidget.Widgets = widgets.ToImmutableList();
			// Content is cleared and assigned again so that the scroll view gets the container
			// once more, after its children and height have changed.
			Content = null;
			Content = _containerWidget;
			OnPositionChanged();
		}

		/// <summary>
		/// Relies on the container holding exactly one widget per item, in the same order as the
		/// items.
		/// </summary>
		private void OnPositionChanged()
		{
			for (var i = 0; i < _itemsSource.Count; i++)
			{
				var widget = _containerWidget.Widgets[i];
				widget.Position = (0, i * ItemHeight);
				widget.Size = (Width - ScrollBarSize, ItemHeight);
			}
		}
	}
}

/*
 * Keeps styles keyed by their exact widget type and style id, and applies the matching style to a
 * widget on request.
 */
using System;
using System.Collections.Generic;
using Widgets.Core;

namespace Widgets.Ext
{
	public class Theme : ITheme
	{
		private readonly Dictionary<(Type, string), AStyle> _styles = new Dictionary<(Type, string), AStyle>();

		public T Add<T>(T style) where T : AStyle
		{
			// A style with the same type and id replaces the earlier one. A null id is a valid key
			// of its own.
			_styles[(style.WidgetType, style.StyleId)] = style;
			return style;
		}

		public void Apply(AWidget widget, string styleId)
		{
			// The lookup uses the widget's exact runtime type. When nothing matches, the widget is
			// left unchanged.
			if (_styles.TryGetValue((widget.GetType(), styleId), out var style))
			{
				style.Apply(widget);
			}
		}
	}
}

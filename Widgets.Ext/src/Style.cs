/*
 * Defines styles as ordered lists of setters bound to one exact widget type. A style may name a
 * base style, whose setters run first. Style<T> offers typed Add overloads and implements
 * IEnumerable so a style can be written with collection-initializer syntax. Its enumerator is
 * never meant to be used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Widgets.Core;

namespace Widgets.Ext
{
	public abstract class AStyle
	{
		public Type WidgetType { get; }
		public string StyleId { get; }
		public AStyle BasedOn { get; }
		private readonly List<Action<AWidget>> _setters = new List<Action<AWidget>>();

		public AStyle(Type widgetType, string styleId, AStyle basedOn)
		{
			WidgetType = widgetType;
			StyleId = styleId;
			BasedOn = basedOn;
		}

		/// <summary>
		/// The setter's type parameter must equal WidgetType exactly. Otherwise an exception is
		/// thrown when the setter is added.
		/// </summary>
		protected void AddInternal<T>(Action<T> setter) where T : AWidget
		{
			if (typeof(T) != WidgetType)
			{
				throw new Exception();
			}
			_setters.Add(it => { setter((T) it); });
		}

		public void Apply(AWidget widget)
		{
			// The check uses the exact runtime type, so a style for a base class throws when
			// applied to a subclass widget.
			if (widget.GetType() != WidgetType)
			{
				throw new Exception();
			}

			// The base style is applied first, so this style's setters override any values the
			// base sets.
			BasedOn?.Apply(widget);

			foreach (var setter in _setters)
			{
				setter(widget);
			}
		}
	}

	public class Style<T> : AStyle, IEnumerable where T : AWidget
	{
		public Style(string styleId = null, Style<T> basedOn = null) : base(typeof(T), styleId, basedOn)
		{
		}

		public Style(Style<T> basedOn) : base(typeof(T), null, basedOn)
		{
		}

		public void Add(Action<T> setter)
		{
			AddInternal(setter);
		}

		public void Add<TValue>(Func<T, StyledBindableValue<TValue>> setter, TValue value)
		{
			// Assigns the value through SetStyledValue on the selected styled bindable value.
			AddInternal<T>(w => setter(w).SetStyledValue(value));
		}

		/// <summary>
		/// Present only because collection initializers require IEnumerable. Enumerating a style
		/// throws.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			throw new NotSupportedException();
		}
	}
}

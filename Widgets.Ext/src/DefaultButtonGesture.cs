/*
 * Turns left-button press, move, release and cancel events into button behaviour. It calls
 * AnimateDown when the pointer is pressed or moves back inside the widget, and AnimateUp when it
 * leaves, is released or is cancelled. It fires Click on a release inside the widget's bounds.
 */
using System;
using Widgets.Core;

namespace Widgets.Ext
{
	public class DefaultButtonGesture : LeftClickGesture
	{
		public Action AnimateDown;
		public Action AnimateUp;
		public Action Click;

		/// <summary>
		/// True while the pointer is considered inside the pressed widget. Move uses it so that the
		/// animations fire only when that state changes.
		/// </summary>
		private bool _pressed;
		private readonly AWidget _widget;

		public DefaultButtonGesture(AWidget widget) : base(null)
		{
			_widget = widget;
			// The base class's Action is routed to Click, so any click the base raises goes
			// through the same callback.
			Action = () => { Click?.Invoke(); };
		}

		public override void Down(float x, float y)
		{
			_pressed = true;
			AnimateDown?.Invoke();
		}

		public override void Move(float x, float y)
		{
			// Coordinates are compared against 0..Width and 0..Height, edges included, so they are
			// taken as relative to the widget.
			var isIn = 0 <= x && x <= _widget.Width && 0 <= y && y <= _widget.Height;
			if (_pressed != isIn)
			{
				_pressed = isIn;
				if (_pressed)
				{
					AnimateDown?.Invoke();
				}
				else
				{
					AnimateUp?.Invoke();
				}
			}
		}

		public override void Up(float x, float y)
		{
			// Whether Click fires depends only on where the release happens. The highlight is
			// always removed first.
			var isIn = 0 <= x && x <= _widget.Width && 0 <= y && y <= _widget.Height;
			AnimateUp?.Invoke();
			if (isIn)
			{
				Click?.Invoke();
			}
		}

		/// <summary>
		/// A cancel only removes the highlight and never clicks.
		/// </summary>
		public override void Cancel(float x, float y)
		{
			AnimateUp?.Invoke();
		}
	}
}

/*
 * Provides an extension method that sizes a text widget to its measured text and returns the same
 * widget, so the call can be chained.
 */
using Widgets.Core;

namespace Widgets.Ext
{
	public static class FontExtensions
	{
		public static TextWidget ResizeByText(this TextWidget self)
		{
			// Without a font the size is left unchanged.
			if (self.Font != null)
			{
				self.Size = self.Font.MeasureText(self.Text, self.TextSize);
			}
			return self;
		}
	}
}

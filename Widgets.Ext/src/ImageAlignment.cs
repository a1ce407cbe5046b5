using Widgets.Core;

namespace Widgets.Ext {
	public enum ImageAlignment {
		/// <summary>
		/// Totally ignores aspect ratio and takes the full dimensions available
		/// </summary>
		Stretch,
		/// <summary>
		/// Inscribed  
		/// </summary>
		InnerCenter,
		InnerBottom,
		OuterCenter,
		OuterBottom,

	}
}

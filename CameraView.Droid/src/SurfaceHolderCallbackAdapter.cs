/*
 * Lets Android surface lifecycle events be handled by three delegates: each ISurfaceHolderCallback
 * method forwards its arguments unchanged to the matching delegate given to the constructor.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Java.Lang;
using System;

namespace CameraView.Droid
{
	/// <summary>
	/// Deriving from Java.Lang.Object lets an instance be handed to Java code as the callback
	/// object.
	/// </summary>
	internal class SurfaceHolderCallbackAdapter : Java.Lang.Object, ISurfaceHolderCallback
	{
		private readonly Action<ISurfaceHolder> _onSurfaceCreated;
		private readonly Action<ISurfaceHolder, Format, int, int> _onSurfaceChanged;
		private readonly Action<ISurfaceHolder> _onSurfaceDestroyed;

		/// <summary>
		/// Delegates are not null-checked, so a null one throws only when its event fires.
		/// </summary>
		public SurfaceHolderCallbackAdapter(
			Action<ISurfaceHolder> onSurfaceCreated,
			Action<ISurfaceHolder, Format, int, int> onSurfaceChanged,
			Action<ISurfaceHolder> onSurfaceDestroyed)
		{
			_onSurfaceCreated = onSurfaceCreated;
			_onSurfaceDestroyed = onSurfaceDestroyed;
			_onSurfaceChanged = onSurfaceChanged;
		}

		public void SurfaceCreated(ISurfaceHolder holder)
		{
			_onSurfaceCreated(holder);
		}

		public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height)
		{
			_onSurfaceChanged(holder, format, width, height);
		}

		public void SurfaceDestroyed(ISurfaceHolder holder)
		{
			_onSurfaceDestroyed(holder);
		}
	}
}

/*
 * Forwards each camera preview frame to a delegate; null data or camera values are passed through
 * unchanged despite the non-null parameter types.
 */
using System;
using Android.Hardware;

namespace CameraView.Droid
{
	internal class PreviewCallbackAdapter : Java.Lang.Object, Camera.IPreviewCallback
	{
		private readonly Action<byte[], Camera> _onPreviewFrame;

		public PreviewCallbackAdapter(Action<byte[], Camera> onPreviewFrame)
		{
			_onPreviewFrame = onPreviewFrame;
		}
		
		public void OnPreviewFrame(byte[]? data, Camera? camera)
		{
			_onPreviewFrame(data!, camera!);
		}
	}
}

/*
 * Forwards detector results to a supplied delegate, so a detector processor can be written as a C#
 * callback; Release does nothing.
 */
using System;
using Android.Gms.Vision;
using Android.Util;
using static Android.Gms.Vision.Detector;

namespace CameraView.Droid
{
	public class DetectorProcessorAdapter : Java.Lang.Object, Detector.IProcessor
	{
		private readonly Action<Detections> _onReceiveDetections;

		public DetectorProcessorAdapter(
			Action<Detections> onReceiveDetections)
		{
			_onReceiveDetections = onReceiveDetections;
		}

		public void ReceiveDetections(Detections detections)
		{
			_onReceiveDetections(detections);
		}

		public void Release()
		{
			
		}
	}
}

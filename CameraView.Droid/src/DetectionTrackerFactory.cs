/*
 * Supplies a MultiProcessor with a new DetectionTracker for every item, ignoring the item itself.
 */
using Android.Gms.Vision;
using static Android.Gms.Vision.MultiProcessor;

namespace CameraView.Droid
{
	internal class DetectionTrackerFactory : Java.Lang.Object, IFactory
	{
		public Tracker? Create(Java.Lang.Object? item)
		{
			return new DetectionTracker();
		}
	}
}

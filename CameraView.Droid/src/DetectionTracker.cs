/*
 * Logs tracked detections to the console. Each callback tries to cast the item to a barcode and
 * then to a text block; a failed cast throws and is swallowed, so only the matching attempt
 * prints. OnUpdate also prints every text block in the current detections.
 */
using System;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Gms.Vision.Texts;
using Android.Util;
using static Android.Gms.Vision.Detector;

namespace CameraView.Droid
{
	internal class DetectionTracker : Tracker
	{
		public override void OnNewItem(int id, Java.Lang.Object? item)
		{
			try
			{
				var barcodes = (Barcode) item!;
				Console.WriteLine($"#########    barcode: {barcodes}");
			}
			catch
			{
				
			}
			
			try
			{
				var block = (TextBlock) item!;
				Console.WriteLine($"#########    text-block: {block.Value}");
			}
			catch
			{
				
			}
		}

		public override void OnUpdate(Detections? detections, Java.Lang.Object? item)
		{
			try
			{
				var block = (TextBlock) item!;
				Console.WriteLine($"#########    text-block: {block.Value}");
			}
			catch
			{
				
			}
			
			try
			{
				var barcodes = (Barcode) item!;
				Console.WriteLine($"#########    barcode: {barcodes}");
				Console.WriteLine($"#########    barcode: {barcodes.DisplayValue}");
			}
			catch
			{
				
			}

			// A null detections argument throws here, outside any catch.
			var detectedItems = detections!.DetectedItems;
			for(int i = 0, n = detectedItems.Size(); i < n; i++)
			{
				try
				{
					var block = (TextBlock) detectedItems.ValueAt(i)!;
					Console.WriteLine($"#########    text-block: {block.Value}");
				}
				catch
				{
					
				}
			}
		}
	}
}

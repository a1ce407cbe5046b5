/*
 * Holds one detection result: the preview size in the view's orientation, plus arrays of
 * recognized text blocks and barcodes, each with four corner points. Inputs are copied into arrays
 * at construction, and Merge builds a new result that joins two results' items.
 */
using System.Collections.Generic;
using System.Linq;

namespace CameraView.Droid
{
	public class CameraScannerViewResult
	{
		public readonly int CameraWidth;
		public readonly int CameraHeight;

		public readonly TextBlock[] TextBlocks;
		public readonly Barcode[] Barcodes;

		public CameraScannerViewResult(
			int cameraWidth,
			int cameraHeight, 
			IEnumerable<TextBlock> textBlocks, 
			IEnumerable<Barcode> barcodes)
		{
			CameraWidth = cameraWidth;
			CameraHeight = cameraHeight;
			TextBlocks = textBlocks.ToArray();
			Barcodes = barcodes.ToArray();
		}

		/// <summary>
		/// Keeps this result's dimensions; those of the other result are ignored.
		/// </summary>
		internal CameraScannerViewResult Merge(CameraScannerViewResult other)
		{
			return new CameraScannerViewResult(
				CameraWidth,
				CameraHeight,
				TextBlocks.Concat(other.TextBlocks),
				Barcodes.Concat(other.Barcodes)
			);
		}

		public class TextBlock
		{
			public readonly string Text;

			public readonly (int x, int y) P1, P2, P3, P4;

			public TextBlock(string text, (int x, int y) p1, (int x, int y) p2, (int x, int y) p3, (int x, int y) p4)
			{
				Text = text;
				P1 = p1;
				P2 = p2;
				P3 = p3;
				P4 = p4;
			}

			/// <summary>
			/// Uses only the first four corners; an array with fewer than four throws
			/// IndexOutOfRangeException.
			/// </summary>
			public TextBlock(string text, (int x, int y)[] corners) 
				: this(text, corners[0], corners[1], corners[2], corners[3])
			{
				
			}
		}
	
		public class Barcode
		{
			public readonly string Value;

			public readonly (int x, int y) P1, P2, P3, P4;

			public Barcode(string value, (int x, int y) p1, (int x, int y) p2, (int x, int y) p3, (int x, int y) p4)
			{
				Value = value;
				P1 = p1;
				P2 = p2;
				P3 = p3;
				P4 = p4;
			}

			/// <summary>
			/// Same rule as TextBlock: only the first four corners are used.
			/// </summary>
			public Barcode(string value, (int x, int y)[] corners) 
				: this(value, corners[0], corners[1], corners[2], corners[3])
			{
				
			}
		}
	}
}

namespace CameraView.Droid
{
	/// <summary>
	/// Combine values to select what will be found within the frame.
	/// </summary>
	public enum CameraScannerViewMode
	{
		/// <summary>
		/// No detection mode.
		/// </summary>
		None,
		/// <summary>
		/// Only barcodes within the frame will be detected.
		/// </summary>
		BarcodeOnly,
		/// <summary>
		/// Just text within the frame will be detected
		/// </summary>
		TextOnly,
		/// <summary>
		/// Only text and barcodes will be within the frame will be detected
		/// </summary>
		BarcodeAndText
	}
}

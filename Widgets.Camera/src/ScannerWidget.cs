using Widgets.Core;
using System.Collections.Generic;
using System.Linq;

namespace Widgets.Camera
{
    /// <summary>
    /// This is the widget to show the content of the camera sensor. 
    /// </summary>
    public class CameraScannerWidget : AWidget
    {
        public override IEnumerable<AWidget> InnerWidgets => Enumerable.Empty<AWidget>();
        protected override bool PropogateTheme => false;

        /// <summary>
        /// Indicate what does the camera detect (barcodes, text, or both). Note. detection invokes each frame from the camera.
        /// </summary>
        public readonly BindableValue<CameraScannerWidgetMode> ScanModeValue = new BindableValue<CameraScannerWidgetMode>(CameraScannerWidgetMode.None);
        /// <summary>
        /// Indicate what does the camera detect (barcodes, text, or both). Note. detection invokes each frame from the camera.
        /// </summary>
        public CameraScannerWidgetMode ScanMode { get => ScanModeValue.Value; set => ScanModeValue.Value = value; }

        /// <summary>
        /// Indicate whether to turn on the flashing light of the phone (for long distance camera usage)
        /// </summary>
        public readonly BindableValue<bool> TorchValue = new BindableValue<bool>(false);
        /// <summary>
        /// Indicate whether to turn on the flashing light of the phone (for long distance camera usage)
        /// </summary>
        public bool Torch { get => TorchValue.Value; set => TorchValue.Value = value; }

        /// <summary>
        /// Contains the detections of the last frame from the camera.
        /// </summary>
        public readonly BindableValue<CameraDetectionsResult> DetectionsValue = new BindableValue<CameraDetectionsResult>(null);
        /// <summary>
        /// Contains the detections of the last frame from the camera.
        /// </summary>
        public CameraDetectionsResult Detections { get => DetectionsValue.Value; set => DetectionsValue.Value = value; }
    }

    /// <summary>
    /// The modes in which to scan in the camera scanner widget.
    /// </summary>
    public enum CameraScannerWidgetMode
    {
        /// <summary>
        /// Do no scanning at all (e.g. camera is turned off)
        /// </summary>
        None,
        /// <summary>
        /// Only scan barcodes (e.g. for detecting barcodes)
        /// </summary>
        BarcodeOnly,
        /// <summary>
        /// Only scan text from the image (e.g.  for detecting books appear on the image like ISBN validation)
        /// </summary>
        TextOnly,
        /// <summary>
        /// Scan barcodes and text from the image
        /// </summary>
        BarcodeAndText
    }
}

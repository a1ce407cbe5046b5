/*
 * Android view that shows a CameraScannerWidget through the platform camera scanner it inherits.
 * Each time a widget is bound, the subscriptions for the previous widget are dropped. The view
 * then subscribes to the new widget's scan mode and torch values and passes them to the scanner.
 * Scanner detections travel the other way: they are converted to CameraDetectionsResult and
 * assigned to the bound widget's Detections.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using CameraView.Droid;
using System.Linq;
using Widgets.Utils;
using Widgets.Core;
using Widgets.Droid;

namespace Widgets.Camera.Droid
{
    internal class CameraScannerWidgetView : CameraScannerView, IWidgetView
    {
        /// <summary>
        /// Starts with no widget; every change raises OnWidgetChanged.
        /// </summary>
        public readonly BindableValue<CameraScannerWidget> WidgetValue = new(default);
        private readonly CompositeDisposable _disposables = new();
        private readonly ViewFactory _factory;

        public CameraScannerWidgetView(ViewFactory factory) : base(factory.Context)
        {
            _factory = factory;
            LayoutParameters = new FrameLayout.LayoutParams(0, 0);
            WidgetValue.Changed += OnWidgetChanged;
            OnDetections += CameraScannerWidgetView_OnDetections;
        }

        public View AndroidView => this;
        /// <summary>
        /// The setter casts, so assigning any other widget type throws InvalidCastException.
        /// </summary>
        public Widgets.Core.AWidget Widget { get => WidgetValue.Value; set => WidgetValue.Value = (CameraScannerWidget)value; }

        void OnWidgetChanged()
        {
            // Clearing first stops the previous widget's subscriptions from updating this view;
            // with a null widget the view stays unsubscribed.
            _disposables.Clear();

            var widget = WidgetValue.Value;
            if (widget != null)
            {
                this.BasicSubscriptions(widget, _factory, _disposables);
                WidgetUtils.Subscribe(widget.ScanModeValue, OnScanModeChanged, _disposables);
                WidgetUtils.Subscribe(widget.TorchValue, OnTorchChanged, _disposables);
            }
        }

        private void CameraScannerWidgetView_OnDetections(CameraScannerViewResult viewResult)
        {
            var widget = WidgetValue.Value;
            // Detections that arrive while no widget is bound are discarded.
            if (widget == null)
                return;

            // Select is lazy, so the conversions run only when these sequences are enumerated.
            var detectionsResult = new CameraDetectionsResult(
                viewResult.CameraWidth,
                viewResult.CameraHeight,
                viewResult.TextBlocks.Select(CreateTextBlock),
                viewResult.Barcodes.Select(CreateBarcode));
            widget.Detections = detectionsResult;
        }

        /// <summary>
        /// Copies the text and each of the four corner points into a Vector2.
        /// </summary>
        private CameraDetectionsResult.TextBlock CreateTextBlock(CameraScannerViewResult.TextBlock source)
        {
            var text = source.Text;
            var p1 = new Vector2(source.P1.x, source.P1.y);
            var p2 = new Vector2(source.P2.x, source.P2.y);
            var p3 = new Vector2(source.P3.x, source.P3.y);
            var p4 = new Vector2(source.P4.x, source.P4.y);
            return new CameraDetectionsResult.TextBlock(text, p1, p2, p3, p4);
        }

        /// <summary>
        /// Works like CreateTextBlock, taking the barcode's Value as its text.
        /// </summary>
        private CameraDetectionsResult.Barcode CreateBarcode(CameraScannerViewResult.Barcode source)
        {
            var text = source.Value;
            var p1 = new Vector2(source.P1.x, source.P1.y);
            var p2 = new Vector2(source.P2.x, source.P2.y);
            var p3 = new Vector2(source.P3.x, source.P3.y);
            var p4 = new Vector2(source.P4.x, source.P4.y);
            return new CameraDetectionsResult.Barcode(text, p1, p2, p3, p4);
        }

        private void OnScanModeChanged(CameraScannerWidgetMode mode)
        {
            // Maps each widget mode to the view mode of the same name; an unlisted value leaves
            // the scan mode unchanged.
            switch (mode)
            {
                case CameraScannerWidgetMode.None:
                    SetScanMode(CameraScannerViewMode.None);
                    break;
                case CameraScannerWidgetMode.TextOnly:
                    SetScanMode(CameraScannerViewMode.TextOnly);
                    break;
                case CameraScannerWidgetMode.BarcodeAndText:
                    SetScanMode(CameraScannerViewMode.BarcodeAndText);
                    break;
                case CameraScannerWidgetMode.BarcodeOnly:
                    SetScanMode(CameraScannerViewMode.BarcodeOnly);
                    break;
            }
        }

        private void OnTorchChanged(bool enable)
        {
            SetTorch(enable);
        }
    }
}

/*
 * Shows the back camera preview in a surface and runs barcode and text detection on its frames.
 * Surface callbacks control the camera's lifetime: a surface change opens and configures the
 * camera once, and destroying the surface stops and releases it. Frames arrive through a pool of
 * four reusable buffers. They are throttled and processed one at a time off the calling thread,
 * using the detector chosen by SetScanMode, and non-null results are raised through OnDetections.
 * While a camera is open, an auto-focus request repeats about once a second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Gms.Vision.Texts;
using Android.Graphics;
using Android.Hardware;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using barcodes = Android.Gms.Vision.Barcodes;
using multi = Android.Gms.Vision.MultiDetector;
using texts = Android.Gms.Vision.Texts;
	
namespace CameraView.Droid
{
	public class CameraScannerView : SurfaceView
	{
		private readonly SurfaceHolderCallbackAdapter _holderCallback;
		private readonly PreviewCallbackAdapter _callbackWithBuffer;

		private readonly Detector _barcodeAndTextDetector;
		private readonly Detector _barcodeDetector;
		private readonly Detector _textDetector;

		/// <summary>
		/// Reference point for frame timestamps, which count milliseconds since the view was
		/// created.
		/// </summary>
		private readonly DateTime _startTime = DateTime.Now;
		/// <summary>
		/// Maximum number of frames started per second; the default of 5 allows one frame every 200
		/// ms.
		/// </summary>
		private double _detectionPerSecondsLimit = 5;
		
		/// <summary>
		/// Holds the enum's default value until SetScanMode is called.
		/// </summary>
		private CameraScannerViewMode _mode;
		private Camera? _camera;
		/// <summary>
		/// Degrees computed by SetupRotation; divided by 90 for the frame rotation and used to
		/// decide whether result dimensions are swapped.
		/// </summary>
		private int _rotation;
		private int _frameId;
		/// <summary>
		/// Reports whether the detector for the current mode is ready; it starts from the barcode
		/// detector's state.
		/// </summary>
		public bool IsOperational;
		/// <summary>
		/// Set while a frame is in detection, so frames that arrive meanwhile are dropped rather
		/// than queued.
		/// </summary>
		private bool _procesing;
		/// <summary>
		/// Earliest time the next frame may start processing.
		/// </summary>
		private DateTime _processingTimeLimit;

		public CameraScannerView(Context context) : base(context)
		{
			_holderCallback = new SurfaceHolderCallbackAdapter(
				OnSurfaceCreated,
				OnSurfaceChanged,
				OnSurfaceDestroyed
			);
			
			_callbackWithBuffer = new PreviewCallbackAdapter(OnPreviewFrameCallback);

			_barcodeDetector = CreateBarcodeDetector(context);
			_textDetector = CreateTextDetector(context);
			_barcodeAndTextDetector = CreateBarcodeAndTextDetector(context);
			IsOperational = _barcodeDetector.IsOperational;
			
			// Setup the surface view
			Holder!.AddCallback(_holderCallback);
		}

		public double DetectionPerSecondsLimit
		{
			get => _detectionPerSecondsLimit;
			// Clamped to at least 0.1, so the wait between frames is at most 10 seconds and 1.0 /
			// value never divides by zero.
			set => _detectionPerSecondsLimit = Math.Max(0.1, value);
		}

		public event Action<CameraScannerViewResult>? OnDetections;

		private void OnSurfaceCreated(ISurfaceHolder holder)
		{
			
		}

		private void OnSurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int width, int height)
		{
			// Surface changes after the first successful open reuse the existing camera and only
			// refresh the background.
			if (_camera == null)
			{
				try
				{
					(_camera, _rotation) = CreateCamera(Context!);
					// When no back camera exists, CreateCamera returns a null camera, this call
					// throws, and the catch below leaves _camera null.
					var parameters = _camera.GetParameters();
					var size = parameters.PreviewSize;

					// Auto focus is chosen only when the camera lists it among its supported
					// modes.
					if (parameters.SupportedFocusModes!.Contains("auto"))
					{
						parameters.FocusMode = "auto";
					}
				
					_camera.SetParameters(parameters);
					// With a buffer callback, frames are delivered only into buffers added below;
					// each is handed back in OnPreviewFrameCallback, so these four form the whole
					// pool.
					_camera.SetPreviewCallbackWithBuffer(_callbackWithBuffer);

					// Buffers size is based on the resolution of the preview and the bits per pixel of the format.
					_camera.AddCallbackBuffer(CreatePreviewBuffer(size));
					_camera.AddCallbackBuffer(CreatePreviewBuffer(size));
					_camera.AddCallbackBuffer(CreatePreviewBuffer(size));
					_camera.AddCallbackBuffer(CreatePreviewBuffer(size));

					_camera.SetPreviewDisplay(Holder);
					_camera.StartPreview();
					// Started after the preview; the loop stops on its own once _camera no longer
					// refers to this camera.
					StartAutoFocus(_camera);
				}
				catch (Exception e)
				{
					// Any setup failure releases the partly configured camera and clears _camera,
					// so a later surface change can try again.
					Console.WriteLine(e);
					_camera?.Release();
					_camera = null;
				}
			}

			// Gray marks a surface with no camera; clearing the background lets the preview show.
			if (_camera == null)
			{
				SetBackgroundColor(Android.Graphics.Color.Gray);
			}
			else
			{
				SetBackgroundDrawable(null);
			}
		}

		private void OnSurfaceDestroyed(ISurfaceHolder holder)
		{
			if (_camera != null)
			{
				// The buffer callback is removed before release; setting _camera to null also ends
				// the auto-focus loop and makes OnPreviewFrameCallback stop returning buffers.
				_camera.StopPreview();
				_camera.SetPreviewCallbackWithBuffer(null);
				_camera.Release();
				_camera = null;
			}
		}

		private async Task ProcessFrameAsync(byte[] data, Camera camera)
		{
			// Both checks run before any await, so a dropped frame completes at once and its
			// buffer goes straight back to the camera.
			if (_procesing)
			{
				return;
			}

			if (_processingTimeLimit > DateTime.Now)
			{
				return;
			}

			try
			{
				_procesing = true;
				// Example: with the default limit of 5, the next frame may start 0.2 s from now,
				// even if detection finishes sooner.
				_processingTimeLimit = DateTime.Now.AddSeconds(1.0 / DetectionPerSecondsLimit);
				
				// Detection runs on the thread pool; a null result means failure or an unhandled
				// mode and is not reported.
				var result = await Task.Run(() => ProcessFrame(data, camera));
				if (result != null)
				{
					OnDetections?.Invoke(result);
				}
			}
			finally
			{
				// Cleared in finally so that an exception thrown by an OnDetections handler does
				// not block later frames.
				_procesing = false;
			}
		}
	
		/// <summary>
		/// async void because the camera callback cannot await; the buffer is handed back only
		/// after processing, so a frame under detection keeps its buffer out of the pool.
		/// </summary>
		private async void OnPreviewFrameCallback(byte[] data, Camera camera)
		{
			await ProcessFrameAsync(data, camera);
			// _camera is null once the surface is destroyed, so the buffer is not given to a
			// released camera.
			if (_camera != null)
			{
				_camera.AddCallbackBuffer(data);
			}
		}
		
		/// <summary>
		/// Reads the preview size and format for each frame; any exception, including one from
		/// detection, yields null.
		/// </summary>
		private CameraScannerViewResult? ProcessFrame(byte[] data, Camera camera)
		{
			try
			{
				var parameters = camera.GetParameters();
				var size = parameters.PreviewSize;
				var format = parameters.PreviewFormat;

				var buffer = Java.Nio.ByteBuffer.Wrap(data);
				_frameId++;
				// Frame ids grow by one per processed frame; rotation is _rotation / 90, so 270
				// degrees gives 3.
				var frame = new Frame.Builder()
					.SetId(_frameId)
					.SetTimestampMillis((long)(DateTime.Now - _startTime).TotalMilliseconds)
					.SetRotation((FrameRotation)(_rotation / 90))
					.SetImageData(buffer!, size!.Width, size.Height, (int)format)
					.Build();

				// A mode outside these three cases falls through to return null.
				switch (_mode)
				{
					case CameraScannerViewMode.BarcodeOnly:
					{
						var detections = _barcodeDetector.Detect(frame);
						return BuildDetectionResult(parameters, detections);
					}
					case CameraScannerViewMode.TextOnly:
					{
						var detections = _textDetector.Detect(frame);
						return BuildDetectionResult(parameters, detections);
					}
					case CameraScannerViewMode.BarcodeAndText:
					{
						var detections = _barcodeAndTextDetector.Detect(frame);
						return BuildDetectionResult(parameters, detections);
					}
				}
			}
			catch
			{
				// ignored
			}

			return null;
		}

		/// <summary>
		/// Sorts detections by exact runtime type into text blocks and barcodes, converting corner
		/// points to integer pairs; items of any other type are skipped.
		/// </summary>
		private CameraScannerViewResult BuildDetectionResult(
			Camera.Parameters parameters, 
			SparseArray detections)
		{
			var textBlocks = new List<CameraScannerViewResult.TextBlock>();
			var barcodes = new List<CameraScannerViewResult.Barcode>();
			
			for(int i = 0, n = detections.Size(); i < n; i++)
			{
				var value = detections.ValueAt(i)!;

				if (value.GetType() == typeof(Android.Gms.Vision.Texts.TextBlock))
				{
					var textBlock = (Android.Gms.Vision.Texts.TextBlock)value;
					textBlocks.Add(new CameraScannerViewResult.TextBlock(
						textBlock.Value, 
						textBlock.GetCornerPoints()
							.AsSpan().ToArray()
							.Select(p => (p.X, p.Y))
							.ToArray()));
				}
				else if (value.GetType() == typeof(Android.Gms.Vision.Barcodes.Barcode))
				{
					var barcode = (Android.Gms.Vision.Barcodes.Barcode)value;
					// Barcodes without a display value are dropped, so the result holds only codes
					// with text.
					if (!string.IsNullOrEmpty(barcode.DisplayValue))
					{
						barcodes.Add(new CameraScannerViewResult.Barcode(
							barcode.DisplayValue,
							barcode.CornerPoints
								.Select(p => (p.X, p.Y))
								.ToArray()));
					}
				}
			}

			// Width and height are swapped for 90 or 270 degrees, so a 640x480 preview at 90
			// reports 480x640; corner points are passed on unchanged.
			var (cameraWidth, cameraHeight) = Normalize(parameters.PreviewSize!.Width, parameters.PreviewSize!.Height);
			
			return new CameraScannerViewResult(cameraWidth, cameraHeight, textBlocks, barcodes);

			(T x, T y) Normalize<T>(T x, T y)
			{
				if (_rotation == 90 || _rotation == 270)
					return (y, x);
				return (x, y);
			}
		}

		/// <summary>
		/// Also recomputes IsOperational for the chosen detector; an unlisted mode reports the
		/// barcode detector's state, while ProcessFrame returns null for it.
		/// </summary>
		public void SetScanMode(CameraScannerViewMode mode)
		{
			_mode = mode;
			IsOperational = mode switch
			{
				CameraScannerViewMode.TextOnly => _textDetector.IsOperational,
				CameraScannerViewMode.BarcodeAndText => _barcodeAndTextDetector.IsOperational,
				_ => _barcodeDetector.IsOperational,
			};
		}

		public void SetTorch(bool enable)
		{
			// Has no effect before a camera is open or after it is released; failures are only
			// logged.
			if (_camera != null)
			{
				try
				{
					var parameters = _camera.GetParameters()!;
					parameters.FlashMode = enable ? Camera.Parameters.FlashModeTorch : Camera.Parameters.FlashModeOff;
					_camera.SetParameters(parameters);
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
				}
			}
		}

		/// <summary>
		/// Waits a second, then repeatedly requests focus, awaits the callback and pauses a second,
		/// until _camera is replaced or cleared.
		/// </summary>
		private async void StartAutoFocus(Camera camera)
		{
			await Task.Delay(1000);

			while (_camera == camera)
			{
				AutoFocusCallbackAdapter onAutoFocus = new AutoFocusCallbackAdapter();
				_camera!.AutoFocus(onAutoFocus);
				await onAutoFocus.Completed;
				await Task.Delay(1000);
			}
		}

		private static Detector CreateTextDetector(Context context)
		{
			return new TextRecognizer.Builder(context).Build();
		}
		
		private static Detector CreateBarcodeDetector(Context context)
		{
			return new BarcodeDetector.Builder(context).Build();
		}
		
		/// <summary>
		/// Builds its own barcode and text detectors, separate from the single-mode ones, and
		/// combines them so one Detect call returns items of both types.
		/// </summary>
		private static Detector CreateBarcodeAndTextDetector(Context context)
		{
			var textRecognizer = new TextRecognizer.Builder(context).Build();
			var barcodeDetector = new BarcodeDetector.Builder(context).Build();
			return new multi.Builder().Add(barcodeDetector).Add(textRecognizer).Build();
		}

		private static byte[] CreatePreviewBuffer(Camera.Size size)
		{
			// Example: if the format reports 12 bits per pixel, a 640x480 preview needs 3,686,400
			// bits, so the buffer holds 460,800 bytes plus one.
			var bitsPerPixel = ImageFormat.GetBitsPerPixel(ImageFormatType.Nv21);
			var sizeInBits = size.Height * size.Width * bitsPerPixel;
			var bytes = (int)Math.Ceiling(sizeInBits / 8.0) + 1;
			return new byte[bytes];
		}
		
		private static (Camera? camera, int rotation) CreateCamera(Context activity)
		{
			// Only the back camera is used; -1 means none was found, and a null camera is
			// returned.
			var idForRequestedCamera = GetIdForRequestedCamera(CameraFacing.Back);
			if (idForRequestedCamera == -1)
			{
				return (null, 0);
			}
			
			var camera = Camera.Open(idForRequestedCamera);
			var rotation = SetupRotation(activity, camera, idForRequestedCamera);
			Console.WriteLine($"rotation: {rotation}");
			
			return (camera, rotation);
		}
		
		/// <summary>
		/// Returns the first camera index whose facing matches, or -1.
		/// </summary>
		private static int GetIdForRequestedCamera(CameraFacing facing)
		{
			var camInfo = new Camera.CameraInfo();
			for (var i = 0; i < Camera.NumberOfCameras; ++i)
			{
				Camera.GetCameraInfo(i, camInfo);
				if (camInfo.Facing == facing)
				{
					return i;
				}
			}

			return -1;
		}

		private static int SetupRotation(Context context, Camera camera, int cameraIndex)
		{
			var windowManager = context.GetSystemService("window").JavaCast<IWindowManager>()!;
			var info = new Camera.CameraInfo();
			Camera.GetCameraInfo(cameraIndex, info);

			var defaultRotation = info.Orientation;
			var degreesRotated = 0;
			// Subtracts the display rotation (steps 0 to 3 of 90 degrees) from the sensor
			// orientation: orientation 90 at step 1 gives 0, and orientation 0 at step 3 gives
			// -270, which the +360 below maps to 90.
			var cameraRotationOffset = defaultRotation - (90 * (int)windowManager.DefaultDisplay!.Rotation);
			
			var rotation = (cameraRotationOffset - degreesRotated + 360) % 360;
			if (info.Facing == CameraFacing.Front)
			{
				rotation = (360 - rotation); // compensate the mirror
			}

			// The same value sets how the preview is drawn and is returned for frame rotation and
			// result sizing.
			camera.SetDisplayOrientation(rotation);
			return rotation;
		}
	}
}

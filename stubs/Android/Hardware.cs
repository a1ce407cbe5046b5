/*
 * Stand-in for Android.Hardware.Camera: one back camera. While it previews and a buffer is queued,
 * it hands a preview frame (NV21 at 640x480) to the preview callback five times a second, made
 * from the image file the host was last given (AndroidHost.CameraImage); no image, no frames.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Android.Graphics;
using Android.Host;
using Android.Views;
using SkiaSharp;

namespace Android.Hardware
{
    public enum CameraFacing
    {
        Back = 0,
        Front = 1,
    }

    public class Camera : Java.Lang.Object
    {
        private static readonly Dictionary<string, byte[]> Frames = new Dictionary<string, byte[]>();
        private readonly ConcurrentQueue<byte[]> _buffers = new ConcurrentQueue<byte[]>();
        private Parameters _parameters = new Parameters();
        private IPreviewCallback? _callback;
        private Timer? _timer;

        public static int NumberOfCameras => 1;

        public static void GetCameraInfo(int cameraId, CameraInfo info)
        {
            info.Facing = CameraFacing.Back;
            info.Orientation = 0;
        }

        /// <summary>
        /// Any camera id is accepted. Android throws for an id outside 0 to NumberOfCameras - 1.
        /// </summary>
        public static Camera Open(int cameraId) => new Camera();

        public Parameters GetParameters() => _parameters;

        public void SetParameters(Parameters parameters) => _parameters = parameters;

        public void SetPreviewCallbackWithBuffer(IPreviewCallback? callback) => _callback = callback;

        public void AddCallbackBuffer(byte[] buffer) => _buffers.Enqueue(buffer);

        public void SetPreviewDisplay(ISurfaceHolder? holder)
        {
        }

        public void SetDisplayOrientation(int degrees)
        {
        }

        public void StartPreview() => _timer = new Timer(_ => AndroidHost.Post(DeliverFrame), null, 200, 200);

        public void StopPreview()
        {
            _timer?.Dispose();
            _timer = null;
        }

        public void Release() => StopPreview();

        /// <summary>
        /// Always reports success, posted to the host, whereas a real camera can report a failed
        /// focus.
        /// </summary>
        public void AutoFocus(IAutoFocusCallback callback) => AndroidHost.Post(() => callback.OnAutoFocus(true, this));

        private void DeliverFrame()
        {
            var image = AndroidHost.CameraImage;
            if (_timer == null || _callback == null || image == null || !_buffers.TryDequeue(out var buffer))
                return;
            var frame = Frame(image, _parameters.PreviewSize!);
            Array.Copy(frame, buffer, Math.Min(buffer.Length, frame.Length));
            _callback.OnPreviewFrame(buffer, this);
        }

        /// <summary>The image scaled to the preview size: its luminance, then neutral chroma.</summary>
        private static byte[] Frame(string path, Size size)
        {
            lock (Frames)
            {
                if (Frames.TryGetValue(path, out var frame))
                    return frame;
                using var image = SKBitmap.Decode(path);
                using var scaled = image.Resize(new SKImageInfo(size.Width, size.Height), new SKSamplingOptions(SKFilterMode.Linear));
                frame = new byte[size.Width * size.Height * 3 / 2];
                // For 640x480, the luminance plane takes 307200 bytes and the chroma plane 153600
                // bytes, all set to 128. Frames are therefore grey, unlike a real camera's color
                // NV21 output.
                Array.Fill(frame, (byte)128, size.Width * size.Height, size.Width * size.Height / 2);
                for (var y = 0; y < size.Height; y++)
                {
                    for (var x = 0; x < size.Width; x++)
                    {
                        var c = scaled.GetPixel(x, y);
                        frame[y * size.Width + x] = (byte)((c.Red * 299 + c.Green * 587 + c.Blue * 114) / 1000);
                    }
                }
                return Frames[path] = frame;
            }
        }

        public class CameraInfo : Java.Lang.Object
        {
            public CameraFacing Facing { get; set; }
            public int Orientation { get; set; }
        }

        public class Size : Java.Lang.Object
        {
            public Size(int width, int height)
            {
                (Width, Height) = (width, height);
            }

            public int Width { get; }
            public int Height { get; }
        }

        public class Parameters : Java.Lang.Object
        {
            public const string FlashModeTorch = "torch";
            public const string FlashModeOff = "off";

            public Size? PreviewSize { get; } = new Size(640, 480);
            public ImageFormatType PreviewFormat => ImageFormatType.Nv21;
            public IList<string>? SupportedFocusModes { get; } = new List<string> { "auto" };
            public string? FocusMode { get; set; }
            public string? FlashMode { get; set; }
        }

        public interface IPreviewCallback
        {
            void OnPreviewFrame(byte[]? data, Camera? camera);
        }

        public interface IAutoFocusCallback
        {
            void OnAutoFocus(bool success, Camera camera);
        }
    }
}

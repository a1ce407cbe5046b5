/*
 * Stand-in for Google Play Services Vision. BarcodeDetector hands the frame's luminance to ZXing.Net
 * and returns each decoded value with four corner points. TextRecognizer hands it to RapidOcrNet
 * (PP-OCRv5 models, loaded once from models/v5 beside the program) and returns one block for each
 * recognised line. MultiDetector joins the results of its detectors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Android.Content;
using Android.Graphics;
using Android.Util;
using RapidOcrNet;
using SkiaSharp;
using ZXing;
using Path = System.IO.Path;

namespace Android.Gms.Vision
{
    public enum FrameRotation
    {
        Rotate0 = 0,
        Rotate90 = 1,
        Rotate180 = 2,
        Rotate270 = 3,
    }

    public class Frame : Java.Lang.Object
    {
        private Frame(byte[] data, int width, int height)
        {
            (Data, Width, Height) = (data, width, height);
        }

        internal byte[] Data { get; }
        internal int Width { get; }
        internal int Height { get; }

        public class Builder
        {
            private Java.Nio.ByteBuffer? _data;
            private int _width;
            private int _height;

            /// <summary>
            /// Id, timestamp and rotation are dropped here, whereas Play Services keeps them as
            /// frame metadata; detection always reads the image unrotated.
            /// </summary>
            public Builder SetId(int id) => this;

            public Builder SetTimestampMillis(long timestampMillis) => this;

            public Builder SetRotation(FrameRotation rotation) => this;

            /// <summary>
            /// The format argument is ignored and the first Width times Height bytes are read as
            /// luminance, whereas Play Services decodes by the named format.
            /// </summary>
            public Builder SetImageData(Java.Nio.ByteBuffer data, int width, int height, int format)
            {
                (_data, _width, _height) = (data, width, height);
                return this;
            }

            public Frame Build() => new Frame(_data!.Data, _width, _height);
        }
    }

    public abstract class Detector : Java.Lang.Object
    {
        /// <summary>
        /// Always true here; in Play Services it stays false until the detector's native parts are
        /// ready on the device.
        /// </summary>
        public virtual bool IsOperational => true;

        public abstract SparseArray Detect(Frame frame);

        public interface IProcessor
        {
            void ReceiveDetections(Detections detections);

            void Release();
        }

        public class Detections : Java.Lang.Object
        {
            public Detections(SparseArray detectedItems)
            {
                DetectedItems = detectedItems;
            }

            public SparseArray DetectedItems { get; }
        }
    }

    public abstract class Tracker : Java.Lang.Object
    {
        public virtual void OnNewItem(int id, Java.Lang.Object? item)
        {
        }

        public virtual void OnUpdate(Detector.Detections? detections, Java.Lang.Object? item)
        {
        }
    }

    public class MultiProcessor : Java.Lang.Object
    {
        public interface IFactory
        {
            Tracker? Create(Java.Lang.Object? item);
        }
    }

    public class MultiDetector : Detector
    {
        private readonly List<Detector> _detectors;

        private MultiDetector(List<Detector> detectors)
        {
            _detectors = detectors;
        }

        public override SparseArray Detect(Frame frame)
        {
            var result = new SparseArray();
            foreach (var detector in _detectors)
            {
                var found = detector.Detect(frame);
                for (var i = 0; i < found.Size(); i++)
                    result.Append(result.Size(), found.ValueAt(i)!);
            }
            return result;
        }

        public class Builder
        {
            private readonly List<Detector> _detectors = new List<Detector>();

            public Builder Add(Detector detector)
            {
                _detectors.Add(detector);
                return this;
            }

            public MultiDetector Build() => new MultiDetector(_detectors);
        }
    }
}

namespace Android.Gms.Vision.Barcodes
{
    public class Barcode : Java.Lang.Object
    {
        public Barcode(string displayValue, Point[] cornerPoints)
        {
            DisplayValue = displayValue;
            CornerPoints = cornerPoints;
        }

        public string DisplayValue { get; }
        public Point[] CornerPoints { get; }

        public override string ToString() => DisplayValue;
    }

    public class BarcodeDetector : Detector
    {
        public override SparseArray Detect(Frame frame)
        {
            var source = new PlanarYUVLuminanceSource(frame.Data, frame.Width, frame.Height, 0, 0, frame.Width, frame.Height, false);
            var reader = new BarcodeReaderGeneric { Options = { TryHarder = true } };
            var result = new SparseArray();
            foreach (var found in reader.DecodeMultiple(source) ?? new Result[0])
            {
                var xs = found.ResultPoints.Select(p => (int)p.X).ToList();
                var ys = found.ResultPoints.Select(p => (int)p.Y).ToList();
                var (left, top, right, bottom) = (xs.Min(), ys.Min(), xs.Max(), ys.Max());
                // Corners are the axis-aligned box around the reader's result points, not the
                // code's own tilted corners.
                result.Append(result.Size(), new Barcode(found.Text, new[] { new Point(left, top), new Point(left, bottom), new Point(right, bottom), new Point(right, top) }));
            }
            return result;
        }

        public class Builder
        {
            public Builder(Context context)
            {
            }

            public BarcodeDetector Build() => new BarcodeDetector();
        }
    }
}

namespace Android.Gms.Vision.Texts
{
    public class TextBlock : Java.Lang.Object
    {
        public TextBlock(string value, Point[] cornerPoints)
        {
            Value = value;
            _cornerPoints = cornerPoints;
        }

        private readonly Point[] _cornerPoints;

        public string Value { get; }

        public Point[] GetCornerPoints() => _cornerPoints;
    }

    public class TextRecognizer : Detector
    {
        private static readonly Lazy<RapidOcr> Ocr = new Lazy<RapidOcr>(() =>
        {
            var folder = Path.Combine(AppContext.BaseDirectory, RapidOcr.ModelsFolderName, RapidOcr.ModelsVersion);
            var ocr = new RapidOcr();
            ocr.InitModels(Path.Combine(folder, RapidOcr.DefaultDetModelPath), Path.Combine(folder, RapidOcr.DefaultClsModelPath),
                Path.Combine(folder, RapidOcr.DefaultRecModelPath), Path.Combine(folder, RapidOcr.DefaultKeysFilePath), 0);
            return ocr;
        });

        public override SparseArray Detect(Frame frame)
        {
            using var bitmap = new SKBitmap(new SKImageInfo(frame.Width, frame.Height, SKColorType.Gray8, SKAlphaType.Opaque));
            Marshal.Copy(frame.Data, 0, bitmap.GetPixels(), frame.Width * frame.Height);
            OcrResult found;
            lock (Ocr)
                found = Ocr.Value.Detect(bitmap, RapidOcrOptions.Default);
            var result = new SparseArray();
            foreach (var block in found.TextBlocks)
                result.Append(result.Size(), new TextBlock(block.Text, block.BoxPoints.Select(p => new Point(p.X, p.Y)).ToArray()));
            return result;
        }

        public class Builder
        {
            public Builder(Context context)
            {
            }

            public TextRecognizer Build() => new TextRecognizer();
        }
    }
}

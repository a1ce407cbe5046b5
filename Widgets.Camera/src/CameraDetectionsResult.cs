using System.Collections.Generic;
using System.Linq;
using Widgets.Core;

namespace Widgets.Camera
{
    /// <summary>
    /// This is the detection result of camera located under the <see cref="CameraScannerWidget"/>
    /// </summary>
    public class CameraDetectionsResult
    {
        /// <summary>
        /// The width of the rendered camera view
        /// </summary>
        public readonly int CameraWidth;
        /// <summary>
        /// The height of the rendered camera view
        /// </summary>
        public readonly int CameraHeight;
        /// <summary>
        /// The recognized text blocks (one block can be multiple lines of text)
        /// </summary>
        public readonly TextBlock[] TextBlocks;
        /// <summary>
        /// The recognized barcodes (if any) of the result
        /// </summary>
        public readonly Barcode[] Barcodes;
        /// <summary>
        /// This is the look detection on the camera
        /// </summary>
        /// <param name="cameraWidth">The width of the rendered camera view</param>
        /// <param name="cameraHeight">The height of the rendered camera view</param>
        /// <param name="textBlocks">The recognized text blocks (one block can be multiple lines of text)</param>
        /// <param name="barcodes">The recognized barcodes (if any) of the result</param>
        public CameraDetectionsResult(int cameraWidth, int cameraHeight, IEnumerable<TextBlock> textBlocks,IEnumerable<Barcode> barcodes)
        {
            CameraWidth = cameraWidth;
            CameraHeight = cameraHeight;
            TextBlocks = textBlocks.ToArray();
            Barcodes = barcodes.ToArray();
        }
        /// <summary>
        /// This is a text block found on the image
        /// </summary>
        public class TextBlock
        {
            /// <summary>
            /// This is the value (text) of the detection.
            /// </summary>
            public readonly string Text;
            /// <summary>
            /// The left-top location of the text. The location also represents point-0 of the detection-text.
            /// </summary>
            public readonly Vector2 P1;
            /// <summary>
            /// The left-bottom location of the text.
            /// </summary>
            public readonly Vector2 P2;
            /// <summary>
            /// The right-bottom location of the text.
            /// </summary>
            public readonly Vector2 P3;
            /// <summary>
            /// The right-top location of the text. 
            /// </summary>
            public readonly Vector2 P4;
            /// <summary>
            /// This is a detection block of text found on the image
            /// </summary>
            /// <param name="text">This is the value (text) of the detection.</param>
            /// <param name="p1">The left-top location of the text. The location also represents point-0 of the detection-text.</param>
            /// <param name="p2">The left-bottom location of the text.</param>
            /// <param name="p3">The right-bottom location of the text.</param>
            /// <param name="p4">The right-top location of the text.</param>
            public TextBlock(string text,Vector2 p1,Vector2 p2,Vector2 p3,Vector2 p4)
            {
                Text = text;
                P1 = p1;
                P2 = p2;
                P3 = p3;
                P4 = p4;
            }
            /// <summary>
            /// This is a detection block of text found on the image
            /// </summary>
            /// <param name="text">This is the value (text) of the detection.</param>
            /// <param name="corners">The locations of the text in order of LEFT-TOP,LEFT-BOTTOM,RIGHT-BOTTOM,RIGHT-TOP.</param>
            public TextBlock(string text, Vector2[] corners) : this(text, corners[0], corners[1], corners[2], corners[3])
            {
            }
        }
        /// <summary>
        /// A barcode extracted by the camera detection.
        /// </summary>
        public class Barcode
        {
            /// <summary>
            /// The value in the barcode.
            /// </summary>
            public readonly string Value;
            /// <summary>
            /// The left-top location of the text. The location also represents point-0 of the detection-text.
            /// </summary>
            public readonly Vector2 P1;
            /// <summary>
            /// The left-bottom location of the text.
            /// </summary>
            public readonly Vector2 P2;
            /// <summary>
            /// The right-bottom location of the text.
            /// </summary>
            public readonly Vector2 P3;
            /// <summary>
            /// The right-top location of the text. 
            /// </summary>
            public readonly Vector2 P4;
            /// <summary>
            /// This is a detection block of text found on the image
            /// </summary>
            /// <param name="value">The value in the barcode.</param>
            /// <param name="p1">The left-top location of the text. The location also represents point-0 of the detection-text.</param>
            /// <param name="p2">The left-bottom location of the text.</param>
            /// <param name="p3">The right-bottom location of the text.</param>
            /// <param name="p4">The right-top location of the text.</param>
            public Barcode(string value, Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
            {
                Value = value;
                P1 = p1;
                P2 = p2;
                P3 = p3;
                P4 = p4;
            }
            /// <summary>
            /// This is a detection block of text found on the image
            /// </summary>
            /// <param name="value">The value in the barcode.</param>
            /// <param name="corners">The locations of the text in order of LEFT-TOP,LEFT-BOTTOM,RIGHT-BOTTOM,RIGHT-TOP.</param>
            public Barcode(string value, Vector2[] corners) : this(value, corners[0], corners[1], corners[2], corners[3])
            {
            }
        }
    }
}

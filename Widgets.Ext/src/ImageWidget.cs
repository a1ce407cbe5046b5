/*
 * Draws a single image inside the widget's bounds in one of several fit modes. Inner modes scale
 * the image to fit inside the box while keeping its aspect ratio. Outer modes scale it to cover
 * the box, which can overflow. Stretch ignores the aspect ratio. Setting the image or the mode
 * triggers a redraw.
 */
using System.Collections.Generic;
using Widgets.Core;

namespace Widgets.Ext
{
	public class ImageWidget : CanvasWidget
	{
		private IImage _image;
		private ImageAlignment _imageAlignment;

		public IImage Image
		{
			get => _image;
			set
			{
				_image = value;
				InvalidateVisual();
			}
		}

		public ImageAlignment ImageAlignment
		{
			get => _imageAlignment;
			set
			{
				_imageAlignment = value;
				InvalidateVisual();
			}
		}

		public override IEnumerable<AVisualUnit> OnVisual(double width, double height)
		{
			if (Image == null)
			{
				yield break;
			}
			double x, y, w, h;
			switch (ImageAlignment)
			{
				// The smaller of the two axis ratios makes the image fit inside the box. For
				// example, a 200 by 100 box and a 400 by 400 image give ratios 0.5 and 0.25. The
				// ratio 0.25 is used, so the image is drawn at 100 by 100 at (50, 0).
				case ImageAlignment.InnerCenter:
					var innerCenterW = width / Image.PixelWidth;
					var innerCenterH = height / Image.PixelHeight;
					var innerCenterU = innerCenterW > innerCenterH ? innerCenterH : innerCenterW;
					w = Image.PixelWidth * innerCenterU;
					h = Image.PixelHeight * innerCenterU;
					x = width / 2 - w / 2;
					y = height / 2 - h / 2;
					break;
				case ImageAlignment.InnerBottom:
					var innerBottomW = width / Image.PixelWidth;
					var innerBottomH = height / Image.PixelHeight;
					var innerBottomU = innerBottomW > innerBottomH ? innerBottomH : innerBottomW;
					w = Image.PixelWidth * innerBottomU;
					h = Image.PixelHeight * innerBottomU;
					x = width / 2 - w / 2;
					// Same as InnerCenter, except the image rests on the bottom edge.
					y = height - h;
					break;
				case ImageAlignment.OuterCenter:
					var outerCenterW = width / Image.PixelWidth;
					var outerCenterH = height / Image.PixelHeight;
					// The larger ratio makes the image cover the box. In the 200 by 100 example,
					// 0.5 gives 200 by 200 at (0, -50), cropping the top and bottom equally.
					var outerCenterU = outerCenterW > outerCenterH ? outerCenterW : outerCenterH;
					w = Image.PixelWidth * outerCenterU;
					h = Image.PixelHeight * outerCenterU;
					x = width / 2 - w / 2;
					y = height / 2 - h / 2;
					break;
				case ImageAlignment.OuterBottom:
					var outerBottomW = width / Image.PixelWidth;
					var outerBottomH = height / Image.PixelHeight;
					var outerBottomU = outerBottomW > outerBottomH ? outerBottomW : outerBottomH;
					w = Image.PixelWidth * outerBottomU;
					h = Image.PixelHeight * outerBottomU;
					x = width / 2 - w / 2;
					// Bottom-aligned cover: in the 200 by 100 example, y = -100, so all the
					// overflow is at the top.
					y = height - h;
					break;
				case ImageAlignment.Stretch:
				default:
					x = 0;
					y = 0;
					w = width;
					h = height;
					break;
			}

			yield return new ImageUnit() { X = x, Y = y, Width = w, Height = h, Image = Image };
		}
	}
}

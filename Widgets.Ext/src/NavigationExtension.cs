/*
 * Holds a pan offset (X, Y) and a zoom Scale for a view onto content. It raises Changed after
 * moving, zooming at a point, or fitting a region to the centre of the screen. Screen coordinates
 * relate to content coordinates as X + contentX × Scale. Scale is kept between 0.01 and 10.
 * ChangeScreenSize should be called before FitAtCenter, because fitting divides by the stored
 * screen size. ChangeScreenSize itself does not raise Changed.
 */
using System;
using Widgets.Core;

namespace Widgets.Ext
{
	public class NavigationExtension
	{
		public float X { get; private set; } = 0f;
		public float Y { get; private set; } = 0f;
		public float Scale { get; private set; } = 1f;
		public float ScreenWidth { get; private set; }
		public float ScreenHeight { get; private set; }

		public event Action Changed;

		private readonly float _minScale = 0.01f;
		private readonly float _maxScale = 10.0f;

		public void ChangeScreenSize(float screenWidth, float screenHeight)
		{
			ScreenWidth = screenWidth;
			ScreenHeight = screenHeight;
		}

		public void Move(float offsetX, float offsetY)
		{
			X += offsetX;
			Y += offsetY;

			Changed?.Invoke();
		}

		public void ScaleUp(float x, float y)
		{
			// Each step zooms by 5%. ScaleDown uses the reciprocal, so one step up followed by one
			// step down returns to the same scale unless the clamp intervened.
			ScaleInternal(1.05f, x, y);
		}

		public void ScaleDown(float x, float y)
		{
			ScaleInternal(1f / 1.05f, x, y);
		}

		private void ScaleAtCenter(Rectangle2 bounds, float scale)
		{
			scale = Math.Min(Math.Max(scale, _minScale), _maxScale);
			// Places the centre of bounds, scaled, at the centre of the screen.
			var contentPoint = new Vector2(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f) * scale;
			var canvasPoint = new Vector2(ScreenWidth / 2f, ScreenHeight / 2f);
			Scale = scale;
			X = canvasPoint.X - contentPoint.X;
			Y = canvasPoint.Y - contentPoint.Y;
			Changed?.Invoke();
		}

		public void FitAtCenter(float x, float y, float width, float height)
		{
		    var scaleWidth = ScreenWidth / width;
		    var scaleHeight = ScreenHeight / height;
		    // Uses the tighter of the two ratios so the whole region fits. For example, an 800 by
		    // 600 screen and a 400 by 100 region give 2 and 6, so the scale is 2.
		    var scale = Math.Min(scaleWidth, scaleHeight);
			ScaleAtCenter((x, y, width, height), scale);
		}

		private void ScaleInternal(float scaleMultiplier, float pointX, float pointY)
		{
			var scale = Scale;
			var newScale = Math.Min(Math.Max(scale * scaleMultiplier, _minScale), _maxScale);
			// Keeps the content under (pointX, pointY) fixed on the screen. For example, with X =
			// 0, Scale = 1 and pointX = 100, scaling up gives newScale 1.05 and a ratio of -0.05,
			// so newX = -5. The content point at 100 is then drawn at -5 + 100 × 1.05 = 100.
			var scaleRatio = 1f - newScale / scale;
			var newX = X + (pointX - X) * scaleRatio;
			var newY = Y + (pointY - Y) * scaleRatio;
			Scale = newScale;
			X = newX;
			Y = newY;
			Changed?.Invoke();
		}
	}
}

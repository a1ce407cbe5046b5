/*
 * A clickable widget built from four children: a border, a second border used as a press
 * highlight, a text widget and an image widget. Text, font and alignment properties pass straight
 * through to the text widget. The Border* styled values are forwarded to the borders through
 * subscriptions. UpdateWidgets decides which children are shown, based on whether text and an icon
 * are present, and runs again whenever Text or Icon changes. Press feedback and the click come
 * from a DefaultButtonGesture whose callbacks show or hide the highlight border and invoke
 * ClickAction.
 */
using System;
using Widgets.Core;

namespace Widgets.Ext
{
	public class ButtonWidget : OverflowWidget
	{
		protected override bool PropogateTheme => false;
		private readonly TextWidget _textWidget;
		private readonly ImageWidget _imageWidget;
		private readonly BorderWidget _border;
		private readonly BorderWidget _animationBorder;
		/// <summary>
		/// Called on each completed click. It may stay null, in which case a click does nothing.
		/// </summary>
		public Action ClickAction;
		public string Text
		{
			get => _textWidget.Text;
			set
			{
				_textWidget.Text = value;
				UpdateWidgets();
			}
		}

		/// <summary>
		/// Exposes the text widget's own styled value, so a style for ButtonWidget can set the text
		/// colour through this property.
		/// </summary>
		public StyledBindableValue<RgbaColor> TextColorValue => _textWidget.TextColorValue;
		public RgbaColor TextColor
		{
			get => _textWidget.TextColor;
			set => _textWidget.TextColor = value;
		}

		public StyledBindableValue<float> TextSizeValue => _textWidget.TextSizeValue;
		public float TextSize
		{
			get => _textWidget.TextSize;
			set => _textWidget.TextSize = value;
		}

		public StyledBindableValue<IFont> FontValue => _textWidget.FontValue;
		public IFont Font
		{
			get => _textWidget.Font;
			set => _textWidget.Font = value;
		}

		public TextAlignment HorizontalTextAlignment
		{
			get => _textWidget.HorizontalTextAlignment;
			set => _textWidget.HorizontalTextAlignment = value;
		}

		public TextAlignment VerticalTextAlignment
		{
			get => _textWidget.VerticalTextAlignment;
			set => _textWidget.VerticalTextAlignment = value;
		}

		public IImage Icon
		{
			get => _imageWidget.Image;
			set
			{ 
				_imageWidget.Image = value;
				UpdateWidgets();
			}
		}

		/// <summary>
		/// Setting a size also forces the icon to be centered, then lays the button out again.
		/// </summary>
		public Vector2 IconSize
		{
			get => _imageWidget.Size;
			set
			{
				_imageWidget.Size = value;
				_imageWidget.HorizontalAlignment = Alignment.Center;
				_imageWidget.VerticalAlignment = Alignment.Center;
				Layout();
			}
		}

		/// <summary>
		/// The Border* values only reach the child borders through the subscriptions set up in the
		/// constructor.
		/// </summary>
		public readonly StyledBindableValue<double> BorderStrokeThicknessValue = new StyledBindableValue<double>(0);			
		public double BorderStrokeThickness
		{
			get => BorderStrokeThicknessValue.Value;
			set => BorderStrokeThicknessValue.Value = value;
		}

		public readonly StyledBindableValue<RgbaColor> BorderStrokeColorValue = new StyledBindableValue<RgbaColor>((0, 0, 0, 0));
		public RgbaColor BorderStrokeColor
		{
			get => BorderStrokeColorValue.Value;
			set => BorderStrokeColorValue.Value = value;
		}

		public readonly StyledBindableValue<RgbaColor> BorderFillColorValue = new StyledBindableValue<RgbaColor>((0, 0, 0, 0));
		public RgbaColor BorderFillColor
		{
			get => BorderFillColorValue.Value;
			set => BorderFillColorValue.Value = value;
		}

		public readonly StyledBindableValue<double> BorderRadiusValue = new StyledBindableValue<double>(0);
		public double BorderRadius
		{
			get => BorderRadiusValue.Value;
			set => BorderRadiusValue.Value = value;
		}

		public ButtonWidget()
		{
			// These lambdas read _animationBorder and _textWidget, which are assigned further
			// down. That works because the lambdas run only when the gesture fires, after
			// construction.
			Gestures.Add(new DefaultButtonGesture(this)
			{
				AnimateDown = () =>
				{
					// The highlight uses the current text colour at alpha 32, so it follows
					// whatever text colour is set when the press starts.
					_animationBorder.FillColor = _textWidget.TextColor.WithAlpha(32);
					_animationBorder.Visible = true;
				},
				AnimateUp = () =>
				{
					_animationBorder.FillColor = 0u;
					_animationBorder.Visible = false;
				},
				Click = () =>
				{
					ClickAction?.Invoke();
				}
			});
			_border = new BorderWidget();
			_animationBorder = new BorderWidget();
			_textWidget = new TextWidget()
			{
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
			};
			_imageWidget = new ImageWidget
			{
				ImageAlignment = ImageAlignment.InnerCenter
			};
			// The radius goes to both borders so the press highlight has the same outline as the
			// visible border.
			BorderRadiusValue.Subscribe(v => { _border.Radius = _animationBorder.Radius = v; });
			BorderFillColorValue.Subscribe(v => { _border.FillColor = v; } );
			BorderStrokeColorValue.Subscribe(v => { _border.StrokeColor = v; } );
			BorderStrokeThicknessValue.Subscribe(v => { _border.StrokeThickness = v; } );
			// Builds the initial child list: both borders, since text and image start out empty.
			UpdateWidgets();
		}

		/// <summary>
		/// The two borders always come first in the child list. The text widget and image widget
		/// are added only when they have content. For example, an icon with empty text gives
		/// (border, highlight, image).
		/// </summary>
		private void UpdateWidgets()
		{
			if (string.IsNullOrEmpty(_textWidget.Text))
			{
				if (_imageWidget.Image == null)
				{
					Widgets = (_border, _animationBorder);
				}
				else
				{
					Widgets = (_border, _animationBorder, _imageWidget);
				}
			}
			else
			{
				if (_imageWidget.Image == null)
				{
					Widgets = (_border, _animationBorder, _textWidget);
				}
				else
				{
					Widgets = (_border, _animationBorder, _textWidget, _imageWidget);
				}
			}
		}
	}
}

/*
 * A leaf widget that holds text and its look. Every property, including the text itself, is a
 * StyledBindableValue, whereas the entry widgets keep text as a plain value. Text starts centered
 * on both axes, single-line and not ellipsized, at size 16 in black.
 */
using System.Collections.Generic;

namespace Widgets.Core
{
    public class TextWidget : AWidget
    {
        public string Text
        {
            get => TextValue.Value;
            set => TextValue.Value = value;
        }

        public RgbaColor TextColor
        {
            get => TextColorValue.Value;
            set => TextColorValue.Value = value;
        }

        public float TextSize
        {
            get => TextSizeValue.Value;
            set => TextSizeValue.Value = value;
        }

        public IFont Font
        {
            get => FontValue.Value;
            set => FontValue.Value = value;
        }

        /// <summary>
        /// Uses TextAlignment values, which are separate from the Alignment used for the widget's
        /// own HorizontalAlignment and VerticalAlignment.
        /// </summary>
        public TextAlignment HorizontalTextAlignment
        {
            get => HorizontalTextAlignmentValue.Value;
            set => HorizontalTextAlignmentValue.Value = value;
        }

        public TextAlignment VerticalTextAlignment
        {
            get => VerticalTextAlignmentValue.Value;
            set => VerticalTextAlignmentValue.Value = value;
        }

        public bool Multiline
        {
            get => MultilineValue.Value;
            set => MultilineValue.Value = value;
        }

        public bool Ellipsize
        {
            get => EllipsizeValue.Value;
            set => EllipsizeValue.Value = value;
        }

        public readonly StyledBindableValue<string> TextValue = new StyledBindableValue<string>();
        public readonly StyledBindableValue<RgbaColor> TextColorValue = new StyledBindableValue<RgbaColor>(RgbaColors.Black);
        public readonly StyledBindableValue<float> TextSizeValue = new StyledBindableValue<float>(16);
        public readonly StyledBindableValue<IFont> FontValue = new StyledBindableValue<IFont>();
        /// <summary>
        /// Both axes default to Center, so text stays centered until changed.
        /// </summary>
        public readonly StyledBindableValue<TextAlignment> HorizontalTextAlignmentValue = new StyledBindableValue<TextAlignment>(TextAlignment.Center);
        public readonly StyledBindableValue<TextAlignment> VerticalTextAlignmentValue = new StyledBindableValue<TextAlignment>(TextAlignment.Center);
        public readonly StyledBindableValue<bool> MultilineValue = new StyledBindableValue<bool>(false);
        public readonly StyledBindableValue<bool> EllipsizeValue = new StyledBindableValue<bool>(false);

        /// <summary>
        /// Returns a new empty array on each call. The widget has no children and stops theme
        /// propagation.
        /// </summary>
        public override IEnumerable<AWidget> InnerWidgets => new AWidget[0];
        protected override bool PropogateTheme => false;

        /// <summary>
        /// Unlike the entry widgets, the string does not include the text itself.
        /// </summary>
        public override string ToString() => $"TextWidget(): {base.ToString()}";
    }
}

/*
 * A multiline text entry with the same hint, text, styled size, color, font and focus callbacks as
 * the single-line entry, and an input type. It has no accept or cancel callbacks.
 */
using System.Collections.Generic;

namespace Widgets.Core
{
    public class TextMultilineInputWidget : AWidget
    {
        public string Hint
        {
            get => HintValue.Value;
            set => HintValue.Value = value;
        }

        public string Text
        {
            get => TextValue.Value;
            set => TextValue.Value = value;
        }

        public float TextSize
        {
            get => TextSizeValue.Value;
            set => TextSizeValue.Value = value;
        }

        public RgbaColor TextColor
        {
            get => TextColorValue.Value;
            set => TextColorValue.Value = value;
        }

        public IFont Font
        {
            get => FontValue.Value;
            set => FontValue.Value = value;
        }

        public TextInputWidget.InputTypes InputType
        {
            get => InputTypeValue.Value;
            set => InputTypeValue.Value = value;
        }

        public readonly BindableValue<string> HintValue = new BindableValue<string>();
        public readonly BindableValue<string> TextValue = new BindableValue<string>();
        /// <summary>
        /// The starting values are size 16 and black text; the font has no default.
        /// </summary>
        public readonly StyledBindableValue<float> TextSizeValue = new StyledBindableValue<float>(16);
        public readonly StyledBindableValue<RgbaColor> TextColorValue = new StyledBindableValue<RgbaColor>(RgbaColors.Black);
        public readonly StyledBindableValue<IFont> FontValue = new StyledBindableValue<IFont>();
        public readonly BindableValue<TextInputWidget.InputTypes> InputTypeValue = new BindableValue<TextInputWidget.InputTypes>(TextInputWidget.InputTypes.Normal);

        public readonly BindableCallback RequestFocus = new BindableCallback();
        public readonly BindableCallback ClearFocus = new BindableCallback();
        public readonly BindableCallback SelectAll = new BindableCallback();

        /// <summary>
        /// No children and no theme propagation, so a theme reaches only this widget.
        /// </summary>
        public override IEnumerable<AWidget> InnerWidgets => new AWidget[0];
        protected override bool PropogateTheme => false;

        /// <summary>
        /// Shows the current text inline; a null text prints as nothing.
        /// </summary>
        public override string ToString() => $"TextMultilineInputWidget({Text}): {base.ToString()}";
    }
}

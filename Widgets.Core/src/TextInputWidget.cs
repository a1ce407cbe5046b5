/*
 * A single-line text entry leaf. Hint, text and input type are plain bindable values. Text size,
 * color and font use styled values, with defaults of 16, black and none. Focus, select-all, accept
 * and cancel are BindableCallback fields rather than methods.
 */
using System.Collections.Generic;

namespace Widgets.Core
{
    public class TextInputWidget : AWidget
    {
        /// <summary>
        /// Sets how the entry's text is treated; the widget starts at Normal.
        /// </summary>
        public enum InputTypes
        {
            Normal,
            Password,
            Numeric,
            Email,
        }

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

        public InputTypes InputType
        {
            get => InputTypeValue.Value;
            set => InputTypeValue.Value = value;
        }

        public readonly BindableValue<string> HintValue = new BindableValue<string>();
        public readonly BindableValue<string> TextValue = new BindableValue<string>();
        public readonly StyledBindableValue<float> TextSizeValue = new StyledBindableValue<float>(16);
        public readonly StyledBindableValue<RgbaColor> TextColorValue = new StyledBindableValue<RgbaColor>(RgbaColors.Black);
        public readonly StyledBindableValue<IFont> FontValue = new StyledBindableValue<IFont>();
        public readonly BindableValue<InputTypes> InputTypeValue = new BindableValue<InputTypes>(InputTypes.Normal);
        /// <summary>
        /// Accept and cancel callbacks exist only on this single-line widget, not on the multiline
        /// one.
        /// </summary>
        public readonly BindableCallback EditAccepted = new BindableCallback();
        public readonly BindableCallback EditCancelled = new BindableCallback();

        public readonly BindableCallback RequestFocus = new BindableCallback();
        public readonly BindableCallback ClearFocus = new BindableCallback();
        public readonly BindableCallback SelectAll = new BindableCallback();

        /// <summary>
        /// Returns a new empty array on each call. With no children and PropogateTheme false, a
        /// theme change applies only to this widget.
        /// </summary>
        public override IEnumerable<AWidget> InnerWidgets => new AWidget[0];
        protected override bool PropogateTheme => false;

        /// <summary>
        /// Text is null until set, and a null value prints as an empty part.
        /// </summary>
        public override string ToString() => $"TextInputWidget({Text}): {base.ToString()}";
    }
}

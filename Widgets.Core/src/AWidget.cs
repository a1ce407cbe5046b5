/*
 * Holds a widget's layout and appearance state in public bindable fields, with plain properties
 * that read and write through them. Changing either the theme or the style id applies the theme to
 * this widget. Then, if the subclass allows it, the same theme is assigned to each inner widget.
 * That widget's own handler repeats the step further down the tree.
 */
using System.Collections.Generic;

namespace Widgets.Core
{
    public abstract class AWidget
    {
        public ITheme Theme
        {
            get => ThemeValue.Value;
            set => ThemeValue.Value = value;
        }

        public string StyleId
        {
            get => StyleIdValue.Value;
            set => StyleIdValue.Value = value;
        }

        public string Id { get; set; }

        public bool Visible
        {
            get => VisibleValue.Value;
            set => VisibleValue.Value = value;
        }

        public Vector2 Position
        {
            get => PositionValue.Value;
            set => PositionValue.Value = value;
        }
        public float X
        {
            get => PositionValue.Value.X;
            // X and Y replace the whole position pair, so PositionValue is assigned on every
            // single-axis change. Width and Height do the same on SizeValue: setting Width to 100
            // on (40, 20) stores (100, 20).
            set => PositionValue.Value = (value, PositionValue.Value.Y);
        }
        public float Y
        {
            get => PositionValue.Value.Y;
            set => PositionValue.Value = (PositionValue.Value.X, value);
        }

        public Vector2 Size
        {
            get => SizeValue.Value;
            set => SizeValue.Value = value;
        }
        public float Width
        {
            get => SizeValue.Value.X;
            set => SizeValue.Value = (value, SizeValue.Value.Y);
        }
        public float Height
        {
            get => SizeValue.Value.Y;
            set => SizeValue.Value = (SizeValue.Value.X, value);
        }

        public Thickness Margin
        {
            get => MarginValue.Value;
            set => MarginValue.Value = value;
        }

        public Alignment HorizontalAlignment
        {
            get => HorizontalOptionsValue.Value;
            set => HorizontalOptionsValue.Value = value;
        }

        public Alignment VerticalAlignment
        {
            get => VerticalOptionsValue.Value;
            set => VerticalOptionsValue.Value = value;
        }

        public readonly BindableValue<ITheme> ThemeValue = new BindableValue<ITheme>();
        public readonly BindableValue<string> StyleIdValue = new BindableValue<string>();
        /// <summary>
        /// Visibility starts true, so a new widget is visible until set otherwise.
        /// </summary>
        public readonly BindableValue<bool> VisibleValue = new BindableValue<bool>(true);

        public readonly BindableValue<Vector2> PositionValue = new BindableValue<Vector2>();
        public readonly BindableValue<Vector2> SizeValue = new BindableValue<Vector2>();
        public readonly BindableValue<Thickness> MarginValue = new BindableValue<Thickness>(0f);
        public readonly BindableValue<Alignment> HorizontalOptionsValue = new BindableValue<Alignment>(Alignment.Default);
        public readonly BindableValue<Alignment> VerticalOptionsValue = new BindableValue<Alignment>(Alignment.Default);

        public AWidget()
        {
            StyleIdValue.Changed += OnThemeChanged;
            ThemeValue.Changed += OnThemeChanged;
        }

        public override string ToString() => $"AWidget('{Id}', {Position.X}, {Position.Y}, {Size.X}, {Size.Y})";

        /// <summary>
        /// A null theme skips Apply but is still pushed down, so clearing a parent's theme also
        /// clears the themes of its inner widgets.
        /// </summary>
        private void OnThemeChanged()
        {
            Theme?.Apply(this, StyleIdValue.Value);
            PropogateThemeToInnerWidgets();
        }

        public abstract IEnumerable<AWidget> InnerWidgets { get; }
        protected abstract bool PropogateTheme { get; }
        /// <summary>
        /// Does nothing when PropogateTheme is false. Containers also call it when their child list
        /// changes, so children added later still receive the theme.
        /// </summary>
        protected void PropogateThemeToInnerWidgets()
        {
            if (PropogateTheme)
            {
                foreach (var widget in InnerWidgets)
                {
                    widget.Theme = Theme;
                }
            }
        }
    }
}

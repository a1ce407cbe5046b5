/*
 * Wraps a single content widget. Whenever the position, size or content changes, the content is
 * pinned at (0, 0) and its width is set to this widget's width minus ScrollBarSize. The content's
 * height is left alone.
 */
using System.Collections.Generic;

namespace Widgets.Core
{
    public class ScrollWidget : AWidget
    {
        public static int ScrollBarSize = 17;

        public AWidget Content
        {
            get => ContentValue.Value;
            set => ContentValue.Value = value;
        }

        public readonly BindableValue<AWidget> ContentValue = new BindableValue<AWidget>();
        public readonly BindableValue<float> ScrollYValue = new BindableValue<float>(0);

        public override IEnumerable<AWidget> InnerWidgets => (ContentValue.Value != null) ? new[] { ContentValue.Value } : new AWidget[0];

        public ScrollWidget()
        {
            PositionValue.Changed += OnPositionChanged;
            SizeValue.Changed += OnPositionChanged;
            ContentValue.Changed += OnContentChanged;
        }

        private void OnContentChanged()
        {
            // The base class pushes the theme only when the theme changes, so new content receives
            // the current theme here.
            OnPositionChanged();
            if (Content != null)
            {
                Content.Theme = Theme;
            }
        }

        private void OnPositionChanged()
        {
            if (Content == null) return;
            Content.X = 0;
            Content.Y = 0;
            // Example: a width of 300 gives a content width of 283 with the default bar size of
            // 17.
            Content.Width = Width - ScrollBarSize;
        }

        public override string ToString() => $"ScrollWidget(): {base.ToString()}";
        protected override bool PropogateTheme => true;
    }
}

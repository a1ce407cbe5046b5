/*
 * The root of a window: it holds one content widget and sizes it to the window size minus the
 * content's margin. Layout runs again whenever the content or the size changes. Title, safe area,
 * closed state and window state are only stored here.
 */
namespace Widgets.Core
{
    public class RootWidget
    {
        public enum WindowState
        {
            Unknown,
            Active,
            Inactive,
            Minimized,
        }

        public RootWidget()
        {
            ContentValue.Changed += Layout;
            SizeValue.Changed += Layout;
        }

        public AWidget Content
        {
            get => ContentValue.Value;
            set => ContentValue.Value = value;
        }

        public Vector2 Size
        {
            get => SizeValue.Value;
            set => SizeValue.Value = value;
        }

        public Thickness SafeArea => SafeAreaValue.Value;

        public bool IsClosed => IsClosedValue.Value;

        public void Layout()
        {
            var content = Content;
            var (width, height) = Size;
            // With no content, or a zero width or height, the content is left where it is.
            if (content != null && width != 0 && height != 0)
            {
                // Example: size (800, 600) and margin Left 10, Top 20, Horizontal 30, Vertical 40
                // place the content at (10, 20) with size 770 by 560.
                var margin = content.Margin;
                content.X = margin.Left;
                content.Y = margin.Top;
                content.Width = width - margin.Horizontal;
                content.Height = height - margin.Vertical;
            }
        }

        public readonly BindableValue<AWidget> ContentValue = new BindableValue<AWidget>();
        public readonly BindableValue<string> TitleValue = new BindableValue<string>();
        public readonly BindableValue<Vector2> SizeValue = new BindableValue<Vector2>();
        public readonly BindableValue<Thickness> SafeAreaValue = new BindableValue<Thickness>(0f);
        public readonly BindableValue<bool> IsClosedValue = new BindableValue<bool>(false);
        public readonly BindableValue<WindowState> WindowStateValue = new BindableValue<WindowState>(WindowState.Unknown);
        public readonly BindableCallback CloseCallback = new BindableCallback();
    }
}

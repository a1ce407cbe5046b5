/*
 * Stand-in for Android.Views: an in-memory view tree. Sizes come from LayoutParameters (or the
 * parent, for MatchParent and for none), positions from SetX and SetY; a size change calls
 * OnSizeChanged. A view is attached while its tree hangs in an activity. Touches go down to the
 * deepest visible view under the point whose OnTouchEvent takes them. Nothing is drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;

namespace Android.Views
{
    /// <summary>
    /// Nothing is measured or drawn here: sizes are set at once from layout parameters or the
    /// parent, where Android runs measure and layout passes.
    /// </summary>
    public class View : Java.Lang.Object
    {
        private ViewGroup.LayoutParams? _layoutParameters;
        private int _width;
        private int _height;
        private float _x;
        private float _y;
        private int _scrollY;

        public View(Context? context)
        {
            Context = context;
        }

        public Context? Context { get; }
        public ViewGroup? Parent { get; internal set; }
        public ViewStates Visibility { get; set; }
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public Drawable? Background { get; set; }
        /// <summary>
        /// Always null, even when attached; Android returns the window's token while the view is
        /// attached.
        /// </summary>
        public IBinder? WindowToken => null;
        public bool IsAttachedToWindow { get; private set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }

        public event EventHandler<KeyEventArgs>? KeyPress;

        public ViewGroup.LayoutParams? LayoutParameters
        {
            get => _layoutParameters;
            set
            {
                _layoutParameters = value;
                Relayout();
            }
        }

        /// <summary>
        /// A WrapContent size is the furthest child edge, with no measuring of content such as
        /// text.
        /// </summary>
        public int Width => _layoutParameters?.Width == ViewGroup.LayoutParams.WrapContent ? (int)WrapSize().X : _width;
        public int Height => _layoutParameters?.Height == ViewGroup.LayoutParams.WrapContent ? (int)WrapSize().Y : _height;

        public int ScrollY
        {
            get => _scrollY;
            set
            {
                var old = _scrollY;
                _scrollY = value;
                if (old != value)
                    OnScrollChanged(0, value, 0, old);
            }
        }

        internal float ScreenX => (Parent?.ScreenX ?? 0) + _x;
        internal float ScreenY => (Parent == null ? 0 : Parent.ScreenY - Parent.ScrollY) + _y;

        public float GetX() => _x;
        public float GetY() => _y;
        public void SetX(float x) => _x = x;
        public void SetY(float y) => _y = y;

        internal void SetSize(int width, int height)
        {
            var (oldWidth, oldHeight) = (_width, _height);
            (_width, _height) = (width, height);
            if (oldWidth != width || oldHeight != height)
                OnSizeChanged(width, height, oldWidth, oldHeight);
            if (this is ViewGroup group)
            {
                foreach (var child in group.Children.ToList())
                    child.Relayout();
            }
        }

        internal void Relayout()
        {
            var p = _layoutParameters;
            int Size(int? wanted, int parent, int own) => wanted >= 0 ? wanted.Value : wanted == ViewGroup.LayoutParams.WrapContent ? own : parent;
            if (Parent != null || p != null)
                SetSize(Size(p?.Width, Parent?.Width ?? 0, _width), Size(p?.Height, Parent?.Height ?? 0, _height));
        }

        protected virtual PointF WrapSize()
        {
            var children = (this as ViewGroup)?.Children ?? new List<View>();
            return new PointF(children.Select(c => c.GetX() + c.Width).DefaultIfEmpty().Max(), children.Select(c => c.GetY() + c.Height).DefaultIfEmpty().Max());
        }

        internal void SetAttached(bool attached)
        {
            if (IsAttachedToWindow == attached)
                return;
            IsAttachedToWindow = attached;
            if (attached)
                OnAttachedToWindow();
            else
                OnDetachedFromWindow();
            foreach (var child in (this as ViewGroup)?.Children.ToList() ?? new List<View>())
                child.SetAttached(attached);
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
            if (AndroidHost.Focused == this)
                AndroidHost.Focused = null;
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (Focusable && e.Action == MotionEventActions.Up)
                RequestFocus();
            return Clickable || Focusable;
        }

        internal View? DispatchDown(float x, float y)
        {
            if (this is ViewGroup group)
            {
                foreach (var child in group.Children.AsEnumerable().Reverse().ToList())
                {
                    var (cx, cy) = (x - child.GetX(), y + ScrollY - child.GetY());
                    if (child.Visibility == ViewStates.Visible && cx >= 0 && cy >= 0 && cx < child.Width && cy < child.Height)
                    {
                        var target = child.DispatchDown(cx, cy);
                        if (target != null)
                            return target;
                    }
                }
            }
            return OnTouchEvent(new MotionEvent(MotionEventActions.Down, x, y)) ? this : null;
        }

        /// <summary>A key press reaches the listener twice, as on Android: key down, then key up.</summary>
        internal void RaiseKeyPress(Keycode keyCode)
        {
            KeyPress?.Invoke(this, new KeyEventArgs(new KeyEvent(KeyEventActions.Down, keyCode)));
            KeyPress?.Invoke(this, new KeyEventArgs(new KeyEvent(KeyEventActions.Up, keyCode)));
        }

        /// <summary>
        /// Queued on the main thread at once, even when detached; Android holds such actions until
        /// the view is attached.
        /// </summary>
        public bool Post(Action action)
        {
            AndroidHost.Post(action);
            return true;
        }

        /// <summary>
        /// Does nothing, so OnDraw is never called.
        /// </summary>
        public void Invalidate()
        {
        }

        public void SetLayerType(LayerType layerType, Paint? paint)
        {
        }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetBackgroundDrawable(Drawable? drawable) => Background = drawable;

        /// <summary>
        /// Padding is ignored, and children do not shift.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        /// <summary>
        /// The listener is dropped, so it never sees touches.
        /// </summary>
        public void SetOnTouchListener(object? listener)
        {
        }

        public bool RequestFocus()
        {
            if (!Focusable)
                return false;
            AndroidHost.Focused = this;
            return true;
        }

        public void ClearFocus()
        {
            if (AndroidHost.Focused == this)
                AndroidHost.Focused = null;
        }

        /// <summary>
        /// The specs are ignored; the measured size is always the WrapSize result.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var size = WrapSize();
            (MeasuredWidth, MeasuredHeight) = ((int)size.X, (int)size.Y);
        }

        public static class MeasureSpec
        {
            /// <summary>
            /// Returns the size alone; Android packs the mode into the top bits.
            /// </summary>
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => size;
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(KeyEvent e)
            {
                Event = e;
            }

            public KeyEvent Event { get; }
            public Keycode KeyCode => Event.KeyCode;
            public bool Handled { get; set; }
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context? context) : base(context)
        {
        }

        public int ChildCount => Children.Count;

        public View? GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;

        public void AddView(View child) => AddView(child, -1);

        public void AddView(View child, int index)
        {
            // Android throws Java's IllegalStateException here; this stub throws
            // InvalidOperationException.
            if (child.Parent != null)
                throw new InvalidOperationException("The specified child already has a parent.");
            Children.Insert(index < 0 ? Children.Count : index, child);
            child.Parent = this;
            child.Relayout();
            child.SetAttached(IsAttachedToWindow);
        }

        public void RemoveView(View child)
        {
            if (!Children.Remove(child))
                return;
            child.Parent = null;
            child.SetAttached(false);
        }

        public void RemoveAllViews()
        {
            foreach (var child in Children.ToList())
                RemoveView(child);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    public interface ISurfaceHolderCallback
    {
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public interface ISurfaceHolder
    {
        void AddCallback(ISurfaceHolderCallback callback);
    }

    /// <summary>Calls its holder's callbacks when attached, sized and detached.</summary>
    public class SurfaceView : View, ISurfaceHolder
    {
        private readonly List<ISurfaceHolderCallback> _callbacks = new List<ISurfaceHolderCallback>();

        public SurfaceView(Context? context) : base(context)
        {
        }

        public ISurfaceHolder? Holder => this;

        public void AddCallback(ISurfaceHolderCallback callback) => _callbacks.Add(callback);

        protected override void OnAttachedToWindow()
        {
            _callbacks.ForEach(c => c.SurfaceCreated(this));
            if (Width > 0 && Height > 0)
                _callbacks.ForEach(c => c.SurfaceChanged(this, Format.Rgba8888, Width, Height));
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            if (IsAttachedToWindow && w > 0 && h > 0)
                _callbacks.ForEach(c => c.SurfaceChanged(this, Format.Rgba8888, w, h));
        }

        protected override void OnDetachedFromWindow()
        {
            _callbacks.ForEach(c => c.SurfaceDestroyed(this));
        }
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum LayerType
    {
        None,
        Software,
        Hardware,
    }

    [Flags]
    public enum GravityFlags
    {
        Top = 48,
        Bottom = 80,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Center = 17,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }

    public class MotionEvent : Java.Lang.Object
    {
        private readonly float _x;
        private readonly float _y;

        public MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            (_x, _y) = (x, y);
        }

        public MotionEventActions Action { get; }

        public float GetX() => _x;

        public float GetY() => _y;
    }

    public enum Keycode
    {
        Back = 4,
        Enter = 66,
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        HardwareAccelerated = 0x1000000,
    }

    [Flags]
    public enum SoftInput
    {
        AdjustResize = 16,
    }

    public class Window : Java.Lang.Object
    {
        /// <summary>
        /// Flags are ignored; nothing in this stub reads them.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags)
        {
        }
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
    }

    public class Display : Java.Lang.Object
    {
        /// <summary>
        /// Always the natural rotation, whatever the device would report.
        /// </summary>
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
    }

    public interface IWindowManager
    {
        Display? DefaultDisplay { get; }
    }

    internal class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public Display? DefaultDisplay { get; } = new Display();
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags
    {
        Implicit = 1,
    }

    public enum HideSoftInputFlags
    {
        None = 0,
    }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Both return true without showing or hiding any keyboard.
        /// </summary>
        public bool ShowSoftInput(View view, ShowFlags flags) => true;

        public bool HideSoftInputFromWindow(IBinder? windowToken, HideSoftInputFlags flags) => true;
    }
}

namespace Android.OS
{
    public interface IBinder
    {
    }
}

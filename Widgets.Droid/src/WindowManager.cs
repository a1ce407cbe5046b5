/*
 * Two hosts that put a root widget on screen. WindowManager sets the root view as the activity's
 * content, carries the previous window's size over to the new widget, and turns the Back key into
 * the widget's close callback. WindowManager2 builds a context with font scale forced to 1 and
 * hands each new root view to a delegate supplied by the caller. It marks the previous widget
 * closed before detaching and pooling that widget's view. In both, the previous root view is
 * released only after the new one has been shown.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Widgets.Core;

namespace Widgets.Droid
{
    public class WindowManager : ISingleWindowHost
    {
        private readonly Activity _activity;
        private readonly ViewFactory _viewFactory;

        private RootWidgetView _documentView;

        public WindowManager(Activity activity)
        {
            _activity = activity;
            _viewFactory = new ViewFactory(_activity);
            // ScrollBarSize is static, so this applies to every ScrollWidget.
            ScrollWidget.ScrollBarSize = 0;
        }

        public void ShowWindow(RootWidget content)
        {
            var rootWidgetView = _viewFactory.GetView(content);

            if (_documentView != null)
            {
                // The new widget starts with the size of the window already on screen.
                rootWidgetView.Widget.Size = _documentView.Widget.Size;
            }

            _activity.SetContentView(rootWidgetView.AndroidView);

            if (_documentView != null)
            {
                // Unbinding before pooling stops the old widget from updating a view that may be
                // reused.
                _documentView.Widget = null;
                _viewFactory.ReturnView(_documentView);
            }

            _documentView = rootWidgetView;
        }
        
        public bool OnKeyDown(Keycode keyCode, KeyEvent e, out bool result)
        {
            if (e.KeyCode == Keycode.Back)
            {
                // Requires ShowWindow to have run first, since _documentView is dereferenced here.
                _documentView.Widget.CloseCallback.Fire();
                result = true;
                return true;
            }

            result = false;
            return false;
        }
    }
    
    public class WindowManager2 : ISingleWindowHost
    {
        private readonly Context _context;
        private readonly Action<View> _startActivity;
        private readonly ViewFactory _viewFactory;
        
        private RootWidgetView _documentView;

        public ViewFactory ViewFactory => _viewFactory;

        public Context ConfiguredContext => _context;

        public WindowManager2(Context context, Action<View> startActivity)
        {
            var config = context.Resources.Configuration;
            // A font scale of 1 makes text sizes ignore the user's system font-size setting.
            config.FontScale = 1f;
            var c = context.CreateConfigurationContext(config);
            _context = c;
            _startActivity = startActivity;
            _viewFactory = new ViewFactory(_context);
            ScrollWidget.ScrollBarSize = 0;
        }

        public void ShowWindow(RootWidget content)
        {
            var view = _viewFactory.GetView(content);
            // Marks the widget open before it is shown, in case it was closed earlier.
            view.Widget.IsClosedValue.Value = false;
            _startActivity(view);
            
            if (_documentView != null)
            {
                if(_documentView.Widget != null)
                    _documentView.Widget.IsClosedValue.Value = true;
                _documentView.Widget = null;
                // Detaches the old view so the pool can later attach it to a new parent, which
                // Android rejects for a view that still has one.
                if (_documentView.Parent is ViewGroup parent)
                {
                    parent.RemoveView(_documentView);
                }
                _viewFactory.ReturnView(_documentView);
            }

            _documentView = view;
        }
    }
}

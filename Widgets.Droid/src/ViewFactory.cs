/*
 * Creates and recycles Android views for widgets. A widget's type maps to a view type, falling
 * back through its base classes to AWidget, which maps to MagentaWidgetView. Each view type has a
 * constructor delegate and its own stack of returned views for reuse. GetView pops a pooled view
 * when one exists, choosing the one whose current size is closest to the widget's, and binds the
 * widget to it. ReturnView pushes a view back; the callers shown here clear the view's widget
 * before returning it. Root views have their own separate pool.
 */
using Android.Content;
using System;
using System.Collections.Generic;
using System.Linq;
using Widgets.Core;

namespace Widgets.Droid
{
    public class ViewFactory
    {
        private readonly Stack<RootWidgetView> _rootWidgetViews = new Stack<RootWidgetView>();
        private readonly Dictionary<Type, Stack<IWidgetView>> _widgetViews = new Dictionary<Type, Stack<IWidgetView>>();
        /// <summary>
        /// Also caches mappings that MapViewType resolves for subclasses.
        /// </summary>
        private readonly Dictionary<Type, Type> _mapTypes = new Dictionary<Type, Type>
        {
            [typeof(CanvasWidget)] = typeof(CanvasWidgetView),
            [typeof(ContainerWidget)] = typeof(ContainerWidgetView),
            [typeof(ScrollWidget)] = typeof(ScrollWidgetView),
            [typeof(TextWidget)] = typeof(TextWidgetView),
            [typeof(TextInputWidget)] = typeof(TextInputWidgetView),
            [typeof(TextMultilineInputWidget)] = typeof(TextMultilineInputWidgetView),
            [typeof(WebBrowserWidget)] = typeof(WebBrowserWidgetView),
            [typeof(AWidget)] = typeof(MagentaWidgetView),
        };
        /// <summary>
        /// Keyed by view type; NewWidgetView looks up the mapped view type here.
        /// </summary>
        private readonly Dictionary<Type, Func<ViewFactory, IWidgetView>> _viewCtors = new Dictionary<Type, Func<ViewFactory, IWidgetView>>
        {
            [typeof(CanvasWidgetView)] = vf => new CanvasWidgetView(vf),
            [typeof(ContainerWidgetView)] = vf => new ContainerWidgetView(vf),
            [typeof(ScrollWidgetView)] = vf => new ScrollWidgetView(vf),
            [typeof(TextWidgetView)] = vf => new TextWidgetView(vf),
            [typeof(TextInputWidgetView)] = vf => new TextInputWidgetView(vf),
            [typeof(TextMultilineInputWidgetView)] = vf => new TextMultilineInputWidgetView(vf),
            [typeof(WebBrowserWidgetView)] = vf => new WebBrowserWidgetView(vf),
            [typeof(MagentaWidgetView)] = vf => new MagentaWidgetView(vf),
        };
        
        public readonly Context Context;
        /// <summary>
        /// Scale from widget units to pixels, read once from the display metrics.
        /// </summary>
        public readonly float Density;
        public Context LastActivity;

        public ViewFactory(Context context)
        {
            Context = context;
            Density = context.Resources.DisplayMetrics.Density;
        }

        public RootWidgetView GetView(RootWidget widget)
        {
            // Reuses the most recently returned root view, if there is one.
            var view = _rootWidgetViews.Count > 0 ? _rootWidgetViews.Pop() : new RootWidgetView(this);
            view.Widget = widget;
            return view;
        }

        public void ReturnView(RootWidgetView view)
        {
            _rootWidgetViews.Push(view);
        }

        private Type MapViewType(Type widgetType)
        {
            // Recurses up the base types until a mapped type is found. For example, a subclass of
            // TextWidget resolves to TextWidgetView, and that result is cached.
            if (_mapTypes.TryGetValue(widgetType, out var viewType))
                return viewType;
            var baseType = widgetType.BaseType;
            viewType = MapViewType(baseType);
            _mapTypes[widgetType] = viewType;
            return viewType;
        }

        public IWidgetView GetView(AWidget widget)
        {
            var viewType = MapViewType(widget.GetType());
            // Creates the pool for a view type on first use.
            if (!_widgetViews.TryGetValue(viewType, out var stack))
            {
                _widgetViews[viewType] = stack = new Stack<IWidgetView>();
            }
            var view = stack.Count > 0 ? FindWidgetView(stack, widget) : NewWidgetView(viewType);
            view.Widget = widget;
            return view;
        }

        private IWidgetView FindWidgetView(Stack<IWidgetView> stack, AWidget widget)
        {
            // The target pixel size is truncated here, whereas ApplyPosition rounds it.
            var w = (int)(widget.Width * Density);
            var h = (int)(widget.Height * Density);
            // Scores views by the summed width and height difference. For a target of 200x100, a
            // 180x100 view (20) beats a 200x140 view (40). On ties, the stable sort keeps the view
            // nearest the top.
            var view = stack.OrderBy((it) => Math.Abs(it.AndroidView.Width - w) + Math.Abs(it.AndroidView.Height - h)).First();
            // remove view from stack
            Stack<IWidgetView> tempViews = new Stack<IWidgetView>();
            // Pops until the chosen view comes off; it was picked from this stack, so the loop
            // ends.
            while (true)
            {
                var v = stack.Pop();
                if (v == view)
                    break;
                tempViews.Push(v);
            }
            // put temp views back to stack
            foreach (var v in tempViews)
            {
                stack.Push(v);
            }
            return view;
        }

        private IWidgetView NewWidgetView(Type viewType)
        {
            // Throws if no constructor is registered for the mapped view type.
            return _viewCtors[viewType](this);
        }

        public void ReturnView(IWidgetView view)
        {
            // Pools by the view's runtime type, which matches the key GetView used for views built
            // by their registered constructor.
            _widgetViews[view.GetType()].Push(view);
        }

        /// <summary>
        /// Maps the widget type to the view type and sets that view type's constructor, replacing
        /// earlier entries.
        /// </summary>
        public void RegisterView<TWidget, TWidgetView>(Func<ViewFactory, IWidgetView> ctorFunc)
        {
            _mapTypes[typeof(TWidget)] = typeof(TWidgetView);
            _viewCtors[typeof(TWidgetView)] = ctorFunc;
        }
    }
}

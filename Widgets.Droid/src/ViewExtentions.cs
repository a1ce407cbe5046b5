/*
 * Helpers shared by the widget views. They place a view from its widget's position and size,
 * convert colors, dump a view tree as text, return child views to the factory, and wire up the
 * position, size and visibility subscriptions.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using Widgets.Core;

namespace Widgets.Droid
{
    public static class ViewExtentions
    {
        internal static void ApplyPosition<T, T2>(this T self, BindableValue<T2> widgetValue, ViewFactory factory)
            where T : View, IWidgetView
            where T2 : AWidget
        {
            var w = widgetValue.Value;
            // With no widget bound, the view is left where it is.
            if (w == null) return;
            self.ApplyPosition(w, factory);
        }

        internal static void ApplyPosition<T>(this T self, AWidget widget, ViewFactory factory)
            where T : View, IWidgetView
        {
            // Relies on the FrameLayout.LayoutParams that each widget view's constructor sets; any
            // other type gives null here.
            var p = self.LayoutParameters as FrameLayout.LayoutParams;

            // Converts widget units to pixels, rounds, and clamps negatives to 0. For example, 100
            // at density 2.625 gives 262.5, which Math.Round's default to-even rounding turns into
            // 262.
            p.Width = (int) Math.Max(0d, Math.Round(widget.Width * factory.Density));
            p.Height = (int) Math.Max(0d, Math.Round(widget.Height * factory.Density));
            // Assigning the parameters back makes the view apply the new size.
            self.LayoutParameters = p;

            // Position is scaled by density but not rounded.
            self.SetX((widget.X * factory.Density));
            self.SetY((widget.Y * factory.Density));
        }

        internal static Color ToAndroidColor(this RgbaColor color)
        {
            return new Color(color.R, color.G, color.B, color.A);
        }

        internal static string Dump(this View v, string depth = "")
        {
            // Writes one line per view and indents two more spaces at each level of nesting.
            string text = $"{depth}{v.GetType().Name}(x:{v.GetX()}, y:{v.GetY()}, w:{v.Width}, h:{v.Height})\n";
            var parent = v as ViewGroup;
            if (parent != null)
            {
                for (int i = 0; i < parent.ChildCount; i++)
                {
                    text += Dump(parent.GetChildAt(i), depth + "  ");
                }
            }
            return text;
        }

        internal static void ReturnViewChildren(this FrameLayout view, ViewFactory factory)
        {
            // Children are copied first because RemoveAllViews empties the list being read.
            List<View> views = new List<View>();
            for (int i = 0; i < view.ChildCount; i++)
            {
                views.Add(view.GetChildAt(i));
            }
            view.RemoveAllViews();
            foreach (var item in views)
            {
                // Views that are not widget views are only removed. Widget views are unbound
                // first, which clears their subscriptions, and then pooled.
                if (item is IWidgetView widgetView)
                {
                    widgetView.Widget = null;
                    factory.ReturnView(widgetView);
                }
            }
        }

        public static void BasicSubscriptions<TView>(this TView view, AWidget widget, ViewFactory factory,
            Utils.CompositeDisposable disposables) where TView : View, IWidgetView
        {
            // Position and size changes both rerun ApplyPosition on the widget bound at the time
            // the callback fires.
            disposables.Add(WidgetUtils.Subscribe(widget.PositionValue, () => view.ApplyPosition(view.Widget, factory)));
            disposables.Add(WidgetUtils.Subscribe(widget.SizeValue, () => view.ApplyPosition(view.Widget, factory)));
            // Hidden uses Invisible, so the view keeps its place in the layout.
            disposables.Add(WidgetUtils.Subscribe(widget.VisibleValue, (bool v) => view.AndroidView.Visibility = v ? ViewStates.Visible : ViewStates.Invisible));
        }
    }

}

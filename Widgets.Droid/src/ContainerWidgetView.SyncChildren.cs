using System.Collections.Generic;
using System.Linq;
using Widgets.Core;

namespace Widgets.Droid
{
    internal partial class ContainerWidgetView
    {
        // The child views follow widget.Widgets in order: views of widgets still there are kept,
        // the others go back to the factory, and new widgets get views from it.
        private void SyncChildren()
        {
            var widgets = WidgetValue.Value?.Widgets ?? ImmutableList<AWidget>.Empty;
            var views = new List<IWidgetView>();
            for (int i = 0; i < ChildCount; i++)
            {
                if (GetChildAt(i) is IWidgetView view)
                    views.Add(view);
            }
            foreach (var view in views.Where(it => !widgets.Contains(it.Widget)).ToList())
            {
                RemoveView(view.AndroidView);
                views.Remove(view);
                view.Widget = null;
                _factory.ReturnView(view);
            }
            for (int i = 0; i < widgets.Count; i++)
            {
                var view = views.FirstOrDefault(it => it.Widget == widgets[i]) ?? _factory.GetView(widgets[i]);
                if (i < ChildCount && GetChildAt(i) == view.AndroidView)
                    continue;
                if (view.AndroidView.Parent == this)
                    RemoveView(view.AndroidView);
                AddView(view.AndroidView, i);
            }
        }
    }
}

/*
 * Holds child widgets as an immutable list in WidgetsValue. Every edit replaces the whole list,
 * and each replacement assigns the container's theme to all children again. The extension methods
 * below edit by copying the list and assigning the copy back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Widgets.Core
{
    public class ContainerWidget : AWidget
    {
        public ImmutableList<AWidget> Widgets
        {
            get => WidgetsValue.Value;
            set => WidgetsValue.Value = value;
        }

        public MenuItem ContextMenu { get; set; }
        public MenuItem BottomContextMenu { get; set; }

        /// <summary>
        /// The validator maps null to the empty list, so a null assignment, as in ClearChildren, is
        /// stored as an empty container.
        /// </summary>
        public readonly BindableValue<ImmutableList<AWidget>> WidgetsValue = new ValidatableBindableValue<ImmutableList<AWidget>>(v => v ?? ImmutableList<AWidget>.Empty);
        public List<AGesture> Gestures { get; } = new List<AGesture>();

        public readonly BindableCallback ShowContextMenu = new BindableCallback();
        public readonly BindableCallback ShowBottomContextMenu = new BindableCallback();

        public override IEnumerable<AWidget> InnerWidgets => WidgetsValue.Value;
        protected override bool PropogateTheme => true;

        public ContainerWidget()
        {
            WidgetsValue.Changed += PropogateThemeToInnerWidgets;
        }

        public override string ToString() => $"ContainerWidget(): {base.ToString()}";
    }

    [Obsolete]
    public static class ContainerWidgetUtils
    {
        [Obsolete]
        public static AWidget GetChildAt(this ContainerWidget self, int index)
        {
            // An index that is negative or at least Count returns null instead of throwing.
            if (0 > index || index >= self.Widgets.Count)
                return null;

            return self.Widgets[index];
        }
        [Obsolete]
        public static void ClearChildren(this ContainerWidget self)
        {
            self.Widgets = null;
        }
        public static void AddChild(this ContainerWidget self, AWidget widget)
        {
            var widgets = self.Widgets.ToList();
            widgets.Add(widget);
            self.Widgets = widgets.ToImmutableList();
        }

        public static bool RemoveChild(this ContainerWidget self, AWidget widget)
        {
            // Drops every entry that is the same reference: [a, b, a] minus a gives [b] and
            // returns true. An unchanged list is not reassigned, so the children are not
            // re-themed.
            var widgets = self.Widgets.Where(it => !ReferenceEquals(it, widget)).ToList();
            var wasRemoved = (widgets.Count != self.Widgets.Count);
            if (wasRemoved)
            {
                self.Widgets = widgets.ToImmutableList();
            }
            return wasRemoved;
        }
    }
}

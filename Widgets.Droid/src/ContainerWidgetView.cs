/*
 * Hosts a container widget's child views in an Android FrameLayout and forwards touch input to the
 * container's gestures. When a widget is assigned, the old subscriptions are disposed and the
 * current child views are returned to the factory. The widget's child list is then observed
 * through SyncChildren, which is also called once straight away for the initial state. Touch
 * positions are converted from pixels to widget units by dividing by the density.
 */
using System;
using System.Collections.Generic;
using Widgets.Core;
using Widgets.Utils;
using Android.Views;
using Android.Widget;

namespace Widgets.Droid
{
    internal partial class ContainerWidgetView : FrameLayout, IWidgetView
    {
        private readonly ViewFactory _factory;

        public View AndroidView => this;
        public AWidget Widget { get => WidgetValue.Value; set => WidgetValue.Value = (ContainerWidget)value; }
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        public readonly BindableValue<ContainerWidget> WidgetValue = new BindableValue<ContainerWidget>(null);

        private readonly List<WheelGesture> _wheelGestures = new List<WheelGesture>();
        private readonly List<MouseMoveGesture> _mouseMoveGestures = new List<MouseMoveGesture>();

        public ContainerWidgetView(ViewFactory factory) : base(factory.Context)
        {
            _factory = factory;
            LayoutParameters = new FrameLayout.LayoutParams(0, 0);
            WidgetValue.Changed += OnWidgetChanged;
        }

        private void OnWidgetChanged()
        {
            // Subscriptions are cleared before the children are returned. Otherwise a pending
            // child-list change from the old widget could rebuild children into this view.
            _disposables.Clear();

            // Clear children
            this.ReturnViewChildren(_factory);

            var widget = WidgetValue.Value;
            if (widget == null)
                return;

            this.BasicSubscriptions(widget, _factory, _disposables);

            widget.WidgetsValue.Subscribe(SyncChildren, _disposables);
            // The subscription fires only on later changes, so the current children are synced
            // here explicitly.
            SyncChildren();
        }

        /// <summary>
        /// Every gesture in the container receives every Down, Move, Up and Cancel event. Returning
        /// true for any action, including ones not listed, claims the touch, so Android keeps
        /// sending the rest of the gesture to this view. Without gestures, the base handling
        /// applies.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            var container = WidgetValue.Value;
            if (container != null && container.Gestures.Count > 0)
            {
                var x = e.GetX() / _factory.Density;
                var y = e.GetY() / _factory.Density;
                switch (e.Action)
                {
                    case MotionEventActions.Down:
                        foreach (var g in container.Gestures)
                            g.Down(x, y);
                        break;

                    case MotionEventActions.Move:
                        foreach (var g in container.Gestures)
                            g.Move(x, y);
                        break;

                    case MotionEventActions.Up:
                        foreach (var g in container.Gestures)
                            g.Up(x, y);
                        break;

                    case MotionEventActions.Cancel:
                        foreach (var g in container.Gestures)
                            g.Cancel(x, y);
                        break;
                }
                return true;
            }

            return base.OnTouchEvent(e);
        }
    }
}

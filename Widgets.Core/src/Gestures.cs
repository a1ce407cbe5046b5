/*
 * Pointer gestures that a container's view feeds with positions in widget units. LeftClickGesture
 * runs its Action when the pointer goes up.
 */
using System;

namespace Widgets.Core
{
    public abstract class AGesture
    {
        public virtual void Down(float x, float y)
        {
        }

        public virtual void Move(float x, float y)
        {
        }

        public virtual void Up(float x, float y)
        {
        }

        public virtual void Cancel(float x, float y)
        {
        }
    }

    public class LeftClickGesture : AGesture
    {
        public Action Action;

        public LeftClickGesture(Action action)
        {
            Action = action;
        }

        public override void Up(float x, float y)
        {
            Action?.Invoke();
        }
    }

    public class WheelGesture : AGesture
    {
    }

    public class MouseMoveGesture : AGesture
    {
    }
}

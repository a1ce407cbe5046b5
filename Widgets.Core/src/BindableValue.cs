/*
 * A value that raises Changed when a different value is stored. ValidatableBindableValue passes
 * every value, the first one included, through its validator; StyledBindableValue takes values from
 * a style until one is set directly.
 */
using System;
using System.Collections.Generic;

namespace Widgets.Core
{
    public class BindableValue<T>
    {
        private T _value;

        public event Action Changed;

        public BindableValue()
        {
        }

        public BindableValue(T value)
        {
            _value = value;
        }

        public virtual T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                    return;
                _value = value;
                Changed?.Invoke();
            }
        }

        /// <summary>
        /// Stores the value when it is a T or null and returns false for any other type.
        /// </summary>
        public bool TrySetValue(object value)
        {
            if (value != null && !(value is T))
                return false;
            Value = value is T t ? t : default;
            return true;
        }
    }

    public class ValidatableBindableValue<T> : BindableValue<T>
    {
        private readonly Func<T, T> _validator;

        public ValidatableBindableValue(Func<T, T> validator) : base(validator(default))
        {
            _validator = validator;
        }

        public override T Value
        {
            get => base.Value;
            set => base.Value = _validator(value);
        }
    }

    public class StyledBindableValue<T> : BindableValue<T>
    {
        private bool _isSetDirectly;

        public StyledBindableValue()
        {
        }

        public StyledBindableValue(T value) : base(value)
        {
        }

        public override T Value
        {
            get => base.Value;
            set
            {
                _isSetDirectly = true;
                base.Value = value;
            }
        }

        /// <summary>
        /// A style's value shows only while no value has been set directly.
        /// </summary>
        public void SetStyledValue(T value)
        {
            if (!_isSetDirectly)
                base.Value = value;
        }
    }

    /// <summary>
    /// A list of actions that Fire runs in the order they were added; Add returns the way out.
    /// </summary>
    public class BindableCallback
    {
        private readonly List<Action> _actions = new List<Action>();

        public IDisposable Add(Action action)
        {
            _actions.Add(action);
            return new Utils.ActionDisposable(() => _actions.Remove(action));
        }

        public void Fire()
        {
            foreach (var action in _actions.ToArray())
                action();
        }
    }
}

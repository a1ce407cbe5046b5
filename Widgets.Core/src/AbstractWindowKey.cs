/*
 * Object equality forwards to Equals(IWindowKey), and hashing uses the runtime type, so keys that
 * compare equal must share one type.
 */
using System;

namespace Widgets.Core
{
    public abstract class AbstractWindowKey : IWindowKey, IEquatable<IWindowKey>
    {
        protected AbstractWindowKey() { }
        public abstract bool Equals(IWindowKey other);
        public override bool Equals(object obj) => (obj is IWindowKey other) && Equals(other);
        public override int GetHashCode() => GetType().GetHashCode();
    }
}

using System;
using System.Collections.Generic;

namespace EasyStartPack.HelperClasses
{
    /// <summary>
    /// Owner of an observed value. Setting Value to a different value notifies every live
    /// subscriber at once, in subscription order, before the setter returns.
    /// </summary>
    public class FreshKeeper<T>
    {
        private struct Subscriber
        {
            internal Func<bool> IsStillActual;
            internal Action<T> OnValue;
        }

        private T value;
        private List<Subscriber> subscribers = new List<Subscriber>();
        private Fresh<T> freshValue;

        public FreshKeeper()
        {
        }

        public FreshKeeper(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                    return;
                this.value = value;
                // A copy is walked, so callbacks may subscribe or set other keepers meanwhile.
                foreach (var subscriber in subscribers.ToArray())
                    Notify(subscriber);
            }
        }

        /// <summary>
        /// The read-only live view of this keeper; the same object on every call.
        /// </summary>
        public Fresh<T> FreshValue
        {
            get { return freshValue ?? (freshValue = new Fresh<T>(this)); }
        }

        internal void Subscribe(Func<bool> isStillActual, Action<T> onValue)
        {
            var subscriber = new Subscriber { IsStillActual = isStillActual, OnValue = onValue };
            subscribers.Add(subscriber);
            Notify(subscriber);
        }

        /// <summary>
        /// A subscriber whose check fails is dropped and never called again.
        /// </summary>
        private void Notify(Subscriber subscriber)
        {
            if (subscriber.IsStillActual())
                subscriber.OnValue(value);
            else
                subscribers.Remove(subscriber);
        }
    }
}

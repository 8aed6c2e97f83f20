using System;

namespace EasyStartPack.HelperClasses
{
    /// <summary>
    /// Read-only live view of a FreshKeeper. Get calls back at once with the current value and
    /// again on every change, for as long as its owner lives or its check holds.
    /// </summary>
    public class Fresh<T>
    {
        private readonly FreshKeeper<T> keeper;

        internal Fresh(FreshKeeper<T> keeper)
        {
            this.keeper = keeper;
        }

        /// <summary>
        /// The subscription ends once the owner is destroyed (it then equals null).
        /// </summary>
        public void Get(UnityEngine.Object owner, Action<T> onValue)
        {
            keeper.Subscribe(() => owner != null, onValue);
        }

        /// <summary>
        /// The subscription ends the first time isStillActual returns false.
        /// </summary>
        public void Get(Func<bool> isStillActual, Action<T> onValue)
        {
            keeper.Subscribe(isStillActual, onValue);
        }
    }
}

/*
 * Pairs an input receiver with the action codes it handles, and orders subscribers by the
 * receiver's priority byte in ascending order, so lower values come first in InputController's
 * dispatch loop.
 */
using System;
using System.Collections.Generic;

namespace EasyStartPack.UniversalInputController
{
    internal class Subscriber : IComparable<Subscriber>
    {
        internal iUserInputReceiver SubscriberInstance { get; private set; }
        internal byte SubscriberPriority { get { return SubscriberInstance.UniversalInputSubscriberPriority; } }
        internal List<byte> HandlingActions { get; private set; }
        internal Subscriber(iUserInputReceiver SubscriberInstance, byte[] HandlingActions)
        {
            this.SubscriberInstance = SubscriberInstance;
            // The actions are copied into a new list, and a null array counts as none.
            this.HandlingActions = HandlingActions == null ? new List<byte>() : new List<byte>(HandlingActions);
        }
        public int CompareTo(Subscriber otherSubscriber)
        {
            // Entries whose receiver is missing sort after valid ones.
            if (otherSubscriber == null)
                return 0.CompareTo(1);
            if (otherSubscriber.SubscriberInstance == null)
                return 0.CompareTo(1);
            if (SubscriberInstance == null)
                return 1.CompareTo(0);
            return SubscriberPriority.CompareTo(otherSubscriber.SubscriberPriority);
        }
    }
}

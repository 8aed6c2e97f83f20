using System;
using ExampleProject.Enums;

namespace ExampleProject.DTO
{
    /// <summary>
    /// How the HUD shows the notice of each game event.
    /// </summary>
    [Serializable]
    public class NotificationsSettings
    {
        [Serializable]
        public class EventNotification
        {
            public TriggerConditionTypes Event;
            public NotificationType Type;
        }

        public EventNotification[] Events;

        /// <summary>
        /// NotificationType.Null for an event that has no entry.
        /// </summary>
        public NotificationType GetTypeFromEvent(TriggerConditionTypes conditionType)
        {
            var entry = Array.Find(Events, x => x.Event == conditionType);
            return entry == null ? NotificationType.Null : entry.Type;
        }
    }
}

// Stand-in for Prism.Forms: the events shared across the application.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    /// <summary>
    /// Creates each event type once and hands out that instance.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, PubSubEvent> m_Events = new Dictionary<Type, PubSubEvent>();

        /// <summary>
        /// The application's single instance of the event type.
        /// </summary>
        public TEventType GetEvent<TEventType>() where TEventType : PubSubEvent, new()
        {
            lock (m_Events)
            {
                if (!m_Events.TryGetValue(typeof(TEventType), out var pubSubEvent))
                {
                    pubSubEvent = new TEventType();
                    m_Events.Add(typeof(TEventType), pubSubEvent);
                }
                return (TEventType)pubSubEvent;
            }
        }
    }
}

// Stand-in for Prism.Forms: an event without payload that subscribers receive when published.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Prism.Events
{
    /// <summary>
    /// An event without payload; derive one class per event and get its single instance from
    /// IEventAggregator.GetEvent.
    /// </summary>
    public class PubSubEvent
    {
        private readonly object m_Lock = new object();
        private readonly List<KeyValuePair<SubscriptionToken, Action>> m_Subscriptions = new List<KeyValuePair<SubscriptionToken, Action>>();

        /// <summary>
        /// Runs the action, on the given thread, each time the event is published, until
        /// unsubscribed.
        /// </summary>
        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption)
        {
            var token = new SubscriptionToken();
            Action run = threadOption == ThreadOption.UIThread ? () => Device.BeginInvokeOnMainThread(action) : action;
            lock (m_Lock)
            {
                m_Subscriptions.Add(new KeyValuePair<SubscriptionToken, Action>(token, run));
            }
            return token;
        }

        /// <summary>
        /// Ends the subscription the token names (nothing for null or an ended one).
        /// </summary>
        public void Unsubscribe(SubscriptionToken token)
        {
            lock (m_Lock)
            {
                m_Subscriptions.RemoveAll(subscription => subscription.Key == token);
            }
        }

        /// <summary>
        /// Runs every subscriber's action as subscribed.
        /// </summary>
        public void Publish()
        {
            KeyValuePair<SubscriptionToken, Action>[] subscriptions;
            lock (m_Lock)
            {
                subscriptions = m_Subscriptions.ToArray();
            }
            foreach (var subscription in subscriptions)
            {
                subscription.Value();
            }
        }
    }
}

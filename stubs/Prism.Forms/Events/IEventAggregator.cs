// Stand-in for Prism.Forms: the events shared across the application.
namespace Prism.Events
{
    /// <summary>
    /// Gives out one instance of each event type.
    /// </summary>
    public interface IEventAggregator
    {
        /// <summary>
        /// The application's single instance of the event type.
        /// </summary>
        TEventType GetEvent<TEventType>() where TEventType : PubSubEvent, new();
    }
}

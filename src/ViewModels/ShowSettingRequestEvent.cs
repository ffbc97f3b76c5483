using Prism.Events;

namespace MineTra.ViewModels
{
    /// <summary>
    /// Published when the user asks for the settings page; the page on screen opens it.
    /// </summary>
    public class ShowSettingRequestEvent : PubSubEvent
    {
    }
}

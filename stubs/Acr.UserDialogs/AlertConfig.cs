// Stand-in for Acr.UserDialogs: AlertConfig, what an alert shows.
namespace Acr.UserDialogs
{
    /// <summary>
    /// An alert: title, message and the one button.
    /// </summary>
    public class AlertConfig
    {
        /// <summary>
        /// The title, none when null.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The button's text.
        /// </summary>
        public string OkText { get; set; } = "OK";
    }
}

// Stand-in for Acr.UserDialogs: PromptConfig, a question answered with a text.
namespace Acr.UserDialogs
{
    /// <summary>
    /// A prompt: title, message, a text field with a placeholder, OK and Cancel.
    /// </summary>
    public class PromptConfig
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
        /// The accepting button's text.
        /// </summary>
        public string OkText { get; set; } = "OK";

        /// <summary>
        /// The declining button's text.
        /// </summary>
        public string CancelText { get; set; } = "Cancel";

        /// <summary>
        /// The hint shown in the empty text field.
        /// </summary>
        public string Placeholder { get; set; }

        /// <summary>
        /// The text the field starts with.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The kind of text the field takes.
        /// </summary>
        public InputType InputType { get; set; }
    }
}

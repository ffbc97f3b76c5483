// Stand-in for Acr.UserDialogs: PromptResult, the answer to a prompt.
namespace Acr.UserDialogs
{
    /// <summary>
    /// Which button answered the prompt and the text entered.
    /// </summary>
    public class PromptResult
    {
        /// <summary>
        /// The answer.
        /// </summary>
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        /// <summary>
        /// True when the prompt was answered with the accepting button.
        /// </summary>
        public bool Ok { get; }

        /// <summary>
        /// The text in the field when the prompt was answered.
        /// </summary>
        public string Text { get; }
    }
}

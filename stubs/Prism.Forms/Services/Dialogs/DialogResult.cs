// Stand-in for Prism.Forms: what a closed dialog hands to the caller's callback.
namespace Prism.Services.Dialogs
{
    /// <summary>
    /// What a closed dialog gives the callback.
    /// </summary>
    internal class DialogResult : IDialogResult
    {
        /// <summary>
        /// Creates the result of a dialog closed with the parameters (null when dismissed).
        /// </summary>
        public DialogResult(IDialogParameters parameters)
        {
            Parameters = parameters;
        }

        /// <summary>
        /// The parameters the dialog closed with, or null.
        /// </summary>
        public IDialogParameters Parameters { get; }
    }
}

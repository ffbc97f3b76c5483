// Stand-in for Prism.Forms: what a closed dialog hands to the caller's callback.
namespace Prism.Services.Dialogs
{
    /// <summary>
    /// What a closed dialog gives the callback.
    /// </summary>
    public interface IDialogResult
    {
        /// <summary>
        /// The parameters the view model closed with (RequestClose); null when it closed with
        /// null or the user dismissed the dialog (back key).
        /// </summary>
        IDialogParameters Parameters { get; }
    }
}

// Stand-in for Acr.UserDialogs: the Android loading/progress dialog behind IProgressDialog.
using Android.App;

namespace Acr.UserDialogs
{
    /// <summary>
    /// A loading dialog: its title and, when the config has OnCancel, a cancel button.
    /// </summary>
    internal class ProgressDialog : IProgressDialog
    {
        private readonly Activity m_Activity;
        private readonly AlertDialog.Builder m_Builder;
        private AlertDialog m_Dialog;

        /// <summary>
        /// Builds the dialog over the activity and shows it when the config says AutoShow.
        /// </summary>
        public ProgressDialog(Activity activity, ProgressDialogConfig config)
        {
            m_Activity = activity;
            m_Builder = new AlertDialog.Builder(activity).SetTitle(config.Title).SetCancelable(false);
            if (config.OnCancel != null)
            {
                m_Builder.SetNegativeButton(config.CancelText, (s, e) => config.OnCancel());
            }

            if (config.AutoShow)
            {
                m_Activity.RunOnUiThread(() => m_Dialog = m_Builder.Show());
            }
        }

        /// <summary>
        /// Takes the dialog off the screen.
        /// </summary>
        public void Dispose()
        {
            m_Activity.RunOnUiThread(() => m_Dialog?.Dismiss());
        }
    }
}

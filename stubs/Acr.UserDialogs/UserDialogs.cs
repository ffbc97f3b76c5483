// Stand-in for Acr.UserDialogs: UserDialogs, the entry point (Init from the activity, Instance for the app).
using Android.App;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Holds the dialogs service the app uses.
    /// </summary>
    public static class UserDialogs
    {
        private static IUserDialogs m_Instance;

        /// <summary>
        /// Called by the activity at start; the dialogs are shown over the activity in the
        /// foreground, this one until the phone names another.
        /// </summary>
        public static void Init(Activity activity)
        {
            m_Instance = new UserDialogsImpl(activity);
        }

        /// <summary>
        /// The dialogs service; before Init it shows over whichever activity is in the foreground.
        /// </summary>
        public static IUserDialogs Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new UserDialogsImpl(null);
                }

                return m_Instance;
            }
        }
    }
}

// Stand-in for Xamarin.Forms.Platform.Android: FormsAppCompatActivity, the activity that hosts a Xamarin.Forms Application.
using System;
using System.Linq;
using Android.App;
using Application = Xamarin.Forms.Application;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// An activity showing a Xamarin.Forms Application: it hands the Application to the phone's screen,
    /// tells it of start, sleep and resume, and gives it the back key.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        private bool m_Started;

        /// <summary>
        /// [phone] Raised when an activity loads its Application.
        /// </summary>
        public static event Action<Application> ApplicationLoaded;

        /// <summary>
        /// [phone] The Application last loaded, the one the phone's screen shows.
        /// </summary>
        static Application LoadedApplication { get; set; }

        /// <summary>
        /// The back key: the top modal page, or else the main page, handles it (a navigation page
        /// goes back); a modal page that does not is closed; otherwise the activity finishes.
        /// </summary>
        public override void OnBackPressed()
        {
            var mainPage = LoadedApplication?.MainPage;
            var modal = mainPage?.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                {
                    mainPage.Navigation.PopModalAsync();
                }
                return;
            }
            if (mainPage?.SendBackButtonPressed() == true)
            {
                return;
            }
            base.OnBackPressed();
        }

        /// <summary>
        /// Shows the Application: it becomes the current one and the phone's screen gets it.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
            Application.SetCurrentApplication(application);
            LoadedApplication = application;
            ApplicationLoaded?.Invoke(application);
        }

        /// <summary>
        /// The first resume starts the Application, later ones resume it.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (m_Started)
            {
                LoadedApplication?.SendResume();
            }
            else if (LoadedApplication != null)
            {
                m_Started = true;
                LoadedApplication.SendStart();
            }
        }

        /// <summary>
        /// The Application goes to sleep.
        /// </summary>
        protected override void OnPause()
        {
            LoadedApplication?.SendSleep();
            base.OnPause();
        }
    }
}

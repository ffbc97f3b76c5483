// Stand-in for Mono.Android: Android.App.Activity, a screen of the app and its lifecycle.
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    /// <summary>
    /// A screen of the app. The phone runs its lifecycle through the Perform methods, on the main
    /// thread, as Android does.
    /// </summary>
    public class Activity : Context
    {
        /// <summary>
        /// The intent that started the activity.
        /// </summary>
        public Intent Intent { get; set; }

        /// <summary>
        /// The orientation the activity asks the screen for.
        /// </summary>
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        /// <summary>
        /// The view that has the focus; null when none has.
        /// </summary>
        public Views.View CurrentFocus { get; set; }

        /// <summary>
        /// True once Finish was called.
        /// </summary>
        public bool IsFinishing { get; private set; }

        /// <summary>
        /// True between OnResume and OnPause: the activity is in the foreground.
        /// </summary>
        internal bool IsResumed { get; private set; }

        /// <summary>
        /// Runs the action on the main thread: at once when called there, else queued.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
            }
            else
            {
                new Handler(Looper.MainLooper).Post(action);
            }
        }

        /// <summary>
        /// Closes the activity: it is paused and destroyed on the main thread and the phone is told.
        /// </summary>
        public void Finish()
        {
            IsFinishing = true;
            new Handler(Looper.MainLooper).Post(() =>
            {
                if (IsResumed)
                {
                    PerformPause();
                }
                PerformDestroy();
                PhoneSystem.FinishActivity(this);
            });
        }

        /// <summary>
        /// The back key: finishes the activity unless a subclass handles it.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        /// <summary>
        /// Asks the person for the permissions not yet granted (PhoneSystem.PermissionPrompt), then
        /// calls OnRequestPermissionsResult on the main thread.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Task.Run(() =>
            {
                var results = permissions.Select(permission =>
                {
                    if (CheckSelfPermission(permission) == Permission.Granted)
                    {
                        return Permission.Granted;
                    }
                    if (!PhoneSystem.PermissionPrompt(permission))
                    {
                        return Permission.Denied;
                    }
                    lock (PhoneSystem.GrantedPermissions)
                    {
                        PhoneSystem.GrantedPermissions.Add(permission);
                    }
                    return Permission.Granted;
                }).ToArray();
                new Handler(Looper.MainLooper).Post(() => OnRequestPermissionsResult(requestCode, permissions, results));
            });
        }

        /// <summary>
        /// The answer to RequestPermissions.
        /// </summary>
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>
        /// Fills the options menu of the toolbar; true shows it.
        /// </summary>
        public virtual bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            return false;
        }

        /// <summary>
        /// An item of the options menu was chosen; true when it was handled.
        /// </summary>
        public virtual bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            return false;
        }

        /// <summary>
        /// [phone] Creates the activity (OnCreate) on the main thread.
        /// </summary>
        public void PerformCreate(Bundle savedInstanceState)
        {
            Looper.MainLooper.Invoke(() => OnCreate(savedInstanceState));
        }

        /// <summary>
        /// [phone] Brings the activity to the foreground (OnResume) on the main thread.
        /// </summary>
        public void PerformResume()
        {
            Looper.MainLooper.Invoke(() =>
            {
                IsResumed = true;
                OnResume();
            });
        }

        /// <summary>
        /// [phone] Takes the activity from the foreground (OnPause) on the main thread.
        /// </summary>
        public void PerformPause()
        {
            Looper.MainLooper.Invoke(() =>
            {
                IsResumed = false;
                OnPause();
            });
        }

        /// <summary>
        /// [phone] Delivers an intent to the running activity (OnNewIntent) on the main thread.
        /// </summary>
        public void PerformNewIntent(Intent intent)
        {
            Looper.MainLooper.Invoke(() => OnNewIntent(intent));
        }

        /// <summary>
        /// [phone] Destroys the activity (OnDestroy) on the main thread.
        /// </summary>
        public void PerformDestroy()
        {
            Looper.MainLooper.Invoke(OnDestroy);
        }

        /// <summary>
        /// The activity is created.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// The activity came to the foreground.
        /// </summary>
        protected virtual void OnResume()
        {
        }

        /// <summary>
        /// The activity leaves the foreground.
        /// </summary>
        protected virtual void OnPause()
        {
        }

        /// <summary>
        /// An intent reached the running activity.
        /// </summary>
        protected virtual void OnNewIntent(Intent intent)
        {
        }

        /// <summary>
        /// The activity is destroyed.
        /// </summary>
        protected virtual void OnDestroy()
        {
        }
    }
}

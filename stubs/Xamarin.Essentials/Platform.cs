// Stand-in for Xamarin.Essentials: Platform, which ties Essentials to the app's Android activity and context.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The Android activity and context that Essentials works through.
    /// </summary>
    public static class Platform
    {
        private static readonly Dictionary<int, TaskCompletionSource<Permission[]>> m_PermissionRequests = new Dictionary<int, TaskCompletionSource<Permission[]>>();
        private static Activity m_Activity;
        private static int m_LastRequestCode;

        /// <summary>
        /// Called from the activity's OnCreate: Essentials works through this activity until the
        /// phone brings another to the foreground.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            m_Activity = activity;
        }

        /// <summary>
        /// The activity in the foreground, else the one given to Init.
        /// </summary>
        public static Activity CurrentActivity => PhoneSystem.CurrentActivity ?? m_Activity;

        /// <summary>
        /// The app's context.
        /// </summary>
        public static Context AppContext => Application.Context;

        /// <summary>
        /// Called from the activity's OnRequestPermissionsResult: completes the permission request
        /// of that code with the person's answers.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            TaskCompletionSource<Permission[]> request;
            lock (m_PermissionRequests)
            {
                if (!m_PermissionRequests.Remove(requestCode, out request))
                {
                    return;
                }
            }

            request.TrySetResult(grantResults);
        }

        /// <summary>
        /// Asks the system for the permissions through the current activity; completes with the
        /// answers when the activity passes them to OnRequestPermissionsResult.
        /// </summary>
        internal static Task<Permission[]> RequestPermissionsAsync(string[] permissions)
        {
            var request = new TaskCompletionSource<Permission[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            int requestCode;
            lock (m_PermissionRequests)
            {
                requestCode = ++m_LastRequestCode;
                m_PermissionRequests[requestCode] = request;
            }

            CurrentActivity.RequestPermissions(permissions, requestCode);
            return request.Task;
        }

        /// <summary>
        /// Starts an activity outside the app (browser, mail, share sheet, dialer, settings): the
        /// system shows it on the phone.
        /// </summary>
        internal static void StartExternal(Intent intent)
        {
            intent.AddFlags(ActivityFlags.NewTask);
            AppContext.StartActivity(intent);
        }
    }
}

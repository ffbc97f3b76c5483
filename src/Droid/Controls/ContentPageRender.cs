/*
 * Sets the activity's requested orientation each time a content page renderer becomes visible;
 * ExportRenderer makes this the renderer for every ContentPage. The check looks at the top of the
 * main page's navigation stack, not at the page being rendered, so only a monitoring view on top
 * may rotate.
 */
using MineTra.Views;
using System.Linq;
using Android.Content.PM;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ContentPage), typeof(MineTra.Droid.Controls.ContentPageRender))]

namespace MineTra.Droid.Controls
{
	public class ContentPageRender : PageRenderer
	{
		protected override void OnVisibilityChanged(Android.Views.View changedView, [Android.Runtime.GeneratedEnum] ViewStates visibility)
		{
			base.OnVisibilityChanged(changedView, visibility);

            var activity = (Android.App.Activity)base.Context;
            var currentPage = Application.Current.MainPage;
			if (visibility == ViewStates.Visible)
			{
                // An empty stack gives null, which is not a MonitoringView, so the activity locks
                // to portrait.
                if (currentPage.Navigation.NavigationStack.LastOrDefault() is MonitoringView)
                {
   					activity.RequestedOrientation = ScreenOrientation.Unspecified;
                }
                else
                {
					activity.RequestedOrientation = ScreenOrientation.Portrait;
				}
			}
		}
	}
}

// Stand-in for Prism.Forms: how a dialog view asks to be laid out over the page.
using Xamarin.Forms;

namespace Prism.Services.Dialogs.Xaml
{
    /// <summary>
    /// Attached properties a dialog's view sets for its layer: its size relative to the screen
    /// and whether tapping outside it closes it.
    /// </summary>
    public static class DialogLayout
    {
        /// <summary>
        /// The dialog's width as a fraction of the screen's, or null.
        /// </summary>
        public static readonly BindableProperty RelativeWidthRequestProperty =
            BindableProperty.CreateAttached("RelativeWidthRequest", typeof(double?), typeof(DialogLayout), null);

        /// <summary>
        /// The dialog's height as a fraction of the screen's, or null.
        /// </summary>
        public static readonly BindableProperty RelativeHeightRequestProperty =
            BindableProperty.CreateAttached("RelativeHeightRequest", typeof(double?), typeof(DialogLayout), null);

        /// <summary>
        /// Whether a tap outside the dialog closes it, or null.
        /// </summary>
        public static readonly BindableProperty CloseOnBackgroundTappedProperty =
            BindableProperty.CreateAttached("CloseOnBackgroundTapped", typeof(bool?), typeof(DialogLayout), null);

        /// <summary>
        /// Reads RelativeWidthRequest.
        /// </summary>
        public static double? GetRelativeWidthRequest(BindableObject bindable)
        {
            return (double?)bindable.GetValue(RelativeWidthRequestProperty);
        }

        /// <summary>
        /// Reads RelativeHeightRequest.
        /// </summary>
        public static double? GetRelativeHeightRequest(BindableObject bindable)
        {
            return (double?)bindable.GetValue(RelativeHeightRequestProperty);
        }

        /// <summary>
        /// Reads CloseOnBackgroundTapped.
        /// </summary>
        public static bool? GetCloseOnBackgroundTapped(BindableObject bindable)
        {
            return (bool?)bindable.GetValue(CloseOnBackgroundTappedProperty);
        }
    }
}

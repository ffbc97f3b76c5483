// Stand-in for Xamarin.Forms.Platform.Android: ListViewRenderer, a ListView shown by an Android ListView.
using Android.Content;
using AListView = Android.Widget.ListView;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Shows a Xamarin.Forms ListView in an Android ListView.
    /// </summary>
    public class ListViewRenderer : ViewRenderer<ListView, AListView>
    {
        /// <summary>
        /// A renderer in the context (the activity).
        /// </summary>
        public ListViewRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// An Android ListView.
        /// </summary>
        protected override AListView CreateNativeControl()
        {
            return new AListView(Context);
        }

        /// <summary>
        /// Makes the Android ListView for the first element.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(CreateNativeControl());
            }
        }
    }
}

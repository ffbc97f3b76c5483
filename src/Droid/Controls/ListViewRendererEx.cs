/*
 * ListView renderer that follows the element's SelectionMode. With None, the native selector is
 * swapped for a transparent one, so taps show no highlight. With Single, the selector saved at
 * that swap is put back. The mode is applied when an element attaches and again whenever
 * SelectionMode changes.
 */
using Android.Content;
using Android.Graphics.Drawables;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ListView), typeof(MineTra.Droid.Controls.ListViewRendererEx))]

namespace MineTra.Droid.Controls
{
    public class ListViewRendererEx : ListViewRenderer
    {
        /// <summary>
        /// Selector that was in place before the transparent one went in; it stays null until None
        /// is first applied, so until then Single leaves the native selector unchanged.
        /// </summary>
        private Drawable _SelectorDrawable;

        public ListViewRendererEx(Context context):base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);

            if(e.NewElement!=null && Control!=null)
            {
                UpdateSelectionMode();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if(e.PropertyName== ListView.SelectionModeProperty.PropertyName)
            {
                UpdateSelectionMode();
            }
        }


        private void UpdateSelectionMode()
        {
            var element = Element;

            if (element == null)
                return;

            var control = Control;
            if (control == null)
                return;


            // ListViewSelectionMode has only None and Single, so every mode is handled.
            switch (element.SelectionMode)
            {
                case ListViewSelectionMode.None:
                    _SelectorDrawable = control.Selector;
                    control.Selector = new ColorDrawable(Android.Graphics.Color.Transparent);
                    break;
                case ListViewSelectionMode.Single:
                {
                    if(_SelectorDrawable!=null)
                    {
                        control.Selector = _SelectorDrawable;
                    }
                    break;
                }
            }
        }
    } 
}

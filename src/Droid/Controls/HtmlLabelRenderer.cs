/*
 * Label renderer that turns the web addresses, email addresses, phone numbers and other patterns
 * Linkify matches into tappable links. It does this once when the element attaches and again after
 * each text change.
 */
using System.ComponentModel;
using Android.Content;
using Android.Text.Util;
using Android.Widget;
using MineTra.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(HtmlLabel), typeof(MineTra.Droid.Controls.HtmlLabelRenderer))]

namespace MineTra.Droid.Controls
{
    public class HtmlLabelRenderer : LabelRenderer
    {

        public HtmlLabelRenderer(Context context) : base(context) 
        {}

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            // Runs after the base call, so it works on the text the base renderer has just set on
            // the native view.
            Linkify.AddLinks(Control, MatchOptions.All);
        }

        /// <summary>
        /// The base renderer sets a changed text as plain text, so its links are made again.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.TextProperty.PropertyName)
            {
                Linkify.AddLinks(Control, MatchOptions.All);
            }
        }
    }
}

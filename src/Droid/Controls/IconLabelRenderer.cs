/*
 * Label renderer that puts an icon font on the native text view. The first element it receives
 * sets the state: the native label and the element are kept, IconSize defaults to the font size,
 * and the font loaded through TextViewRenderHelper becomes the view's typeface.
 */
using Android.Content;
using Android.Graphics;
using Android.Text.Util;
using Android.Widget;
using MineTra.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(IconLabel), typeof(MineTra.Droid.Controls.IconLabelRenderer))]

namespace MineTra.Droid.Controls
{
    public class IconLabelRenderer : LabelRenderer 
    {
        private Typeface m_IconFont;
        private IconLabel m_IconLabel;
        private TextView m_NativeLabel;
        private TextViewRenderHelper m_Helper;

        public IconLabelRenderer(Context context):base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null && Control!=null)
            {
                // One helper per renderer, created on the first attach.
                if(m_Helper==null)
                    m_Helper = new TextViewRenderHelper(Context);


                if(m_IconLabel==null)
                {
                    m_NativeLabel = Control;

                    m_IconLabel = (IconLabel)e.NewElement;

                    // An IconSize of 0 counts as unset: with FontSize 14 it becomes 14, and any
                    // other value stays as it is.
                    m_IconLabel.IconSize = m_IconLabel.IconSize == 0 ? (float)m_IconLabel.FontSize : m_IconLabel.IconSize;

                    // MineTra.ttf is used when the label names no icon font.
                    m_IconFont = m_Helper.TrySetFont(m_IconLabel.IconFontName ?? "MineTra.ttf"); 
                      
                    m_NativeLabel.Typeface = m_IconFont;
                }
            }
        }
    }
}

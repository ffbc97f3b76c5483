// Stand-in for Mono.Android: Android.Widget.TextView, a view showing text.
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Shows text in a font, size, colour and gravity; keeps what is set on it.
    /// </summary>
    public class TextView : View
    {
        private string m_Text = string.Empty;

        /// <summary>
        /// An empty text view in the context.
        /// </summary>
        public TextView(Context context) : base(context)
        {
        }

        /// <summary>
        /// The text; setting it drops the spans.
        /// </summary>
        public string Text
        {
            get => TextFormatted?.ToString() ?? m_Text;
            set
            {
                m_Text = value ?? string.Empty;
                TextFormatted = null;
            }
        }

        /// <summary>
        /// The text with its spans (links), or null for plain text.
        /// </summary>
        public SpannableString TextFormatted { get; set; }

        /// <summary>
        /// The hint shown while the text is empty.
        /// </summary>
        public string Hint { get; set; }

        /// <summary>
        /// What kind of text the view takes.
        /// </summary>
        public InputTypes InputType { get; set; }

        /// <summary>
        /// The font, or null for the default.
        /// </summary>
        public Typeface Typeface { get; set; }

        /// <summary>
        /// The text size in scaled pixels.
        /// </summary>
        public float TextSize { get; set; } = 14;

        /// <summary>
        /// Where the text sits in the view.
        /// </summary>
        public GravityFlags Gravity { get; set; }

        /// <summary>
        /// The text colour, 0xAARRGGBB.
        /// </summary>
        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);

        /// <summary>
        /// Whether focusing selects all of the text.
        /// </summary>
        public bool SelectAllOnFocus { get; private set; }

        /// <summary>
        /// Sets the text colour.
        /// </summary>
        public void SetTextColor(Color color)
        {
            CurrentTextColor = color.ToArgb();
        }

        /// <summary>
        /// Whether focusing selects all of the text.
        /// </summary>
        public void SetSelectAllOnFocus(bool selectAllOnFocus)
        {
            SelectAllOnFocus = selectAllOnFocus;
        }
    }
}

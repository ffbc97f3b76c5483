// Stand-in for Mono.Android: Android.Widget.EditText, a text view the user types into.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;

namespace Android.Widget
{
    /// <summary>
    /// An editable text view; it starts with the theme's underline background and takes plain text.
    /// </summary>
    public class EditText : TextView
    {
        /// <summary>
        /// An empty edit text in the context.
        /// </summary>
        public EditText(Context context) : base(context)
        {
            Background = new StateListDrawable();
            InputType = InputTypes.ClassText;
        }
    }
}

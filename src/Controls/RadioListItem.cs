/*
 * A grid row showing a value's text in a star-width column and a state glyph in an auto-width
 * column on its right. TextColor and FontSize setters apply to both labels, and IsActive switches
 * the glyph and rewrites the text from the stored value.
 */
using Xamarin.Forms;

namespace MineTra.Controls
{
    public class RadioListItem : Grid
    {
        /// <summary>
        /// Changing this does not update the label until IsActive is set again.
        /// </summary>
        public object value;
        private Label label;
        private Label status;

        bool _IsActive;

        public override string ToString()
        {
            // Throws if the value is null.
            return value.ToString();
        }

        public bool IsActive
        {
            get
            {
                return _IsActive;
            }
            set
            {
                _IsActive = value;
                status.Text = value ? "\u25CF" : "\u25CB";
                // The visible text is refreshed only here, from value.ToString(), so a null value
                // throws as soon as IsActive is set.
                label.Text = this.value.ToString();
            }
        }

        public Color TextColor
        {
            get
            {
                // Read from the value label alone; the setter keeps the status label matching.
                return label.TextColor;
            }
            set
            {
                label.TextColor = value;
                status.TextColor = value;

            }
        }

        public double FontSize
        {
            get
            {
                return label.FontSize;
            }
            set
            {
                label.FontSize = value;
                status.FontSize = value;
            }
        }

        public RadioListItem(object value)
        {
            this.value = value;

            HorizontalOptions = LayoutOptions.EndAndExpand;

            ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1, GridUnitType.Star)
            });

            ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1, GridUnitType.Auto)
            });

            // Both labels must exist before TextColor and IsActive are set below, since those
            // setters write to both.
            label = new Label();
            status = new Label();
            Children.Add(label, 0, 0);
            Children.Add(status, 1, 0);

            TextColor = Color.Black;
            // Setting IsActive also fills in the label text, so a null value makes construction
            // throw.
            IsActive = false;
        }
    }
}

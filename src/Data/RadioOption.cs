/*
 * Bindable radio-button choice pairing a display title with any value; only IsSelected raises
 * change notifications, through Prism's SetProperty.
 */
using Prism.Mvvm;

namespace MineTra.Data
{
	public class RadioOption : BindableBase
    {
		private bool m_IsSelected;

        public string Title { get; internal set; }
        public object Value { get; internal set; }

        public bool IsSelected {
            get => m_IsSelected;
            set { SetProperty(ref m_IsSelected, value); }
        }

        public RadioOption(string title, object value, bool isSelected = false)
		{
			Value = value;
            Title = title;
            IsSelected = isSelected;
        }
    }
}

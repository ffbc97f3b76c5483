/*
 * A Xamarin.Forms content control that exposes a bindable IsChecked flag, which defaults to false.
 */
using Xamarin.Forms;

namespace MineTra.Controls
{
	public partial class ToggleSwitch : ContentViewControl
	{
		public ToggleSwitch()
		{
			InitializeComponent();
		}

		/// <summary>
		/// It binds one-way by default, so bound sources never receive changes.
		/// </summary>
		public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create("IsChecked", typeof(bool), typeof(ToggleSwitch), false, BindingMode.OneWay);

		public bool IsChecked
		{
			get { return (bool)GetValue(IsCheckedProperty); }
			set { SetValue(IsCheckedProperty, value); }
		}
	}
}

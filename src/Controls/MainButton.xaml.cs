/*
 * A ButtonBase subclass whose appearance is built from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Controls
{
	public partial class MainButton : ButtonBase
	{
		public MainButton()
		{
			InitializeComponent();
		}
	}
}

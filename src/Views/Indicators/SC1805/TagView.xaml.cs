/*
 * Code-behind page whose constructor builds its interface from the paired XAML.
 */
using MineTra.Controls;
using Xamarin.Forms;

namespace MineTra.Views.Indicators.SC1805
{
  public partial class TagView : ContentPage
  {
    public TagView()
    {
      InitializeComponent ();
    }
  }
}

/*
 * Code-behind for a compiled XAML page; it adds no behavior beyond building the layout declared in
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MineTra.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ErrorCorrectionView : ContentPage
  {
    #region -    --- constructors ---    -

    public ErrorCorrectionView()
    {
      // Creates the elements declared in XAML, so it must run before any of them is used.
      InitializeComponent();
    }

    #endregion
  }
}

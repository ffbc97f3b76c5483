/*
 * Xamarin.Forms page code-behind that shows the navigation bar only on Android, loads its XAML
 * layout, and leaves both Prism navigation callbacks empty.
 */
using Xamarin.Forms;

using MineTra.Controls;
using Xamarin.Essentials;
using Prism.Ioc;
using Prism.Navigation;

namespace MineTra.Views
{
    public partial class MainView : ContentPage, INavigationAware
    {
        public MainView()
        {
            // Every platform other than Android, iOS included, gets the page without a bar.
            NavigationPage.SetHasNavigationBar(this, DeviceInfo.Platform == DevicePlatform.Android);

            InitializeComponent();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}

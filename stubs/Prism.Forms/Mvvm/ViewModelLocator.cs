// Stand-in for Prism.Forms: gives a view its view model.
using System;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    /// <summary>
    /// The AutowireViewModel attached property. Set to true (navigation and the dialog service
    /// set it on the views they create unless the view set it itself) it makes the view's
    /// BindingContext its view model, built by the container: the view model registered with the
    /// view, else by name, MineTra.Views.XView becoming MineTra.ViewModels.XViewModel
    /// (sub-namespaces kept). A page's view model gets a navigation
    /// service of its own that navigates from that page.
    /// </summary>
    public static class ViewModelLocator
    {
        /// <summary>
        /// Null until set; true gives the view its view model, false keeps it without one.
        /// </summary>
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        /// <summary>
        /// Reads AutowireViewModel.
        /// </summary>
        public static bool? GetAutowireViewModel(BindableObject bindable)
        {
            return (bool?)bindable.GetValue(AutowireViewModelProperty);
        }

        /// <summary>
        /// Sets AutowireViewModel; true creates the view model now.
        /// </summary>
        public static void SetAutowireViewModel(BindableObject bindable, bool? value)
        {
            bindable.SetValue(AutowireViewModelProperty, value);
        }

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool?)newValue != true)
            {
                return;
            }
            var application = PrismApplicationBase.Current;
            var viewType = bindable.GetType();
            var viewModelType = application.Registry.GetViewModelType(viewType) ?? FindViewModelType(viewType);
            if (viewModelType == null)
            {
                return;
            }
            var navigationService = bindable is Page page ? new PageNavigationService(application, page) : null;
            bindable.BindingContext = application.Registry.Resolve(viewModelType, navigationService);
        }

        private static Type FindViewModelType(Type viewType)
        {
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var stem = name.EndsWith("View") ? name.Substring(0, name.Length - "View".Length) : name;
            return viewType.Assembly.GetType(stem + "ViewModel");
        }
    }
}

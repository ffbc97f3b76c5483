/*
 * Registers the device pages with Prism's container so they can be reached by navigation name.
 * Quoted keys become the navigation names. Registrations without a key fall back to Prism's
 * default, the view's type name. Several keys map to the same view and view model pair, so
 * different transmitter models navigate by their own names to one shared page.
 */
using MineTra.ViewModels;
using MineTra.ViewModels.Indicators;
using MineTra.Views;
using MineTra.Views.Indicators;
using Prism.Ioc;
using SC1805Views = MineTra.Views.Indicators.SC1805;
using SC1805ViewModels = MineTra.ViewModels.Indicators.SC1805;

namespace MineTra.Devices.Utilities
{
    public static class RegisterForNavigationExtension
    {
        public static void RegisterDevicesForNavigation(this IContainerRegistry containerRegistry)
        {
            // SC1805
            containerRegistry.RegisterForNavigation<InfoView, InfoViewModel>("SC1805-InfoView");
            // The aliases separate the SC1805 view and view model classes from the same-named
            // classes in the general Indicators namespaces, which are registered unaliased further
            // down.
            containerRegistry.RegisterForNavigation<SC1805Views.ConfigurationView, SC1805ConfigurationViewModel>("SC1805-ConfigurationView");
            containerRegistry.RegisterForNavigation<SC1805Views.TagView, SC1805ViewModels.TagViewModel>("SC1805-TagView");
            containerRegistry.RegisterForNavigation<SC1805Views.RangeView, SC1805ViewModels.RangeViewModel>("SC1805-RangeView");
            containerRegistry.RegisterForNavigation<SC1805Views.OutputView, SC1805ViewModels.OutputViewModel>("SC1805-OutputView");
            containerRegistry.RegisterForNavigation<SC1805Views.ErrorCorrectionView, SC1805ViewModels.ErrorCorrectionViewModel>("SC1805-ErrorCorrectionView");

            // Four model-specific names resolve to one ConfigurationView page, so a caller can
            // build the name from the model without a separate view per model.
            containerRegistry.RegisterForNavigation<ConfigurationView, ConfigurationViewModel>("Configuration130RTD-View");
            containerRegistry.RegisterForNavigation<ConfigurationView, ConfigurationViewModel>("Configuration130TC-View");
            containerRegistry.RegisterForNavigation<ConfigurationView, ConfigurationViewModel>("Configuration530-View");
            containerRegistry.RegisterForNavigation<ConfigurationView, ConfigurationViewModel>("Configuration330-View");

            // The two monitoring names likewise share one view and view model pair.
            containerRegistry.RegisterForNavigation<MonitoringView, MonitoringViewModel>("Monitor330-View");
            containerRegistry.RegisterForNavigation<MonitoringView, MonitoringViewModel>("Monitor530-View");

            // These have no key, so each is navigated to by its view class name.
            containerRegistry.RegisterForNavigation<TransmitterInfoView, TransmitterInfoViewModel>();
            containerRegistry.RegisterForNavigation<TransmitterTagView, TransmitterTagViewModel>();
            containerRegistry.RegisterForNavigation<SensorTypeView, SensorTypeViewModel>();
            containerRegistry.RegisterForNavigation<RangeView, RangeViewModel>();
            containerRegistry.RegisterForNavigation<ErrorMonitoringView, ErrorMonitoringViewModel>();
            containerRegistry.RegisterForNavigation<OutputView, OutputViewModel>();
            containerRegistry.RegisterForNavigation<ErrorCorrectionView, ErrorCorrectionViewModel>();

            containerRegistry.RegisterForNavigation<HartView, HartViewModel>();


            containerRegistry.RegisterForNavigation<ConnectView, ConnectViewModel>();
        }
    }
}

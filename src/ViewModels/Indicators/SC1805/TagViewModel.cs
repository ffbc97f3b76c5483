using System.Windows.Input;
using MineTra.ViewModels.Dialogs;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services.Dialogs;

namespace MineTra.ViewModels.Indicators.SC1805
{
    /// <summary>
    /// SC1805 - Tag view model
    /// </summary>
    public class TagViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// View model to the device
        /// </summary>
        SC1805ViewModel deviceViewModel;

        /// <summary>
        /// Tag dialog command
        /// </summary>
        public ICommand TagDialogCommand { get; private set; }

        /// <summary>
        /// Prism dialog service
        /// </summary>
        IDialogService m_PrismDialogService;

        /// <summary>
        /// Tag view model constructor
        /// </summary>
        public TagViewModel(    
                        IDialogService prismDialogService,
                        INavigationService navigationService, IEventAggregator eventAggregator) : base(navigationService, eventAggregator)
        {
            // Prism dialog service
            m_PrismDialogService = prismDialogService;

            // Commands
            TagDialogCommand = new DelegateCommand(() => ShowTagDialog());
            // The tag is edited only through the hex dialog, using TagMaxLength as the limit.
            Title = "Tag / User sign";
        }

        /// <summary>
        /// On navigated to
        /// </summary>
        protected override void OnNavigatedTo(INavigationParameters parameters)
        {
            // When navigation mode is new
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                // Set device info
                deviceViewModel = (SC1805ViewModel)parameters["DeviceViewModel"];

                // Update UI
                RaisePropertyChanged(nameof(DeviceViewModel));
            }
        }

        /// <summary>
        /// Device viewmodel
        /// </summary>
        public SC1805ViewModel DeviceViewModel => deviceViewModel;

        /// <summary>
        /// Show tag dialog
        /// </summary>
        void ShowTagDialog()
        {
            // Create parameter
            var parameter = HexInputViewModel.GenerateParameter("Change TAG", 
                                                                    deviceViewModel.Tag, 
                                                                    deviceViewModel.TagMaxLength,
                                                                    true, true);

            // Show dialog
            m_PrismDialogService.ShowDialog("HexInputView", parameter,
                result =>
                {
                    // Verify 
                    if (result.Parameters != null)
                    {
                        // Set result
                        deviceViewModel.Tag = (string)result.Parameters["value"];

                        // Update UI
                        RaisePropertyChanged(nameof(DeviceViewModel));
                    }
                });
        }
    }
}

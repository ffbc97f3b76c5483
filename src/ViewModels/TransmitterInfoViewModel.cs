/*
 * Information page for a transmitter whose TransmitterViewModel arrives on navigation. The
 * reset-to-default and change-password commands navigate to ConnectView and pass the action in the
 * "Action" query value. The product page command opens the page for the transmitter's metadata and
 * product id, and the two export commands hand the transmitter to ExportAsync or ExportAsPdfAsync.
 * No command has a can-execute condition. All but the two navigations read
 * TransmitterViewModel.Transmitter, so they rely on OnNavigatedTo having set it.
 */
using MineTra.Devices;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using MineTra.Services;
using Prism.Services.Dialogs;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace MineTra.ViewModels
{
    public class TransmitterInfoViewModel : BaseNavigationViewModel
    {
        #region Fields

        private Prism.Services.Dialogs.IDialogService m_PrismDialogService;
        private TransmitterViewModel m_TransmitterViewModel;

        #endregion

        #region Constructor

        /// <summary>
        /// The Prism dialog service and this app's dialog service are distinct interfaces with the
        /// same name, hence the full qualification of each.
        /// </summary>
        public TransmitterInfoViewModel(INavigationService navigationService, IEventAggregator eventAggregator, Prism.Services.Dialogs.IDialogService prismDialogService, MineTra.Services.IDialogService dialogService, IBrowserService browserService, IExportService exportService) : base(navigationService, eventAggregator)
        {
            this.DialogService = dialogService;
            this.BrowserService = browserService;
            this.ExportService = exportService;
            m_PrismDialogService = prismDialogService;
            Title = "Transmitter information";
            this.ResetToDefaultCommand = new DelegateCommand(() => this.ResetToDefault());
            this.ChangePasswordCommand = new DelegateCommand(() => this.ChangePassword());
            this.BrowseToProductPageCommand = new DelegateCommand(() => this.BrowseToProductPage());
            this.ExportConfigCommand = new DelegateCommand(() => this.ExportConfig());
            this.ExportPdfConfigCommand = new DelegateCommand(() => this.ExportPdfConfig());
        }

        #endregion

        public TransmitterViewModel TransmitterViewModel
        {
            get { return this.m_TransmitterViewModel; }
            set { SetProperty(ref m_TransmitterViewModel, value); }
        }


        #region Commands

        public ICommand ResetToDefaultCommand { get; private set; }

        public ICommand ChangePasswordCommand { get; private set; }

        public ICommand ExportConfigCommand { get; private set; }

        public ICommand ExportPdfConfigCommand { get; private set; }

        public ICommand BrowseToProductPageCommand { get; private set; }

        #endregion

        #region Prism Navigation Event handler

        /// <summary>
        /// A new navigation takes TransmitterViewModel from the parameters; navigating back keeps
        /// the current one and re-raises it so bindings re-read its values.
        /// </summary>
        protected override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                this.TransmitterViewModel = parameters.GetValue<TransmitterViewModel>("TransmitterViewModel");
            }
            else
            {
                this.RaisePropertyChanged("TransmitterViewModel");
            }
            base.OnNavigatedTo(parameters);
        }

        #endregion

        #region Private Properties
        private IExportService ExportService { get; set; }

        private MineTra.Services.IDialogService DialogService { get; set; }

        private IBrowserService BrowserService { get; set; }
        #endregion
        #region Async Command

        /// <summary>
        /// These methods run as async void from the command delegates, so the command returns
        /// before the awaited call completes.
        /// </summary>
        async void ResetToDefault() {
            // The action travels as the Action query parameter of the ConnectView URI.
            await base.NavigateAsync("ConnectView?Action=ResetToDefault");
        }

        async void ChangePassword() {
            await base.NavigateAsync("ConnectView?Action=ChangePassword");
        }

        async void BrowseToProductPage()
        {
           await this.BrowserService.OpenProductPageAsync(this.TransmitterViewModel.Transmitter.Metadata, this.TransmitterViewModel.Transmitter.ProductId);
        }

        async void ExportConfig()
        {
            await this.ExportService.ExportAsync(this.TransmitterViewModel.Transmitter);
        }

        async void ExportPdfConfig()
        {
            await this.ExportService.ExportAsPdfAsync(this.TransmitterViewModel.Transmitter);
        }

        #endregion
    }
}

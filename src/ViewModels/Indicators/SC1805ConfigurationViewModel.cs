using System;
using System.Windows.Input;
using Acr.UserDialogs;
using MineTra.Services;
using Prism;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Navigation;

namespace MineTra.ViewModels.Indicators
{
    /// <summary>
    /// SC1805 - Configuration view model
    /// </summary>
    public class SC1805ConfigurationViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Project view model
        /// </summary>
        ProjectViewModel m_Project;

        /// <summary>
        /// True when sensor is saved correctly
        /// </summary>
        bool m_IsSaving;

        /// <summary>
        /// True when sensor is deleting
        /// </summary>
        bool m_IsDeleting;

        /// <summary>
        /// Project service
        /// </summary>
        IProjectService ProjectService { get; set; }

        /// <summary>
        /// Dialog service
        /// </summary>
        IDialogService DialogService { get; set; }

        /// <summary>
        /// Command called when clicked info
        /// </summary>
        public ICommand DeviceInfoCommand { get; private set; }

        /// <summary>
        /// Command called when clicked tag
        /// </summary>
        public ICommand DeviceTagCommand { get; private set; }

        /// <summary>
        /// Command called when clicked range
        /// </summary>
        public ICommand DeviceRangeCommand { get; private set; }

        /// <summary>
        /// Command called when clicked output
        /// </summary>
        public ICommand DeviceOutputCommand { get; private set; }

        /// <summary>
        /// Command called when clicked error correction
        /// </summary>
        public ICommand DeviceErrorCorrectionCommand { get; private set; }

        /// <summary>
        /// Command called when sensor is saved
        /// </summary>
        public ICommand SaveCommand { get; private set; }

        /// <summary>
        /// Command called when configuration is sent
        /// </summary>
        public  ICommand SendConfigurationCommand { get; private set; }

        /// <summary>
        /// Command called when sensor is deleted
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        /// Project view model
        /// </summary>
        public ProjectViewModel Project
        {
            // Pages bind to Project, and Device is derived from it, so setting this property
            // notifies the page only for Project itself.
            get => m_Project;
            set => SetProperty(ref m_Project, value);
        }

        /// <summary>
        /// Device view model - Short hand access
        /// </summary>
        public SC1805ViewModel Device => (SC1805ViewModel)Project?.DeviceViewModel;

        /// <summary>
        /// SC1805 - Configuration view model constructor
        /// </summary>
        public SC1805ConfigurationViewModel(
                INavigationService navigationService, 
                IEventAggregator eventAggregator,
                IProjectService projectService,
                IDialogService dialogService) : base(navigationService, eventAggregator)
        {
            // Only the services and commands are set here; Project stays null until OnNavigatedTo
            // receives the "project" parameter.
            Title = "Configuration";
            ProjectService = projectService;
            DialogService = dialogService;

            // Commands
            DeviceInfoCommand = new DelegateCommand(() => NavigateToSubView("SC1805-InfoView"));
            // Each sub view gets the same DeviceViewModel instance, so edits made there land on
            // the project held here, and IsDirty is checked on leaving.
            DeviceTagCommand = new DelegateCommand(() => NavigateToSubView("SC1805-TagView"));
            DeviceRangeCommand = new DelegateCommand(() => NavigateToSubView("SC1805-RangeView"));
            DeviceOutputCommand = new DelegateCommand(() => NavigateToSubView("SC1805-OutputView"));
            DeviceErrorCorrectionCommand = new DelegateCommand(() => NavigateToSubView("SC1805-ErrorCorrectionView"));
            // DelegateCommand does not wait for the async lambda, so a second tap can start a
            // second save before the first finishes.
            SaveCommand = new DelegateCommand(async () => await SaveAsync());
            // The write itself happens on ConnectView, which reads its action from the
            // "Action=Write" query.
            SendConfigurationCommand = new DelegateCommand(() => SendConfiguration());
            DeleteCommand = new DelegateCommand(async () => await DeleteAsync());
        }

        /// <summary>
        /// True when sensor is saved correctly
        /// </summary>
        public bool IsSaving
        {
            // This is raised only after ProjectService.SaveAsync reports success, and cleared
            // after 700 ms, so the page can show brief feedback.
            get => m_IsSaving;
            set => SetProperty(ref m_IsSaving, value);
        }

        /// <summary>
        /// True when sensor is deleting
        /// </summary>
        public bool IsDeleting
        {
            // This is raised only after ProjectService.DeleteAsync returns true, and cleared after
            // 700 ms.
            get => m_IsDeleting;
            set => SetProperty(ref m_IsDeleting, value);
        }

        /// <summary>
        /// Save sensor
        /// </summary>
        async System.Threading.Tasks.Task SaveAsync()
        {
            // Wait for save operation
            var result = await ProjectService.SaveAsync(Project);

            // Operation 
            if (result)
            {
                // Busy
                IsSaving = true;

                // Wait a while 
                await System.Threading.Tasks.Task.Delay(700);

                // Busy
                IsSaving = false;
            }

            // Update all
            RaisePropertyChanged(nameof(CanDeleteProject));
        }

        /// <summary>
        /// Delete sensor
        /// </summary>
        async System.Threading.Tasks.Task DeleteAsync()
        {
            // A project with no Name cannot be passed to DeleteAsync, so the command does nothing
            // until the project has been saved under a name.
            if (!CanDeleteProject)
                return;

            // The false argument is passed as given to the project service; the flags are set only
            // when it returns true.
            if(await // Wait for delete dialog
                    ProjectService.DeleteAsync(Project.Name, false))
            {
                // Busy
                IsDeleting = true;

                // Wait a while 
                await System.Threading.Tasks.Task.Delay(700);

                // Busy
                IsDeleting = false;
            }
        }

        /// <summary>
        /// Send configuration
        /// </summary>
        async void SendConfiguration()
        {
            // Navigate to connection page
            await NavigateAsync("ConnectView?Action=Write");
        }

        /// <summary>
        /// Navigate to sub view
        /// </summary>
        async void NavigateToSubView(string viewName)
        {
            // Parameters
            var parameters = new NavigationParameters
            {
                { "DeviceViewModel", Project.DeviceViewModel }
            };

            // Navigate
            await NavigateAsync(viewName, parameters);
        }

        /// <summary>
        /// True when can delete project
        /// </summary>
        public bool CanDeleteProject => Project?.Name != null;

        /// <summary>
        /// On navigated to
        /// </summary>
        protected override void OnNavigatedTo(INavigationParameters parameters)
        {
            // When navigated to
            if(parameters.GetNavigationMode() == NavigationMode.New)
            {
                // Get parameters
                try
                {
                    // Only a New navigation reads the parameter; on Back the Project already held
                    // is kept. Any exception from the lookup or cast leaves Project and
                    // CurrentProject unchanged.
                    Project = (ProjectViewModel)parameters["project"];

                    // Set current project
                    ProjectService.CurrentProject = Project;
                }
                catch (Exception)
                {

                }
                    
            }
            // An empty name refreshes every binding, including Device and CanDeleteProject, which
            // depend on Project.
            RaisePropertyChanged("");
        }

        /// <summary>
        /// On navigated from
        /// </summary>
        protected override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Skip if no view model
            if (Project == null)
                return;

            // Ask to save when changed and navigating back
            if (Project.DeviceViewModel.IsDirty &&
                    parameters.GetNavigationMode() == NavigationMode.Back)
            {
                // The prompt appears only when going Back with unsaved device changes; forward
                // navigation to a sub view never asks.
                var configDialog = new ConfirmConfig();
                {
                    // Yes/No buttons are used so that result maps directly to save or discard.
                    configDialog.UseYesNo();
                    configDialog.Message = "Save configuration?";
                    // This callback runs after the page has been left, so it saves the Project
                    // captured here, not the current page state.
                    configDialog.OnAction = async result =>
                    {
                        // Declining leaves the changes unsaved in the project view model; nothing
                        // is reverted.
                        if (result)
                        {
                            // Save configuration
                            await ProjectService.SaveAsync(Project);
                        }
                    };
                }

                // Confirm does not block, so base.OnNavigatedFrom runs before the user answers.
                DialogService.Confirm(configDialog);
            }

            // base
            base.OnNavigatedFrom(parameters);
        }
    }
}

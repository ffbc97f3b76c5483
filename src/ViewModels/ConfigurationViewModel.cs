/*
 * Backs the configuration screen of one project. Navigating in with New mode takes the project
 * from the "project" parameter, makes it the project service's current project and clears the
 * device's dirty flag. Returning from a sub-view re-raises the derived properties so edits made
 * there show. Sub-view commands pass the project's device view model on, save and delete go
 * through the project service, and sending opens the connect view in write mode. Leaving by Back
 * with unsaved changes asks whether to save.
 */
using MineTra.Services;
using MineTra.Transmitters;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MineTra.ViewModels
{
    public class ConfigurationViewModel : BaseNavigationViewModel
    {
        private ProjectViewModel m_Project;
        private readonly IBluetoothConnectionService m_ConnectionService;

        /// <summary>
        /// Used only as the getter's fallback when no transmitter is loaded; while one is loaded,
        /// the selection is read from the transmitter instead.
        /// </summary>
        private ErrorIndicationViewModel m_CurrentErrorIndication;

        public ConfigurationViewModel(INavigationService navigationService,
                                      IEventAggregator eventAggregator,
                                      IProjectService projectService,
                                      IDialogService dialogService,
                                      IBluetoothConnectionService connectionService) : base(
            navigationService, eventAggregator)
        {
            m_ConnectionService = connectionService;
            ProjectService = projectService;
            DialogService = dialogService;

            Title = "Configuration";
            // Each sub-view command reads Project.DeviceViewModel in NavigateToSubView, so
            // OnNavigatedTo must have set a project first.
            TransmitterInfoCommand = new DelegateCommand(() => NavigateToSubView("TransmitterInfoView"));
            TransmitterTagCommand = new DelegateCommand(() => NavigateToSubView("TransmitterTagView"));
            SensorTypeCommand = new DelegateCommand(() => NavigateToSubView("SensorTypeView"));
            TemperatureCommand = new DelegateCommand(() => NavigateToSubView("RangeView"));
            SaveCommand = new DelegateCommand(async () => await SaveAsync());
            // Sending writes nothing here; it opens the connect view with Action=Write in the
            // query.
            SendConfigurationCommand = new DelegateCommand(() => SendConfiguration());
            DeleteCommand = new DelegateCommand(async () => await DeleteAsync());
            ErrorMonitoringCommand = new DelegateCommand(() => NavigateToSubView("ErrorMonitoringView"));
            OutputCommand = new DelegateCommand(() => NavigateToSubView("OutputView"));
            ErrorCorrectionCommand = new DelegateCommand(() => NavigateToSubView("ErrorCorrectionView"));
            ErrorIndications = new List<ErrorIndicationViewModel>();
            HartCommand = new DelegateCommand(() => NavigateToSubView("HartView"));

            // Builds one view model, once, for each value Enum.GetValues returns;
            // CurrentErrorIndication picks its selection from this list by matching value.
            foreach (ErrorIndication errorIndication in Enum.GetValues(typeof(ErrorIndication)))
            {
                ErrorIndications.Add(new ErrorIndicationViewModel(errorIndication));
            }
        }

        public List<ErrorIndicationViewModel> ErrorIndications { get; private set; }

        public ProjectViewModel Project
        {
            get => m_Project;
            set => SetProperty(ref m_Project, value);
        }

        /// <summary>
        /// With no project both parts are null and the text becomes ",  wires"; a sensor named
        /// Pt100 with 3 wires gives "Pt100, 3 wires".
        /// </summary>
        public string SensorTypeDescription => $"{m_Project?.TransmitterViewModel.SensorType.Name}, {m_Project?.TransmitterViewModel.SensorType.Wires} wires";

        /// <summary>
        /// A project without a name can't be deleted; SaveAsync raises a change for this after each
        /// save.
        /// </summary>
        public bool CanDeleteProject => Project != null && Project.Name != null;

        private IProjectService ProjectService { get; set; }

        private IDialogService DialogService { get; set; }

        protected override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                Project = (ProjectViewModel)parameters["project"];
                // Stored in the shared project service so that other view models can reach the
                // same project.
                ProjectService.CurrentProject = Project;

                RaisePropertyChanged("CanDeleteProject");
                RaisePropertyChanged("SensorTypeDescription");
                RaisePropertyChanged("ErrorCorrectionStatus");
                RaisePropertyChanged("CurrentErrorIndication");
                // Cleared after loading so that only edits made afterwards count as unsaved when
                // OnNavigatedFrom checks it.
                Project.DeviceViewModel.IsDirty = false;

            }
            else
            {
                // The project reference is unchanged, so SetProperty would raise nothing; raising
                // Project by hand makes bindings re-read values that sub-views changed.
                RaisePropertyChanged("Project");
                RaisePropertyChanged("SensorTypeDescription");
                RaisePropertyChanged("ErrorCorrectionStatus");
                RaisePropertyChanged("CurrentErrorIndication");
            }


            base.OnNavigatedTo(parameters);
        }

        protected override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Without a project there is nothing to save, and base.OnNavigatedFrom is skipped as
            // well.
            if (Project == null)
            {
                return;
            }
            // Forward navigation into sub-views never prompts; only going back from this screen
            // with changes does.
            if (Project.DeviceViewModel.IsDirty && parameters.GetNavigationMode() == NavigationMode.Back)
            {
                // The dialog does not hold up navigation; the save runs later from the callback,
                // and only if the user answers yes.
                DialogService.Confirm(new Acr.UserDialogs.ConfirmConfig()
                {
                    OnAction = async result =>
                   {
                       if (result)
                       {
                           await ProjectService.SaveAsync(Project);
                       }
                   },
                    Message = "Save configuration?"
                }.UseYesNo());
            }

            base.OnNavigatedFrom(parameters);
        }

        public ICommand TransmitterInfoCommand { get; private set; }

        public ICommand TransmitterTagCommand { get; private set; }

        public ICommand SensorTypeCommand { get; private set; }

        public ICommand TemperatureCommand { get; private set; }

        public Prism.Commands.DelegateCommand SendConfigurationCommand { get; private set; }

        public ICommand SaveCommand { get; private set; }

        public Prism.Commands.DelegateCommand DeleteCommand { get; private set; }

        public ICommand ErrorMonitoringCommand { get; private set; }

        public ICommand OutputCommand { get; private set; }

        public ICommand ErrorCorrectionCommand { get; private set; }

        public ICommand HartCommand { get; private set; }

        private async void SendConfiguration()
        {
            await NavigateAsync("ConnectView?Action=Write");
        }

        /// <summary>
        /// "OFF" when no transmitter is loaded; otherwise "ON" only when error correction is
        /// enabled on it.
        /// </summary>
        public string ErrorCorrectionStatus => (m_Project?.TransmitterViewModel?.Transmitter == null) ? "OFF" : m_Project?.TransmitterViewModel.Transmitter.IsErrorCorrectionEnabled ?? false ? "ON" : "OFF";

        public object CurrentErrorIndication
        {
            get
            {
                // While a transmitter exists, the selection follows its SensorBreak value;
                // FirstOrDefault yields null when no list entry matches.
                if (Project != null && Project.DeviceViewModel != null && Project.TransmitterViewModel.Transmitter != null)
                {
                    return ErrorIndications.Where(x => x.ErrorIndication == Project.TransmitterViewModel.Transmitter.SensorBreak)
                        .FirstOrDefault();
                }

                return m_CurrentErrorIndication;
            }
            set
            {
                // A null selection is ignored and leaves both the previous selection and the
                // transmitter as they were.
                if (value == null)
                {
                    return;
                }
                // A value of any other type becomes null here, so the transmitter is left alone
                // but the stored fallback is cleared.
                m_CurrentErrorIndication = value as ErrorIndicationViewModel;

                if (m_CurrentErrorIndication != null && Project != null && Project.TransmitterViewModel != null && Project.TransmitterViewModel.Transmitter != null)
                {
                    // Break and short-circuit always receive the same indication from this one
                    // choice.
                    Project.TransmitterViewModel.Transmitter.SensorBreak = m_CurrentErrorIndication.ErrorIndication;
                    Project.TransmitterViewModel.Transmitter.SensorShortCircuit = m_CurrentErrorIndication.ErrorIndication;
                }

                RaisePropertyChanged("CurrentErrorIndication");
            }
        }

        private async void NavigateToSubView(string viewName)
        {
            // Sub-views receive the project's device view model under the "TransmitterViewModel"
            // key.
            var parameters = new NavigationParameters
            {
                {"TransmitterViewModel", Project.DeviceViewModel}
            };
            await NavigateAsync(viewName, parameters);
        }

        private async Task SaveAsync()
        {
            // The service reports success as a bool; only on success is IsSaving set for 700 ms so
            // the view can show feedback.
            var saved = await ProjectService.SaveAsync(Project);
            if (saved)
            {
                IsSaving = true;
                await Task.Delay(700);
                IsSaving = false;
            }
            // Raised whether or not the save succeeded.
            RaisePropertyChanged("CanDeleteProject");
        }

        private async Task DeleteAsync()
        {
            // Returns silently for an unnamed project, since deletion goes by name.
            if (!CanDeleteProject)
            {
                return;
            }

            // On success IsDeleting is pulsed for 700 ms like IsSaving; the project stays loaded
            // on this screen.
            var deleted = await ProjectService.DeleteAsync(Project.Name);
            if (deleted)
            {
                IsDeleting = true;
                await Task.Delay(700);
                IsDeleting = false;
            }
        }

        private bool m_IsSaving;

        public bool IsSaving
        {
            get => m_IsSaving;
            set => SetProperty(ref m_IsSaving, value);
        }

        private bool m_IsDeleting;

        public bool IsDeleting
        {
            get => m_IsDeleting;
            set => SetProperty(ref m_IsDeleting, value);
        }
    }
}

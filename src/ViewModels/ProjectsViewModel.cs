/*
 * Lists saved project configurations straight from the project service's Projects collection.
 * Metadata loads on the first navigation in, after which Projects, HasProjects and IsLoaded are
 * raised. Per-item commands pass the item's name to the project service to duplicate, rename or
 * delete it, or to the export service to share it. Opening loads the full project and navigates to
 * the device's configuration view under the main view, passing the project under "project", the
 * key that ConfigurationViewModel.OnNavigatedTo reads.
 */
using MineTra.Services;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;

namespace MineTra.ViewModels
{
    public class ProjectsViewModel : BaseNavigationViewModel
    {
        private ProjectMetadataViewModel m_CurrentProject;
        private readonly IDialogService m_DialogService;
        private readonly ISettingsService m_SettingsService;
        private readonly IExportService m_ExportService;
        private IProjectService ProjectService { get; set; }

        public DelegateCommand<ProjectMetadataViewModel> OpenCommand { get; private set; }
        public DelegateCommand<ProjectMetadataViewModel> DuplicateProjectCommand { get; private set; }
        public DelegateCommand<ProjectMetadataViewModel> RenameProjectCommand { get; private set; }
        public DelegateCommand<ProjectMetadataViewModel> DeleteProjectCommand { get; private set; }
        public DelegateCommand<ProjectMetadataViewModel> ShareCommand { get; private set; }
        /// <summary>
        /// Computed on each read with no notification of its own, so DeleteProject and
        /// LoadProjectsMetadata raise it by hand.
        /// </summary>
        public bool HasProjects => ProjectService.Projects.Count > 0;
        public bool IsLoaded { get; private set; }
        public ObservableCollection<ProjectMetadataViewModel> Projects => ProjectService.Projects;

        public ProjectsViewModel(INavigationService navigationService, IEventAggregator eventAggregator, IProjectService projectService, ISettingsService settingsService, IDialogService dialogService, IExportService exportService)
            : base(navigationService, eventAggregator)
        {
            Title = "My Configurations";
            // False until the first metadata load completes; because it is a plain property, its
            // change is raised manually.
            IsLoaded = false;
            m_DialogService = dialogService;
            m_SettingsService = settingsService;

                ProjectService = projectService;

            m_ExportService = exportService;

            OpenCommand = new DelegateCommand<ProjectMetadataViewModel>((project) => Open(project));
            DuplicateProjectCommand = new DelegateCommand<ProjectMetadataViewModel>((project) => DuplicateProject(project));
            RenameProjectCommand = new DelegateCommand<ProjectMetadataViewModel>((project) => RenameProject(project));
            DeleteProjectCommand = new DelegateCommand<ProjectMetadataViewModel>((project) => DeleteProject(project));
            ShareCommand = new DelegateCommand<ProjectMetadataViewModel>((project) => ShareProject(project)); 
        }

        private async void ShareProject(ProjectMetadataViewModel project)
        {
            // Sharing and the commands below pass only the project's name to the services.
            await m_ExportService.ExportAsync(project.Name);
        }

        private async void DeleteProject(ProjectMetadataViewModel project)
        {
            await ProjectService.DeleteAsync(project.Name);
                // Raised after the delete completes, so an empty-list state can appear once the
                // last project is gone.
                RaisePropertyChanged(nameof(HasProjects));
        }

        private async void RenameProject(ProjectMetadataViewModel project)
        {
            await ProjectService.RenameAsync(project.Name);
        }

        private async void DuplicateProject(ProjectMetadataViewModel project)
        {
            await ProjectService.Duplicate(project.Name);
        }

        protected override  void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Only a fresh navigation loads, so coming back from an opened project keeps the list
            // as it is.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                LoadProjectsMetadata();
            }
        }

        protected override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        private async void LoadProjectsMetadata()
        {
            await ProjectService.LoadProjectsMetadataAsync();
            // The flag is set and all three changes are raised only after the service has filled
            // its collection.
            IsLoaded = true;
            RaisePropertyChanged(nameof(Projects));
            RaisePropertyChanged(nameof(HasProjects));
            RaisePropertyChanged(nameof(IsLoaded));

        }

        private async void Open(ProjectMetadataViewModel selectedProjectMetadata)
        {
            var project = await ProjectService.LoadAsync(selectedProjectMetadata.Name);
            // A project that fails to load leaves the list screen in place.
            if (project == null)
            {
                return;
            }
            var parameters = new NavigationParameters();
            parameters.Add("project", project);

            // The absolute path rebuilds the stack as navigation page, main view, then the
            // device's configuration view; a ConfigurationViewUri of "ConfigurationView" gives
            // "/NavigationPage/MainView/ConfigurationView".
            string navigationUri = "/NavigationPage/MainView/" + project.DeviceViewModel.ConfigurationViewUri;
            await NavigateAsync(navigationUri, parameters);
        }
    }
}

/*
 * Manages saved device configurations ("projects") as file pairs in the local root folder. Each
 * project has a project file holding the device serialized as JSON and a metadata file holding
 * manufacture id, product id and name. Projects lists the metadata view models, and load, save and
 * delete keep that list in step with the disk. Loading needs valid metadata because the device
 * factory builds the device from both the configuration text and the metadata. Rename is a copy
 * under a new name followed by a silent delete of the old files, and user choices go through
 * IDialogService.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using PCLExt.FileStorage;

using Acr.UserDialogs;

using Newtonsoft.Json;
using Prism.Mvvm;

using MineTra.Transmitters;
using MineTra.Utilities;
using MineTra.ViewModels;

namespace MineTra.Services
{
    public class ProjectService : BaseViewModel, IProjectService
    {
        private readonly IDeviceMetadataService m_DeviceMetadataService;
        private readonly IDialogService m_DialogService;
        private readonly Devices.Utilities.DeviceFactory m_DeviceFactory;
        /// <summary>
        /// Created in the constructor, so Projects is never null. LoadProjectsMetadataAsync swaps
        /// in a new instance.
        /// </summary>
        private ObservableCollection<ProjectMetadataViewModel> m_Projects;

        public ProjectViewModel CurrentProject { get; set; }

        public ProjectService(IDialogService dialogService, IDeviceMetadataService deviceMetadataService, Devices.Utilities.DeviceFactory deviceFactory)
        {
            m_DeviceMetadataService = deviceMetadataService;
            m_DeviceFactory = deviceFactory;
            m_DialogService = dialogService;

            m_Projects = new ObservableCollection<ProjectMetadataViewModel>();
        }

        /// <summary>
        /// A new folder object is created on each access. All files sit flat in this folder, so a
        /// project name is also its file key.
        /// </summary>
        private IFolder StorageLocation => new PCLExt.FileStorage.Folders.LocalRootFolder();

        public ObservableCollection<ProjectMetadataViewModel> Projects
        {
            get => m_Projects;
            private set
            {
                SetProperty(ref m_Projects, value);
            }
        }

        /// <summary>
        /// The current list is cleared first so bound views empty at once, then a fresh collection
        /// is assigned. Only metadata files drive the list. A project file with no usable metadata
        /// is not listed, while valid metadata is listed even without its project file.
        /// </summary>
        public async Task LoadProjectsMetadataAsync()
        {
            Projects.Clear();

            ObservableCollection<ProjectMetadataViewModel> projects = new ObservableCollection<ProjectMetadataViewModel>();

            foreach (IFile file in await StorageLocation.GetFilesAsync("*"))
            {
                if (Path.GetExtension(file.Name) != Constants.MetaFileExtension)
                {
                    continue;
                }

                // The project name is the metadata file name without its extension.
                ProjectMetadataViewModel projectMetadataViewModel = await LoadMetadata(Path.GetFileNameWithoutExtension(file.Name));

                if (projectMetadataViewModel != null)
                {
                    projects.Add(projectMetadataViewModel);
                }
            }

            Projects = projects;
        }

        /// <summary>
        /// The project must already be in Projects. The old files are deleted only after the copy
        /// under the new name succeeds. If the copy is cancelled or fails, the method still returns
        /// true and the old project stays in place.
        /// </summary>
        public async Task<bool> RenameAsync(string projectName)
        {
            ProjectMetadataViewModel project = Projects.Where((x) => x.Name == projectName).FirstOrDefault();

            if (await CopyProject(project.Name, true))
            {
                return await DeleteAsync(project.Name, true);
            }

            return await Task.FromResult(true);
        }

        /// <summary>
        /// Tries names with an increasing suffix up to 9999 and returns the first one with no
        /// project file. For example, if "Line(1)" exists, "Line" yields "Line(2)".
        /// </summary>
        private async Task<string> GenerateNewProjectNameAsync(string projectName)
        {
            int dupe = 1;
            while (dupe < 10000)
            {
                string newProjectName = string.Format("{0}({1})", projectName, dupe);

                if (!await ProjectExist(newProjectName))
                {
                    return newProjectName;
                }

                ++dupe;
            }

            throw new IOException("No free projectname found");
        }

        private async Task<bool> ProjectExist(string projectName)
        {
            // Only the project file is checked, not the metadata file.
            ExistenceCheckResult fileCheck = await StorageLocation.CheckExistsAsync(projectName + Constants.ProjectFileExtension);
            return fileCheck == ExistenceCheckResult.FileExists;
        }

        /// <summary>
        /// A duplicate offers a generated free name as the prompt default, while a rename starts
        /// with an empty default. A blank answer keeps that default, so a blank rename ends with
        /// false. The source is read from disk, not from CurrentProject, then saved under the new
        /// name.
        /// </summary>
        private async Task<bool> CopyProject(string projectName, bool isRename)
        {
            string fileName = string.Empty;

            if (!isRename)
            {
                // An IOException from name generation is not caught and propagates to the caller.
                fileName = await GenerateNewProjectNameAsync(projectName);
            }

            string message = isRename ? $"Rename configuration '{projectName}'" : $"Duplicate configuration '{projectName}'";
            PromptResult promptResult = await m_DialogService.PromptAsync("Enter new configuration name", message, "OK", "Cancel", fileName);

            if (!promptResult.Ok)
            {
                return false;
            }

            if (!string.IsNullOrWhiteSpace(promptResult.Text))
            {
                fileName = promptResult.Text ?? "";
            }

            if (string.IsNullOrWhiteSpace(fileName))
            {
                return false;
            }

            if (await ProjectExist(promptResult.Text))
            {
                bool overwrite = await m_DialogService.ConfirmAsync("Configuration name already exists, overwrite?", "Warning", "Yes","No");

                // A rename onto its own name keeps the project as it is.
                if (!overwrite || (isRename && fileName == projectName))
                {
                    return false;
                }
            }

            ProjectViewModel project = await LoadAsync(projectName);
            if (project == null)
            {
                return false;
            }

            // Because Name is now non-empty, SaveAsync writes straight to this name without
            // prompting again.
            project.Name = fileName;

            return await SaveAsync(project);
        }

        public async Task<bool> Duplicate(string projectName)
        {
            return await CopyProject(projectName, false);
        }

        /// <summary>
        /// With silent set, as RenameAsync uses it, no confirmation is shown. An error while
        /// deleting the project file propagates to the caller. Errors while deleting the metadata
        /// file are swallowed.
        /// </summary>
        public async Task<bool> DeleteAsync(string projectName, bool silent)
        {
            if (!silent)
            {
                bool delete = await m_DialogService.ConfirmAsync($"Do you want to delete the configuration '{projectName}'", "Delete configuration", "Yes", "No");
                if (!delete)
                {
                    return false;
                }
            }

            IFolder storageFolder = StorageLocation;
            string fileName = projectName + Constants.ProjectFileExtension;

            ExistenceCheckResult existenceCheck = await storageFolder.CheckExistsAsync(fileName);
            // With no project file, nothing is removed: the Projects entry and the metadata file
            // both stay.
            if (existenceCheck != ExistenceCheckResult.FileExists)
            {
                return true;
            }

            ProjectMetadataViewModel project = Projects.Where((x) => x.Name == projectName).FirstOrDefault();
            if (project != null)
            {
                Projects.Remove(project);
            }

            IFile file = await storageFolder.GetFileAsync(fileName);
            await file.DeleteAsync();

            await DeleteMetadataFileAsync(projectName);
            return true;
        }

        /// <summary>
        /// A missing file is ignored, and any deletion error is swallowed.
        /// </summary>
        private async Task DeleteMetadataFileAsync(string projectName)
        {
            IFolder storageFolder = StorageLocation;
            string fileName = projectName + Constants.MetaFileExtension;

            ExistenceCheckResult existenceCheck = await storageFolder.CheckExistsAsync(fileName);
            if (existenceCheck != ExistenceCheckResult.FileExists)
            {
                return;
            }

            try
            {
                IFile file = await storageFolder.GetFileAsync(fileName);
                await file.DeleteAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns null when the file is missing or empty. If the metadata is unusable, the project
        /// file is deleted as well. Any other failure shows an alert and keeps the files.
        /// </summary>
        public async Task<ProjectViewModel> LoadAsync(string projectName)
        {
            try
            {
                IFolder storageFolder = StorageLocation;
                string fileName = projectName + Constants.ProjectFileExtension;

                ExistenceCheckResult checkFile = await storageFolder.CheckExistsAsync(fileName);
                // Only NotFound returns early here. Other results fall through to GetFileAsync,
                // and an exception from it lands in the catch below.
                if (checkFile == ExistenceCheckResult.NotFound)
                {
                    return null;
                }

                ProjectMetadataViewModel projectMetadata = await LoadMetadata(projectName);
                if (projectMetadata == null)
                {
                    IFile errorFile = await storageFolder.GetFileAsync(fileName);
                    await errorFile.DeleteAsync();
                    return null;
                }
                
                IFile file = await storageFolder.GetFileAsync(fileName);
                string configuration =  await file.ReadAllTextAsync();

                if (string.IsNullOrEmpty(configuration))
                {
                    return null;
                }

                Devices.IDevice specificDevice = await m_DeviceFactory.CreateDevice(configuration, projectMetadata.ProjectMetadata);
                Devices.IDevice device = await m_DeviceFactory.CreateDevice(configuration, projectMetadata.ProjectMetadata);

                // The view model wraps the device. IsDirty is then cleared because the freshly
                // loaded state matches the files.
                var viewModel = new ProjectViewModel(m_DeviceFactory.CreateByDevice(device), projectName);

                viewModel.IsDirty = false;
                return viewModel;
                
            }
            catch (Exception ex)
            {
                await m_DialogService.AlertAsync($"Failed to load configuration! Exception = {ex.Message}", "Error", null);
            }

            return null;
        }

        /// <summary>
        /// An unnamed project prompts for a name and asks before overwriting. A named project
        /// overwrites its file without asking. The prompted name stays on the project even if the
        /// overwrite is declined. The device is written first, then the metadata. Any exception
        /// shows an alert and returns false.
        /// </summary>
        public async Task<bool> SaveAsync(ProjectViewModel project)
        {
            try
            {
                IFolder storageFolder = StorageLocation;

                var fileName = string.Empty;

                if (string.IsNullOrEmpty(project.Name))
                {
                    PromptResult promptResult = await m_DialogService.PromptAsync("Enter configuration name", "Save configuration");

                    if (!promptResult.Ok)
                    {
                        return false;
                    }

                    project.Name = promptResult.Text;

                    fileName = project.Name + Constants.ProjectFileExtension;
                    var existenceCheck = await storageFolder.CheckExistsAsync(fileName);
                    if (existenceCheck == ExistenceCheckResult.FileExists)
                    {
                        bool overwrite = await m_DialogService.ConfirmAsync("Configuration name already exists, overwrite?", "Warning", "Yes", "No");
                        
                        if (!overwrite)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    fileName = project.Name + Constants.ProjectFileExtension;
                }

                IFile storageFile = await storageFolder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);

                var configuration = string.Empty;
                // Serialization runs on a separate task, off the calling thread.
                await Task.Factory.StartNew(() =>
                {
                    configuration = JsonConvert.SerializeObject(project.DeviceViewModel.Device, Formatting.Indented);
                });

                await storageFile.WriteAllTextAsync(configuration);
                // WriteMetadata derives the metadata file name from fileName by swapping the
                // extension.
                ProjectMetadataViewModel projectMetadata = await WriteMetadata(fileName, project);

                project.IsDirty = false;

                // An entry that already exists is kept as it is, not replaced by the newly written
                // metadata.
                ProjectMetadataViewModel existingProject = Projects.Where((x) => x.Name == project.Name).FirstOrDefault();
                if (existingProject == null)
                {
                    Projects.Add(projectMetadata);
                }
            }
            catch (Exception ex)
            {
                await m_DialogService.AlertAsync($"Failed to save configuration! Exception = {ex.Message}", "Error", null);

                // Any entry with this name is removed, including one that was listed before this
                // save.
                var existingProject = Projects.Where((x) => x.Name == project.Name).FirstOrDefault();
                if (existingProject != null)
                {
                    Projects.Remove(existingProject);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null for a missing or empty file, for JSON that does not deserialize, or for
        /// metadata missing ManufactureId, ProductId or Name. All exceptions are swallowed. The
        /// device comes from DeviceMetadataService, so it is null when no loaded transmitter
        /// matches the product id.
        /// </summary>
        private async Task<ProjectMetadataViewModel> LoadMetadata(string projectName)
        {
            try
            {
                IFolder storageFolder = StorageLocation;
                string fileName = projectName + Constants.MetaFileExtension;

                ExistenceCheckResult checkFile = await storageFolder.CheckExistsAsync(fileName);
                if (checkFile != ExistenceCheckResult.FileExists)
                {
                    return null;
                }

                IFile file = await storageFolder.GetFileAsync(fileName);
                string configuration = await file.ReadAllTextAsync();

                if (string.IsNullOrEmpty(configuration))
                {
                    return null;
                }

                ProjectMetadata? projectMetadata = null;
                await Task.Factory.StartNew(() =>
                {
                    projectMetadata = JsonConvert.DeserializeObject<ProjectMetadata>(configuration);
                });

                if (projectMetadata == null || string.IsNullOrEmpty(projectMetadata.ManufactureId) || string.IsNullOrEmpty(projectMetadata.ProductId) || string.IsNullOrEmpty(projectMetadata.Name))
                {
                    return null;
                }

                DeviceMetadata? device = m_DeviceMetadataService.GetDeviceByProductId(projectMetadata.ProductId);
                return new ProjectMetadataViewModel(projectMetadata, device);
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Exceptions here are not caught and surface in SaveAsync's catch.
        /// </summary>
        private async Task<ProjectMetadataViewModel> WriteMetadata(string fileName, ProjectViewModel project)
        {
            IFolder storageFolder = StorageLocation;
            string metadataFileName = Path.ChangeExtension(fileName, Constants.MetaFileExtension);

            IFile storageFile = await storageFolder.CreateFileAsync(metadataFileName, CreationCollisionOption.ReplaceExisting);

            DeviceMetadata metadata = project.DeviceViewModel.Device.Metadata;

            var configuration = string.Empty;
            // Only the first manufacture id is saved, so the device metadata needs at least one
            // entry.
            var projectMetadata = new ProjectMetadata(metadata.ManufactureIds[0], metadata.ProductId, project.Name);
            await Task.Factory.StartNew(() =>
            {
                configuration = JsonConvert.SerializeObject(projectMetadata, Formatting.Indented);
            });

            await storageFile.WriteAllTextAsync(configuration);

            DeviceMetadata? device = m_DeviceMetadataService.GetDeviceByProductId(projectMetadata.ProductId);
            return new ProjectMetadataViewModel(projectMetadata, device);
        }
    }
}

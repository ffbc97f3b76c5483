using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MineTra.ViewModels;

namespace MineTra.Services
{
    /// <summary>
    /// The saved configurations (projects): list, load, save, rename, duplicate and delete.
    /// </summary>
    public interface IProjectService
    {
        /// <summary>
        /// The saved projects, filled by LoadProjectsMetadataAsync.
        /// </summary>
        ObservableCollection<ProjectMetadataViewModel> Projects { get; }

        /// <summary>
        /// The project being edited.
        /// </summary>
        ProjectViewModel CurrentProject { get; set; }

        Task LoadProjectsMetadataAsync();

        Task<bool> RenameAsync(string projectName);

        Task<bool> Duplicate(string projectName);

        /// <summary>
        /// Asks before deleting unless silent.
        /// </summary>
        Task<bool> DeleteAsync(string projectName, bool silent = false);

        Task<ProjectViewModel> LoadAsync(string projectName);

        Task<bool> SaveAsync(ProjectViewModel project);
    }
}

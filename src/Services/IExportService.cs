using System.Threading.Tasks;
using MineTra.Devices;

namespace MineTra.Services
{
    /// <summary>
    /// Sends a configuration as a .tcf file or as a PDF record.
    /// </summary>
    public interface IExportService
    {
        Task ExportAsync(string projectName);

        Task ExportAsync(IDevice device);

        Task ExportAsPdfAsync(IDevice device);
    }
}

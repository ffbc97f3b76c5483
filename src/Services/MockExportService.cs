/*
 * Implements the export interface with all three methods returning an already completed task, so
 * callers go on without any file being written, emailed or shared.
 */
using MineTra.Devices;
using System.Threading.Tasks;

namespace MineTra.Services
{
    public class MockExportService : IExportService
    {
        public Task ExportAsPdfAsync(IDevice transmitter)
        {
            return Task.CompletedTask;
        }

        public Task ExportAsync(string projectName)
        {
            return Task.CompletedTask;
        }

        public Task ExportAsync(IDevice transmitter)
        {
            return Task.CompletedTask;
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The phone runs are timed as a person's actions are: one phone at a time keeps them from starving each other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MineTra.Tests
{
    /// <summary>
    /// Runs the phone (stubs/Phone, the app's start) as its own process over a storage folder, feeds it
    /// the user's commands and returns what it printed.
    /// </summary>
    public class PhoneRun : IDisposable
    {
        public PhoneRun()
        {
            Data = Path.Combine(Path.GetTempPath(), "minetra-phone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Data);
        }

        /// <summary>The phone's storage folder, kept between runs of this object.</summary>
        public string Data { get; }

        /// <summary>Starts the phone, gives it the commands (one a line) and returns its output.</summary>
        public string Run(params string[] commands)
        {
            string phone = Path.Combine(AppContext.BaseDirectory, "Phone.dll");
            var info = new ProcessStartInfo("dotnet", $"\"{phone}\" --data \"{Data}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = Data,
            };
            using (var process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEndAsync();
                foreach (var command in commands)
                {
                    process.StandardInput.WriteLine(command);
                }
                process.StandardInput.WriteLine("quit");
                process.StandardInput.Close();
                if (!process.WaitForExit(120000))
                {
                    process.Kill(true);
                    throw new TimeoutException("the phone did not stop: " + output.Result);
                }
                return output.Result + error.Result;
            }
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(Data, true);
            }
            catch (IOException)
            {
            }
        }
    }
}

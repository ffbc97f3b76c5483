/*
 * Exports a device configuration as a base64-encoded JSON file, or as a one-page PDF protocol,
 * through the email composer or the share sheet, and imports such a file back as a saved project.
 * Both JSON export paths serialize with SerializeTransmitter, and UseEmailExport picks email or
 * share. Import runs off static state: assigning ExternalFileContent stores the bytes and calls
 * Import on the last constructed instance, and the constructor also calls Import, so bytes stored
 * before any instance existed are still picked up. ImportAsync decodes with ReadContent, resolves
 * metadata, builds and validates the device, then saves a project.
 */
using MineTra.Devices;
using MineTra.Devices.Utilities;
using MineTra.Transmitters;
using MineTra.ViewModels;
using MineTra.ViewModels.Devices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MineTra.Services
{
    public class ExportService : IExportService
    {
        /// <summary>
        /// Last constructed instance, used by the static ExternalFileContent setter to start an
        /// import; while it is null the setter only stores the bytes.
        /// </summary>
        private static ExportService m_Instance;

        static readonly string FileExtension = ".tcf";
        private readonly IAppInfoService m_AppInfoService;
        private readonly IDialogService m_DialogService;
        private readonly IDeviceMetadataService m_DeviceMetadataService;
        private readonly DeviceFactory m_DeviceFactory;
        private readonly IProjectService m_ProjectService;
        private readonly ISettingsService m_SettingsService;

        /// <summary>
        /// Text inside double quotes is kept whole, and text outside quotes is split on comma,
        /// semicolon or colon with empty parts dropped. Example: a,b;"x,y" splits on quotes into
        /// "a,b;", "x,y" and "", and yields a, b and x,y. Spaces are not trimmed, so "a, b" gives "
        /// b".
        /// </summary>
        private List<string> EmailTo
        {
            get
            {
                // Amenden with , ; : as devider to array
                return m_SettingsService.DefaultEmail.Split('"')                   // Split all elements separated by quotes character (")
                    .Select((element, index) =>
                        index % 2 == 0                                          // If even index
                        ? element.Split(new[] { ',', ';', ':' }, StringSplitOptions.RemoveEmptyEntries) // Split the item along the comma
                        : new string[] { element })                             // Keep the entire item
                    .SelectMany(element => element).ToList();                   // Concatenate all the split items and accept them as an Array.
            }
        }

        public static byte[] ExternalFileContent
        {
            get => m_ExternalFileContent;

            set
            {
                m_ExternalFileContent = value;
                // Import clears this field through the same setter before importing, so the nested
                // Import call sees null and returns, and each assigned array is imported once.
                m_Instance?.Import();
            }
        }

        /// <summary>
        /// Android always exports by email; other platforms use email only when DefaultEmail has
        /// non-whitespace text, otherwise the share sheet.
        /// </summary>
        private bool UseEmailExport => DeviceInfo.Platform == DevicePlatform.Android || m_SettingsService.DefaultEmail.Trim().Length > 0;

        public ExportService(IAppInfoService appInfoService, IDialogService dialogService, IDeviceMetadataService deviceMetadataService, DeviceFactory deviceFactory, IProjectService projectService, ISettingsService settingsService)
        {
            m_AppInfoService = appInfoService;
            m_DialogService = dialogService;
            m_DeviceMetadataService = deviceMetadataService;
            m_DeviceFactory = deviceFactory;
            m_ProjectService = projectService;
            m_SettingsService = settingsService;

            // The instance is registered before Import runs, so later setter assignments reach it;
            // Import here handles content that arrived before construction.
            m_Instance = this;
            Import();
        }

        private static byte[] m_ExternalFileContent;

        /// <summary>
        /// Wraps the device as {Product, Version: 1, Configuration: serialized device} in indented
        /// JSON, then returns the UTF-8 bytes as base64. ReadContent reverses this and rejects any
        /// version other than 1, so the two must change together.
        /// </summary>
        private string SerializeTransmitter(IDevice device)
        {
            var sb = new StringBuilder();

            using (TextWriter sw = new StringWriter(sb))
            using (JsonTextWriter jsonWriter = new JsonTextWriter(sw))
            {
                jsonWriter.Formatting = Formatting.Indented;
                jsonWriter.WriteStartObject();
                jsonWriter.WritePropertyName("Product");
                jsonWriter.WriteValue(device.Metadata.Id);
                jsonWriter.WritePropertyName("Version");
                jsonWriter.WriteValue(1);
                jsonWriter.WritePropertyName("Configuration");

                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(jsonWriter, device);

                jsonWriter.WriteEndObject();
            }

            // The builder is read only after the using block, when both writers have been disposed
            // and the complete JSON is in it.
            var bytes = Encoding.UTF8.GetBytes(sb.ToString());
            return Convert.ToBase64String(bytes);
        }

        private async Task ExportEmailAsync(IDevice device)
        {
            var content = SerializeTransmitter(device);
            // The timestamp has one-second resolution, so two exports of the same device within
            // one second write the same cache file.
            var fileName = "Configuration " + device.Metadata.Name + " " + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + FileExtension;
            var file = Path.Combine(FileSystem.CacheDirectory, fileName);
            File.WriteAllText(file, content);

            try
            {
                var message = new EmailMessage
                {
                    Subject = fileName,
                    Body = fileName,
                    To = EmailTo
                };

                // Sent as application/octet-stream because the content is base64 text in a custom
                // .tcf format.
                message.Attachments.Add(new EmailAttachment(file, "application/octet-stream"));

                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                await m_DialogService.AlertAsync("No email is configured on the device!", "Error");
            }
            catch (Exception e)
            {
                await m_DialogService.AlertAsync("Email error " + e.Message, "Error");
            }
        }

        private async Task ExportShareAsync(string projectName, IDevice device)
        {
            var content = SerializeTransmitter(device);
            // The file name is the project name alone, so exporting the same project again
            // overwrites the cached file.
            var fileName = projectName + FileExtension;
            var file = Path.Combine(FileSystem.CacheDirectory, fileName);
            File.WriteAllText(file, content);

            var request = new ShareFileRequest
            {
                Title = projectName,
                File = new ShareFile(file),
                PresentationSourceBounds = DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Idiom == DeviceIdiom.Tablet
                       ? new Rectangle(600, 600, 0, 0)
                : Rectangle.Empty
            };

            await Share.RequestAsync(request);
        }

        /// <summary>
        /// Loads the named project and exports its device; a failure in loading or exporting is
        /// reported with the full exception text.
        /// </summary>
        public async Task ExportAsync(string projectName)
        {
            try
            {
                ProjectViewModel project = await m_ProjectService.LoadAsync(projectName);

                if (UseEmailExport)
                {
                    await ExportEmailAsync(project.DeviceViewModel.Device);
                }
                else
                {
                    await ExportShareAsync(projectName, project.DeviceViewModel.Device);
                }
            }
            catch (Exception e)
            {
                m_DialogService?.AlertAsync($"Export configuration error: {e}", "Error");
            }
        }

        public async Task ExportAsync(IDevice device)
        {
            try
            {
                if (UseEmailExport)
                {
                    await ExportEmailAsync(device);
                }
                else
                {
                    // Device name plus timestamp becomes both the share title and the .tcf file
                    // name.
                    string projectName = device.Metadata.Name + " " + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                    await ExportShareAsync(projectName, device);
                }
            }
            catch (Exception e)
            {
                m_DialogService?.AlertAsync($"Export configuration error: {e}", "Error");
            }
        }

        /// <summary>
        /// Draws the configuration protocol on one page at fixed coordinates: the title at (250,
        /// 80) in size 20, then one row per field from y = 130 in 15-point steps, with the key at x
        /// = 50 and the bold value at x = 320. For example, the third field lands at y = 160. Date
        /// and signature sit at y = 750 and 770, then the PDF is saved to the cache and emailed or
        /// shared.
        /// </summary>
        public async Task ExportAsPdfAsync(IDevice device)
        {
            ConfigurationProtocol transmitterProtocol = device.GetConfigurationProtocol();

            PdfDocument document = new PdfDocument();
            PdfPage page = document.AddPage();
            XGraphics gfx = XGraphics.FromPdfPage(page);

            // The font family is picked per platform: "sans-serif" on Android, "Helvetica"
            // elsewhere.
            string font = DeviceInfo.Platform == DevicePlatform.Android ? "sans-serif" : "Helvetica";
            XFont xfont = new XFont(font, 10, XFontStyleEx.Regular);
            XFont xfontbold = new XFont(font, 10, XFontStyleEx.Bold);
            XSolidBrush brush = new XSolidBrush(XColor.FromArgb(0, 0, 0));

            gfx.DrawString(transmitterProtocol.Title, new XFont(font, 20), brush, 250, 80);

            // Ausgabe der Tabelle
            var rowY = 130;
            var lineHeight = 15;

            foreach (ConfigurationProtocolField row in transmitterProtocol.Fields)
            {
                gfx.DrawString(row.Key, xfont, brush, 50, rowY);
                gfx.DrawString(row.Value, xfontbold, brush, 320, rowY);

                rowY += lineHeight;
            }

            gfx.DrawString("Date", xfont, brush, 50, 750);
            gfx.DrawString(transmitterProtocol.Date, xfontbold, brush, 300, 750);

            gfx.DrawString("Signature:", xfont, brush, 50, 770);

            // Unterschriftenlinie zeichnen
            var pen = new XPen(XColor.FromArgb(0, 0, 0));
            // The signature line runs from x = 300 to 500 at the same y as the "Signature:" label.
            gfx.DrawLine(pen, new XPoint(300, 770), new XPoint(500, 770));

            var fileName = "Configuration " + device.Metadata.Name + " " + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".pdf";
            var projectName = device.Metadata.Name + " " + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            var file = Path.Combine(FileSystem.CacheDirectory, fileName);

            document.Save(file);

            try
            {
                if (UseEmailExport)
                {
                    var message = new EmailMessage
                    {
                        Subject = fileName,
                        Body = fileName,
                        To = EmailTo
                    };

                    // No content type is given here, unlike the .tcf attachment.
                    message.Attachments.Add(new EmailAttachment(file));

                    await Email.ComposeAsync(message);
                }
                else
                {
                    var request = new ShareFileRequest
                    {
                        Title = projectName,
                        File = new ShareFile(file)
                    };

                    await Share.RequestAsync(request);
                }
            }
            catch (FeatureNotSupportedException)
            {
                await m_DialogService.AlertAsync("No email is configured on the device!", "Error");
            }
            catch (Exception e)
            {
                await m_DialogService.AlertAsync("Email error " + e.Message, "Error");
            }
        }

        /// <summary>
        /// Being async void lets the constructor and the static setter start an import without
        /// awaiting it; ImportAsync catches its own exceptions. The content is read and cleared
        /// before awaiting, so an assignment made during the import is handled by its own call.
        /// </summary>
        private async void Import()
        {
            var exportedContent = ExternalFileContent;

            if (exportedContent != null)
            {
                ExternalFileContent = null;
                await ImportAsync(exportedContent);
            }
        }

        /// <summary>
        /// Any failure shows the exception message and saves no project. This includes bad base64
        /// or JSON, an unsupported version, an unknown product, a null device or an invalid
        /// configuration.
        /// </summary>
        private async Task ImportAsync(byte[] exportedContent)
        {
            try
            {
                ReadContent(exportedContent, out var productId, out var content);

                // Find product with this metadata
                DeviceMetadata metadata = m_DeviceMetadataService.GetDeviceById(productId);
                if (metadata is null)
                    throw new InvalidDataException("Transmitter is not supported by this app!");

                IDevice device = await m_DeviceFactory.CreateDevice(content, metadata);
                if (device is null)
                    throw new InvalidDataException("Errors in configuration");
                IDeviceViewModel deviceViewModel = m_DeviceFactory.CreateByDevice(device);

                if (!deviceViewModel.IsConfigurationValid)
                    throw new InvalidDataException("Errors in configuration");

                var project = new ProjectViewModel(deviceViewModel);
                await m_ProjectService.SaveAsync(project);

            }
            catch (Exception e)
            {
                await m_DialogService.AlertAsync(e.Message, "Error");
            }
        }

        /// <summary>
        /// Reverses SerializeTransmitter: file bytes become base64 text, which is decoded to UTF-8
        /// JSON. Property names match case-insensitively. A missing Version stays 0 and is
        /// rejected, a missing Product leaves "" for the metadata lookup, and a missing
        /// Configuration leaves "".
        /// </summary>
        private void ReadContent(byte[] exportedContent, out string product, out string configuration)
        {
            var base64String = System.Text.Encoding.UTF8.GetString(exportedContent);
            byte[] data = Convert.FromBase64String(base64String);
            var decodedString = Encoding.UTF8.GetString(data);

            var version = 0;
            product = "";
            configuration = "";

            JObject o = JObject.Parse(decodedString);
            if (o.TryGetValue("Product", StringComparison.OrdinalIgnoreCase, out JToken product_token))
                product = product_token.Value<string>();
            if (o.TryGetValue("Version", StringComparison.OrdinalIgnoreCase, out JToken version_token))
                version = version_token.Value<int>();

            if (version != 1)
                throw new InvalidDataException("Fileformat version not supported by this app");

            if (o.TryGetValue("Configuration", StringComparison.OrdinalIgnoreCase, out JToken configuration_token))
                configuration = configuration_token.ToString();
        }
    }
}

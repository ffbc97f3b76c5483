/*
 * Exercises sharing and importing of saved configurations, the PDF protocol and the product page
 * through scripted phone runs. Attachment finds the file the app hands to the share intent in the
 * run's output. Each test checks that the file lies under the phone's data folder. It then opens
 * the file on a second phone, compares stored project files, or reads the PDF's text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace MineTra.Tests
{
    /// <summary>
    /// Share (.tcf) and its import with `open`, the PDF protocol and the product page, run from the phone.
    /// </summary>
    public class ExportTests
    {
        /// <summary>The file the phone handed to mail or share.</summary>
        static string Attachment(string output, string extension)
        {
            // Lazy groups take the first SEND intent whose stream path ends in the extension
            // followed by a space; the extension goes into the pattern unescaped.
            var match = Regex.Match(output, @"\[phone\] opens android\.intent\.action\.SEND .*?stream=(.*?\." + extension + ") ");
            // With no such intent, the test fails here and the message names the missing
            // extension.
            Assert.True(match.Success, "no attachment ." + extension);
            return match.Groups[1].Value;
        }

        [Fact]
        public void ASharedConfigurationFileIsImportedByAnotherPhoneWithEveryField()
        {
            using (var phone = new PhoneRun())
            using (var other = new PhoneRun())
            {
                string output = Screens.First(phone, "tap New Configuration", "tap Transmitter 330", "tap Tag", "type Transmitter tag = TT01", "back",
                    "tap Output", "tap 20...4", "back", "tap Save", "answer OK: P1", "back", "back", "tap My Configurations", "tap P1 > Share");
                string file = Attachment(output, "tcf");
                Assert.StartsWith(phone.Data, file);

                string imported = Screens.First(other, "open " + file, "answer OK: Imported", "tap My Configurations", "tap Imported");
                Assert.Contains("Enter configuration name", Screens.After(imported, "open " + file));
                Assert.Contains("(Tag / User sign TT01 /)", Screens.After(imported, "tap Imported"));
                // The import must reproduce the project file exactly, which covers every field
                // beyond the tag shown.
                Assert.Equal(File.ReadAllText(Path.Combine(phone.Data, "files", "P1.project")), File.ReadAllText(Path.Combine(other.Data, "files", "Imported.project")));
            }
        }

        [Fact]
        public void ASavedIndicatorReopensWithItsInfoPageAndExportsBothFiles()
        {
            using (var phone = new PhoneRun())
            {
                Screens.First(phone, "tap New Configuration", "tap Indicator SC1805", "tap Save", "answer OK: Loop X");
                string output = phone.Run("tap My Configurations", "tap Loop X", "tap Indicator", "tap Export Configuration Export", "tap Export Configuration Protocol");

                // The info page of the reopened indicator shows an eight-digit date and a counter
                // of 0.
                Assert.Matches(@"\(Configuration Date / Counter \d{8} / 0\)", Screens.After(output, "tap Indicator"));
                Assert.StartsWith(phone.Data, Attachment(output, "tcf"));
                Assert.StartsWith(phone.Data, Attachment(output, "pdf"));
            }
        }

        [Fact]
        public void AFileThatIsNoConfigurationIsRefused()
        {
            using (var phone = new PhoneRun())
            {
                string file = Path.Combine(phone.Data, "other.tcf");
                // The file is JSON under Base64 with Version 2, and the run must end in the
                // unsupported-version message.
                File.WriteAllText(file, Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"Product\": \"330\", \"Version\": 2}")));
                string output = Screens.First(phone, "open " + file);
                Assert.Contains("Fileformat version not supported by this app", Screens.After(output, "open " + file));
            }
        }

        [Fact]
        public void TheProtocolIsExportedAsPdfWithTheValuesAndTheProductPageOpens()
        {
            using (var phone = new PhoneRun())
            {
                string output = Screens.First(phone, "tap New Configuration", "tap Transmitter 330", "tap Tag", "type Transmitter tag = TT01", "back",
                    "tap Transmitter", "tap Export Configuration Protocol", "tap Product", "tap DIN rail", "wait 1.5");
                string file = Attachment(output, "pdf");
                Assert.StartsWith(phone.Data, file);
                Assert.StartsWith("%PDF", File.ReadAllText(file));
                // The product list must offer the head-mounted 330. Tapping DIN rail then opens
                // the rail product page through a VIEW intent within 1.5 seconds.
                Assert.Contains("- (Transmitter 330 head mounted)", Screens.After(output, "tap Product"));
                Assert.Contains("[phone] opens android.intent.action.VIEW https://www.example.com/products/330-rail", Screens.After(output, "wait 1.5"));
                // The text is checked only where pdftotext is installed; otherwise only the %PDF
                // header is checked.
                if (File.Exists("/usr/bin/pdftotext"))
                {
                    var text = Process.Start(new ProcessStartInfo("pdftotext", $"\"{file}\" -") { RedirectStandardOutput = true });
                    // Standard output is read to its end before WaitForExit, so a full pipe cannot
                    // stall the tool.
                    string content = text.StandardOutput.ReadToEnd();
                    text.WaitForExit();
                    // Only the tag was edited, so the sensor, range and wiring values are those of
                    // a new 330 configuration.
                    foreach (var value in new[] { "Transmitter 330", "TT01", "Pt 100 (a=0.003850)", "100.0 °C", "3 wire" })
                    {
                        Assert.Contains(value, content);
                    }
                }
            }
        }
    }
}

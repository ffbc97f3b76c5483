using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace MineTra.Tests
{
    /// <summary>
    /// The configuration jobs (new, edit, save, My Configurations, share, import, PDF, product page),
    /// run from the phone as a person would.
    /// </summary>
    public class ConfigurationTests
    {
        static readonly string[] FirstStart = { "tap Accept", "tap Done", "answer OK" };

        /// <summary>Starts the phone for the first time over the folder and gives it the commands.</summary>
        static string First(PhoneRun phone, params string[] commands)
        {
            return phone.Run(FirstStart.Concat(commands).ToArray());
        }

        /// <summary>What the phone printed after the command's given occurrence (counted from 0; -1 the last).</summary>
        static string After(string output, string command, int occurrence = -1)
        {
            var screens = ("\n" + output).Split("\n> ").Where(s => s.StartsWith(command + "\n", StringComparison.Ordinal)).ToList();
            Assert.True(screens.Count > 0, "not run: " + command);
            return screens[occurrence < 0 ? screens.Count + occurrence : occurrence];
        }

        static string Project(PhoneRun phone, string name) => File.ReadAllText(Path.Combine(phone.Data, "files", name + ".project"));

        [Fact]
        public void NewConfigurationListsTheCreatableModelsAndOpensEachOnesPage()
        {
            using (var phone = new PhoneRun())
            {
                string[] models = { "Transmitter 130RTD", "Transmitter 130TC", "Transmitter 230", "Transmitter 310", "Transmitter 330", "Transmitter 530", "Indicator SC1805" };
                string output = First(phone, new[] { "tap New Configuration" }.Concat(models.SelectMany(m => new[] { "tap " + m, "back" })).ToArray());
                string list = After(output, "tap New Configuration");
                foreach (var model in models)
                {
                    Assert.Contains("- (" + model + ")", list);
                    string page = After(output, "tap " + model);
                    Assert.Contains("==== Configuration ====", page);
                    Assert.Contains((model.StartsWith("Indicator") ? "(Indicator" : "(Transmitter") + " / Serial number " + model, page);
                }
                Assert.Contains("(HART", After(output, "tap Transmitter 530"));
                Assert.DoesNotContain("(HART", After(output, "tap Transmitter 330"));
            }
        }

        [Fact]
        public void TransmitterPagesKeepTheirValuesAndRefuseInvalidOnes()
        {
            using (var phone = new PhoneRun())
            {
                string output = First(phone, "tap New Configuration", "tap Transmitter 530",
                    "tap Tag", "type Transmitter tag = TT01", "type Message = HELLO", "type Descriptor = TOO LONG DESCRIPTOR", "back",
                    "tap Tag", "type Descriptor = DESC", "back",
                    "tap Sensor type", "tap Sensor type", "tap T/C type J", "tap Fixed", "type temperature = 25", "back",
                    "tap Range", "type Upper range = 800", "back",
                    "tap Output", "tap 20...4", "back",
                    "tap Error monitoring", "tap Down scale", "back",
                    "tap Error correction", "tap switch", "type Error correction lower difference = 7", "back",
                    "tap Error correction", "type Error correction lower difference = 2", "back",
                    "tap HART", "type Long Tag = LONG TAG 1", "pick Polling Address = 5", "back",
                    "tap Tag", "back", "tap Sensor type", "back", "tap Error correction", "back", "tap HART");
                Assert.Contains("[entry: TOO LONG DESCRIP] [invalid]", After(output, "type Descriptor = TOO LONG DESCRIPTOR"));
                Assert.Contains("Configuration invalid", After(output, "back", 0));
                Assert.Contains("- T/C type J", After(output, "tap Sensor type", 1));
                Assert.Contains("(Error correction ON) [invalid]", After(output, "back", 6));
                string configuration = After(output, "back", 8);
                Assert.DoesNotContain("Configuration invalid", configuration);
                foreach (var shown in new[] { "(Tag / User sign TT01 /)", "(Sensor type T/C type J, 2 wires)", "(Range 0...800 °C)", "(Output 20...4 mA", "(Error monitoring Down / Up)", "(Error correction ON)", "(HART LONG TAG 1 / ADR:5)" })
                {
                    Assert.Contains(shown, configuration);
                }
                Assert.Contains("[entry: HELLO]", After(output, "tap Tag"));
                Assert.Contains("[entry: DESC]", After(output, "tap Tag"));
                Assert.Contains("[entry: 25]", After(output, "tap Sensor type"));
                Assert.Contains("[entry: 2]", After(output, "tap Error correction"));
                Assert.Contains("[entry: LONG TAG 1]", After(output, "tap HART"));
                Assert.Contains("[picker: 5]", After(output, "tap HART"));
            }
        }
    }
}

/*
 * Drives the app's Bluetooth jobs end to end through PhoneRun scripts. Phone writes two simulated
 * transmitter states as JSON into the phone's data folder, and each test appends its own steps to
 * Start. Output is searched after a given command with Screens.After or the local After. Some
 * tests run twice on one phone, so the second run reads back what the first sent to the
 * transmitter.
 */
using System.IO;
using Devices.Bluetooth;
using Newtonsoft.Json;
using Xunit;

namespace MineTra.Tests
{
    /// <summary>
    /// The Bluetooth jobs, run from the phone on two simulated transmitters switched on.
    /// </summary>
    public class BluetoothJobTests
    {
        /// <summary>
        /// These steps are shared by every scan test: accept, switch Bluetooth on, grant both
        /// permission prompts, power a.json and b.json, then open the Read Configuration scan list.
        /// </summary>
        private static readonly string[] Start = { "tap Accept", "tap Bluetooth > switch", "answer Allow", "answer Allow", "tap Done", "ble on a.json", "ble on b.json", "tap Read Configuration" };

        /// <summary>A phone with the transmitters a.json (330, "T2001.0001") and b.json (530, "T2001.0002") beside it.</summary>
        private static PhoneRun Phone(BleTransmitterState a = null)
        {
            var phone = new PhoneRun();
            // A null argument keeps the default first transmitter and a given one replaces it.
            // b.json is always the same second transmitter, with Rssi -70.
            a ??= new BleTransmitterState { Name = "Boiler", ManufactureId = "SC2001", ProductId = "MT0330-HEAD", SerialNumber = "SN0001", InstrumentId = 20010001 };
            var b = new BleTransmitterState { Name = "Tank", ManufactureId = "SC2001", ProductId = "MT0530-HEAD", SerialNumber = "SN0002", InstrumentId = 20010002, Rssi = -70 };
            File.WriteAllText(Path.Combine(phone.Data, "a.json"), JsonConvert.SerializeObject(a));
            File.WriteAllText(Path.Combine(phone.Data, "b.json"), JsonConvert.SerializeObject(b));
            return phone;
        }

        /// <summary>
        /// Joins two step arrays in order, with first's steps ahead of second's.
        /// </summary>
        private static string[] Concat(string[] first, string[] second)
        {
            var all = new string[first.Length + second.Length];
            first.CopyTo(all, 0);
            second.CopyTo(all, first.Length);
            return all;
        }

        private static string After(string output, string command)
        {
            // Cuts the output from the last occurrence of "> " plus the command, so a repeated
            // command yields the text after its final use. If the command never appears,
            // LastIndexOf gives -1 and Substring throws, which fails the test.
            return output.Substring(output.LastIndexOf("> " + command));
        }

        [Fact]
        public void ScanListsBothTransmittersAndReadShowsTheTappedOne()
        {
            using (var phone = Phone())
            {
                string run = phone.Run(Concat(Start, new[] { "tap T2001.0002", "wait 1" }));
                string scan = Screens.After(run, "tap Read Configuration");
                Assert.Contains("- T2001.0001", scan);
                Assert.Contains("- T2001.0002", scan);
                string output = After(run, "wait 1");
                Assert.Contains("==== Configuration ====", output);
                Assert.Contains("MT0530-HEAD / SN0002", output);
                Assert.Contains("(Range 0...100 °C)", output);
            }
        }

        [Fact]
        public void ATransmitterNumberedBelow1000IsListed()
        {
            using (var phone = Phone(new BleTransmitterState { Name = "Small", ManufactureId = "SC2001", ProductId = "MT0330-HEAD", SerialNumber = "SN0009", InstrumentId = 999 }))
            {
                string scan = Screens.After(phone.Run(Start), "tap Read Configuration");
                // InstrumentId 999 must still be listed; only the "T0999." start of its entry is
                // checked.
                Assert.Contains("- T0999.", scan);
                Assert.Contains("- T2001.0002", scan);
            }
        }

        [Fact]
        public void SentConfigurationAndTagAreReadBack()
        {
            using (var phone = Phone())
            {
                phone.Run(Concat(Start, new[] { "tap T2001.0001", "tap Tag", "type Transmitter tag = TT101", "back", "tap Range", "type Upper range = 250", "back", "tap Send", "tap T2001.0001", "wait 2" }));
                // The second run powers a.json again and reads it anew, so the tag and the upper
                // range of 250 have to come back from the transmitter.
                string output = After(phone.Run("ble on a.json", "tap Read Configuration", "tap T2001.0001", "wait 1"), "wait 1");
                Assert.Contains("(Tag / User sign TT101 /)", output);
                Assert.Contains("(Range 0...250 °C)", output);
            }
        }

        [Fact]
        public void ResetToDefaultRestoresTheDefaultSettings()
        {
            var a = new BleTransmitterState { Name = "Boiler", ManufactureId = "SC2001", ProductId = "MT0330-HEAD", SerialNumber = "SN0001", InstrumentId = 20010001, Settings = BleTransmitterState.DefaultSettings() };
            // Settings[0] holds the tag here; it is seeded as OLDTAG so the reset has something to
            // clear.
            a.Settings[0] = "OLDTAG";
            using (var phone = Phone(a))
            {
                string read = phone.Run(Concat(Start, new[] { "tap T2001.0001", "tap Transmitter", "tap Reset to Default", "tap T2001.0001", "wait 2" }));
                // The whole run includes the read before the reset, which shows OLDTAG. Only the
                // part after the final wait must show the empty tag.
                Assert.Contains("(Tag / User sign OLDTAG /)", read);
                Assert.Contains("(Tag / User sign /)", After(read, "wait 2"));
            }
        }

        [Fact]
        public void ChangedPasswordIsAskedForAndAWrongOneRefused()
        {
            using (var phone = Phone())
            {
                phone.Run(Concat(Start, new[] { "tap T2001.0001", "tap Transmitter", "tap Change Password", "tap T2001.0001", "answer OK", "answer OK: 4711", "wait 1" }));
                // Once the first run has set 4711, a new read must ask for it: the tap reports the
                // lock, 1234 is refused and 4711 opens the configuration.
                string output = phone.Run("ble on a.json", "tap Read Configuration", "tap T2001.0001", "answer OK: 1234", "answer OK: 4711", "wait 1");
                Assert.Contains("---- Transmitter is locked ----", After(output, "tap T2001.0001"));
                Assert.Contains("---- Password is wrong ----", After(output, "answer OK: 1234"));
                Assert.Contains("MT0330-HEAD / SN0001", After(output, "answer OK: 4711"));
            }
        }

        [Fact]
        public void BluetoothSwitchedOffGivesTheAppsMessage()
        {
            using (var phone = Phone())
            {
                string output = After(phone.Run(Concat(Start, new[] { "bluetooth off" })), "bluetooth off");
                Assert.Contains("Bluetooth is off. Go to", output);
                Assert.DoesNotContain("T2001", output);
            }
        }

        [Fact]
        public void TransmitterSwitchedOffDuringTheScanIsNotOffered()
        {
            using (var phone = Phone())
            {
                // Powering b.json off and waiting 20 seconds before rescanning must drop it from
                // the list, while a.json stays.
                string output = After(phone.Run(Concat(Start, new[] { "ble off b.json", "wait 20", "tap Bluetooth Scan" })), "tap Bluetooth Scan");
                Assert.Contains("- T2001.0001", output);
                Assert.DoesNotContain("T2001.0002", output);
            }
        }
    }
}

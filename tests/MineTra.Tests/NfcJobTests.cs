/*
 * Runs whole NFC jobs through the phone process. PhoneWithDevices saves simulated device files
 * into the phone's data folder, and each test feeds PhoneRun a script of taps, typed values,
 * answers and tag touches. The assertions then search the printed screens. Some tests also read or
 * edit a device file's hex memory directly. A second Run on the same PhoneRun continues from the
 * state the first left in that folder, which is why only first runs begin with the Start steps.
 */
using System;
using System.IO;
using Devices.Nfc;
using MineTra.Indicators.SC1805;
using MineTra.Utilities;
using Xunit;

namespace MineTra.Tests
{
    /// <summary>
    /// The NFC jobs, run from the phone on simulated devices made in the phone's folder.
    /// </summary>
    public class NfcJobTests
    {
        /// <summary>
        /// The first-start steps a fresh data folder needs before any page can be reached. Later
        /// runs on the same PhoneRun leave them out.
        /// </summary>
        private static readonly string[] Start = { "tap Accept", "tap Done", "answer OK" };

        /// <summary>
        /// Five simulated devices, one file each, named to match the scripts' "nfc
        /// &lt;name&gt;.json" commands. Only t330 is online, and "other" has no project, product or
        /// tag; it is the one the unknown-tag test touches.
        /// </summary>
        private static PhoneRun PhoneWithDevices()
        {
            var phone = new PhoneRun();
            void Make(string name, string chip, string project, string product, string serial, bool online, string tag)
            {
                new NfcDeviceFile { Chip = chip, ManufactureId = project, ProductId = product, Serial = serial, Online = online, Firmware = "0102", Settings = new NfcDeviceSettings { Tag = tag } }
                    .Save(Path.Combine(phone.Data, name + ".json"));
            }
            Make("t330", "NT3H2211", "SC2001", "MT0330-HEAD", "33000001", true, "TT-330");
            Make("t230", "NT3H2211", "SC1904", "MT0230-HEAD", "23000001", false, "TT-230");
            Make("t130", "LPC8N04", "SC2001", "MT130R-HEAD", "13000001", false, "TT-130");
            Make("sc1805", "NTP5332", "SC1805", "MT1805-LOOP", "18050001", false, "a0b1");
            Make("other", "NFC-A", null, null, "1", false, null);
            return phone;
        }

        /// <summary>
        /// Keeps the output from the last occurrence of "&gt; command" onward, so an assertion sees
        /// only what followed that step. If the command never appears, LastIndexOf gives -1 and
        /// Substring throws.
        /// </summary>
        private static string After(string output, string command)
        {
            return output.Substring(output.LastIndexOf("> " + command));
        }

        [Fact]
        public void ReadConfigurationShowsTheValuesOfEachChip()
        {
            using (var phone = PhoneWithDevices())
            {
                // Reads the four kinds of chip in turn, moving each tag away and going back
                // between reads. t330 gets a longer wait than the others.
                string output = phone.Run(Start[0], Start[1], Start[2],
                    "tap Read", "nfc t330.json", "wait 3", "nfc away", "back", "tap Read", "nfc t230.json", "wait 2", "nfc away", "back",
                    "tap Read", "nfc t130.json", "wait 2", "nfc away", "back", "tap Read", "nfc sc1805.json", "wait 2");

                Assert.Contains("(Transmitter / Serial number MT0330-HEAD / 33000001)", output);
                Assert.Contains("(Tag / User sign TT-230 /)", output);
                Assert.Contains("(Transmitter / Serial number MT130R-HEAD / 13000001)", output);
                Assert.Contains("(Range 0...100 °C)", output);
                // The output is cut at the sc1805 touch, so this line must come from the
                // indicator's read and not from an earlier transmitter.
                Assert.Contains("(Indicator / Serial number MT1805-LOOP / 18050001)", After(output, "nfc sc1805.json"));
            }
        }

        [Fact]
        public void AnSc1805WithOneCorrectedCurrentPointShowsItsCorrectionActive()
        {
            using (var phone = PhoneWithDevices())
            {
                phone.Run(Start[0], Start[1], Start[2], "tap Read", "nfc sc1805.json", "wait 2");
                string path = Path.Combine(phone.Data, "sc1805.json");
                var device = NfcDeviceFile.Load(path);
                byte[] memory = Convert.FromHexString(device.Memory);
                // The user block starts at page 384 times 4 bytes per page, which is 1536, plus
                // the header length.
                int user = 384 * 4 + ConfigurationLayout.HeaderLength, length = ConfigurationLayout.IndicatorUserLength;
                // Stores 4100 at offset 93 of the user block. The correction page shows it as 4.1
                // mA, so the field holds thousandths of a milliamp.
                BitConverter.TryWriteBytes(memory.AsSpan(user + 93), (ushort)4100);
                // Recomputes the CRC over the block minus its last 4 bytes and stores it in those
                // 4 bytes, so the edited block still passes the user CRC check on the next read.
                BitConverter.TryWriteBytes(memory.AsSpan(user + length - 4), ImageWriter.Crc(memory, user, length - 4));
                // Written back as hex into the device file so the next Run loads the edited
                // memory.
                device.Memory = Convert.ToHexString(memory);
                device.Save(path);
                string output = phone.Run("tap Read", "nfc sc1805.json", "wait 2", "tap Error correction");

                Assert.Contains("(System error correction status active)", After(output, "tap Error correction"));
                Assert.Contains("(Error correction low 4 => 4.1mA)", After(output, "tap Error correction"));
            }
        }

        [Fact]
        public void SendWritesAChangedConfigurationThatANewReadShows()
        {
            using (var phone = PhoneWithDevices())
            {
                // This run edits the tag of the offline t230 and sends it. A separate run then
                // reads the same file to show the new tag was written.
                string send = phone.Run(Start[0], Start[1], Start[2], "tap Read", "nfc t230.json", "wait 2", "tap Tag", "type Transmitter tag = TT-231", "back", "tap Send", "wait 3", "nfc away");
                string read = phone.Run("tap Read", "nfc t230.json", "wait 2");

                Assert.Contains("Write to another one? Move to next Device", send);
                Assert.Contains("(Tag / User sign TT-231 /)", read);
            }
        }

        [Fact]
        public void ResetToDefaultPutsBackTheTransmittersDefaults()
        {
            using (var phone = PhoneWithDevices())
            {
                string output = phone.Run(Start[0], Start[1], Start[2], "tap Read", "nfc t330.json", "wait 3", "tap Transmitter", "tap Reset to Default", "wait 4");

                Assert.Contains("(Tag / User sign TT-330 /)", output);
                // The read before the reset showed TT-330, and cutting the output at the reset
                // proves TT-100 appears only afterwards.
                Assert.Contains("(Tag / User sign TT-100 /)", After(output, "tap Reset to Default"));
            }
        }

        [Fact]
        public void AfterAPasswordChangeTheOldPasswordIsRefusedAndTheNewOneTaken()
        {
            using (var phone = PhoneWithDevices())
            {
                // The two answers are the current password 0000 and the new one 4321.
                phone.Run(Start[0], Start[1], Start[2], "tap Read", "nfc t330.json", "wait 3", "tap Transmitter", "tap Change Password", "answer OK: 0000", "answer OK: 4321", "wait 2");
                // The send first offers the old password, which must now get the lock message. It
                // then offers the new one, which must let the write finish.
                string output = phone.Run("tap Read", "nfc t330.json", "wait 3", "tap Tag", "type Transmitter tag = TT-332", "back", "tap Send", "wait 4", "answer OK: 0000", "wait 4", "answer OK: 4321", "wait 6");

                Assert.Contains("---- Transmitter is locked ----", After(output, "answer OK: 0000"));
                Assert.Contains("Write to another one? Move to next Device", After(output, "answer OK: 4321"));
                // After the job, the simulated device file itself holds the new password.
                Assert.Equal("4321", NfcDeviceFile.Load(Path.Combine(phone.Data, "t330.json")).Password);
            }
        }

        [Fact]
        public void AnOfflineTransmitterRefusesANewPasswordOfMoreThanEightCharacters()
        {
            using (var phone = PhoneWithDevices())
            {
                // t230 is offline, and the new password has nine characters.
                string output = phone.Run(Start[0], Start[1], Start[2], "tap Read", "nfc t230.json", "wait 2", "tap Transmitter", "tap Change Password",
                    "answer OK: 0000", "answer OK: 123456789", "wait 2");

                Assert.Contains("[toast] ERROR:Failed to change password", output);
                // The failed change must not go on to ask for a power cycle.
                Assert.DoesNotContain("Please power cycle the transmitter to apply password", output);
            }
        }

        [Fact]
        public void SendToAnSC1805KeepsItsTemperatureUnit()
        {
            using (var phone = PhoneWithDevices())
            {
                string output = phone.Run(Start[0], Start[1], Start[2], "tap Read", "nfc sc1805.json", "wait 2", "tap Send", "wait 3");
                byte[] memory = Convert.FromHexString(NfcDeviceFile.Load(Path.Combine(phone.Data, "sc1805.json")).Memory);
                // The write section: blocks 256 to 383.
                var written = new NfcConfiguration(memory[1024..1536], null);

                Assert.Contains("Write to another one? Move to next Device", output);
                // The enum spells the unit "Celcius". The configuration written by Send must still
                // name Celsius.
                Assert.Equal(TemperatureUnit.Celcius, written.User.SystemTemperatureUnit);
            }
        }

        [Fact]
        public void LoopCurrentSimulationDrivesTheOnlineTransmittersLoop()
        {
            using (var phone = PhoneWithDevices())
            {
                // Monitors t330, the only online device, starts a 15.5 mA loop simulation and then
                // stops it.
                string output = phone.Run(Start[0], Start[1], Start[2], "tap Monitoring", "nfc t330.json", "wait 3",
                    "tap Simulation", "type Current = 15.5", "tap Start", "wait 3", "tap Simulation", "tap Stop", "wait 3");

                // 7.680 mA is the loop current before the simulation and again after Stop, while
                // 15.500 mA appears only while it runs.
                Assert.Contains("(Data 23.00°C Loop: 7.680 mA)", output);
                Assert.Contains("Loop: 15.500 mA", After(output, "tap Start"));
                Assert.Contains("Loop: 7.680 mA", After(output, "tap Stop"));
            }
        }

        [Fact]
        public void NfcSwitchedOffGivesTheAppsMessageAndNoAppTakesTheTag()
        {
            using (var phone = PhoneWithDevices())
            {
                // NFC is switched off in the phone before the touch, so the app shows its message
                // and the phone reports that no app took the tag.
                string output = phone.Run(Start[0], Start[1], Start[2], "nfc-setting off", "wait 1", "tap Read", "nfc t330.json");

                Assert.Contains("NFC is off. Go to", output);
                Assert.Contains("[phone] no app took the tag", output);
            }
        }

        [Fact]
        public void AnUnknownTagGivesTheAppsMessage()
        {
            using (var phone = PhoneWithDevices())
            {
                string output = phone.Run(Start[0], Start[1], Start[2], "tap Read", "nfc other.json", "wait 1");

                Assert.Contains("---- Unknown Tag ----", output);
                // The message includes the tag's bytes as hyphen-separated hex.
                Assert.Contains("Unknown tag 00-04-04-02-01-00-0F-03", output);
            }
        }

        [Fact]
        public void TheConnectPageSwitchesBetweenNfcAndBluetooth()
        {
            using (var phone = PhoneWithDevices())
            {
                // Starts without the Start steps and grants the Bluetooth permissions. It then
                // flips the connect page between NFC and Bluetooth before turning NFC on and
                // touching t330.
                string output = phone.Run("tap Accept", "tap Bluetooth > switch", "answer Allow", "answer Allow", "tap Done", "bluetooth on", "nfc-setting off", "wait 1",
                    "tap Read", "tap Switch to NFC", "tap Switch to Bluetooth", "nfc-setting on", "wait 1", "nfc t330.json", "wait 3");

                Assert.Contains("(Switch to Bluetooth)", After(output, "tap Switch to NFC"));
                Assert.Contains("Select Modem", After(output, "tap Switch to Bluetooth"));
                Assert.Contains("(Tag / User sign TT-330 /)", After(output, "nfc t330.json"));
            }
        }

        [Fact]
        public void BackFromThePermissionPageATagStillSwitchesToNfc()
        {
            using (var phone = PhoneWithDevices())
            {
                // "Setting" taps the page's link, not the toolbar's Settings.
                string output = phone.Run("tap Accept", "tap Bluetooth > switch", "answer Allow", "answer Allow", "tap Done",
                    "tap Read", "bluetooth off", "tap Setting", "tap Done", "nfc t330.json", "wait 3");

                // A tag touched after coming back from the permission page must still be read over
                // NFC.
                Assert.Contains("(Tag / User sign TT-330 /)", After(output, "nfc t330.json"));
            }
        }

        [Fact]
        public void ATransmitterInFahrenheitShowsAndTakesItsTemperaturesInFahrenheit()
        {
            using (var phone = new PhoneRun())
            {
                // A device used only in this test, with Settings.Unit set to 2, which the
                // assertions below show displayed in Fahrenheit.
                new NfcDeviceFile { Chip = "NT3H2211", ManufactureId = "SC2001", ProductId = "MT0530-HEAD", Serial = "53000001", Online = true, Firmware = "0102", Settings = new NfcDeviceSettings { Unit = 2 } }
                    .Save(Path.Combine(phone.Data, "t530.json"));
                string output = phone.Run(Start[0], Start[1], Start[2], "tap Read", "nfc t530.json", "wait 3", "nfc away", "tap Transmitter", "back",
                    "tap Error correction", "back", "tap Sensor type", "tap Sensor type", "tap T/C type K", "tap Fixed", "type Fixed cold junction temperature = 150",
                    "tap Sensor type", "tap Pt X (a=0.003850)");

                Assert.Contains("(Temperature Min / Max / Current 14 °F / 113 °F / 73 °F)", After(output, "tap Transmitter"));
                Assert.Contains("Max possible error correction is +- 9 °F", After(output, "tap Error correction"));
                Assert.Contains("(Upper cold junction temperature 185 °F)", After(output, "tap Fixed"));
                // Carriage returns are removed so the check for the entry line followed by °F does
                // not depend on the platform's line ending.
                Assert.Contains("[entry: 150]\n°F", After(output, "type Fixed").Replace("\r", ""));
                Assert.Contains("Pt X resistance at 32 °F", After(output, "tap Pt X"));
            }
        }
    }
}

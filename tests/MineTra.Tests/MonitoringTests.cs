/*
 * Runs a scripted monitoring session once in the Run fixture, which xUnit creates before the
 * class's first test and disposes after its last. Each test asserts on its slice of the recorded
 * output or on screenshots. The first run covers live values, rotation, pan and zoom, fullscreen,
 * loop simulation, the mailed log, the sampling interval and help. The second run restarts
 * monitoring on the same phone, and the two NFC tests use their own phones.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Devices.Bluetooth;
using Devices.Nfc;
using Newtonsoft.Json;
using Xunit;

namespace MineTra.Tests
{
    /// <summary>
    /// Monitoring over Bluetooth, run once from the phone on a simulated 330 transmitter (0..100 °C
    /// on 4..20 mA, its value a wave from 50 °C up); each test looks at its job's part of the run.
    /// Monitoring over NFC runs on its own online transmitter.
    /// </summary>
    public class MonitoringTests : IClassFixture<MonitoringTests.Run>
    {
        private readonly Run m_Run;

        public MonitoringTests(Run run)
        {
            m_Run = run;
        }

        /// <summary>The phone's two runs: monitoring with every job, then a restart.</summary>
        public class Run : IDisposable
        {
            public Run()
            {
                var transmitter = new BleTransmitterState { Name = "T330", ManufactureId = "SC2001", ProductId = "MT0330-HEAD", SerialNumber = "SN0001", InstrumentId = 20010001 };
                // Phone's initializer has already run when this body starts, so its data folder
                // can take the transmitter file.
                File.WriteAllText(Path.Combine(Phone.Data, "t.json"), JsonConvert.SerializeObject(transmitter));
                // Screenshots are taken in pairs around waits and gestures for the plot
                // comparisons below. The 5-second interval chosen near the end is what the second
                // run checks for.
                First = Phone.Run("tap Accept", "tap Bluetooth > switch", "answer Allow", "answer Allow", "tap Done", "ble on t.json", "tap Monitoring", "tap T2001.0001",
                    "wait 2.5", "rotate landscape", "rotate portrait",
                    "drag 300 0", "shot drag.png", "wait 1.5", "shot drag2.png", "pinch 2", "shot pinch.png", "doubletap", "shot tap.png", "wait 1.5", "shot tap2.png",
                    "tap FullscreenEnter", "rotate landscape", "tap FullscreenExit", "rotate portrait",
                    "tap Simulation", "type Current = 16", "tap Start", "wait 1.5", "tap Simulation", "tap Stop", "wait 1.5",
                    "tap Send Log", "tap Gear", "tap 5 seconds", "tap HelpOutline", "tap Close", "back");
                Second = Phone.Run("ble on t.json", "tap Monitoring", "tap T2001.0001", "wait 3", "rotate landscape");
            }

            public PhoneRun Phone { get; } = new PhoneRun();

            public string First { get; }

            public string Second { get; }

            public byte[] Shot(string name)
            {
                return File.ReadAllBytes(Path.Combine(Phone.Data, name));
            }

            public void Dispose()
            {
                Phone.Dispose();
            }
        }

        private static double Number(Match match, int group)
        {
            // Uses the invariant culture, since the patterns match values printed with a decimal
            // point whatever the test machine's culture.
            return double.Parse(match.Groups[group].Value, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void LiveValuesWithUnitsAndStatistics()
        {
            Assert.Matches(@"\(Data \d+\.\d{2}°C Loop: \d+\.\d{3} mA\)", Screens.After(m_Run.First, "wait 2.5"));
            // Index 0 is the first landscape screen, shortly after the 2.5-second wait.
            string landscape = Screens.After(m_Run.First, "rotate landscape", 0);
            double loop = Number(Regex.Match(landscape, @"Loop:(\d+\.\d{3}) mA Status:OK"), 1);
            double value = Number(Regex.Match(landscape, @"\n(\d+\.\d{2})°C\n"), 1);
            var statistics = Regex.Match(landscape, @"Min: (\S+) Max: (\S+) Mean: (\S+)");
            Assert.InRange(value, 57, 75);
            // The loop follows 4..20 mA over 0..100 °C: a value of 62.5 °C gives 4 + 16 × 62.5 /
            // 100 = 14 mA, compared to two decimals.
            Assert.Equal(4 + 16 * value / 100, loop, 2);
            // The wave rises from 50 °C, so the first sample is the minimum and the current one
            // the maximum, with the mean strictly between.
            Assert.Equal((50.0, value), (Number(statistics, 1), Number(statistics, 2)));
            Assert.InRange(Number(statistics, 3), 50.01, value - 0.01);
        }

        [Fact]
        public void SamplingIntervalIsKeptAfterARestartAndHelpCloses()
        {
            Assert.Contains("- 5 seconds", Screens.After(m_Run.First, "tap Gear"));
            Assert.Contains("Doubletap to reset pan and zoom", Screens.After(m_Run.First, "tap HelpOutline"));
            Assert.DoesNotContain("Monitoring help", Screens.After(m_Run.First, "tap Close"));
            // After the 3-second wait, the restarted run expects a single sample at 50.00,
            // consistent with the 5-second interval having been kept.
            Assert.Contains("Min: 50.00 Max: 50.00 Mean: 50.00", Screens.After(m_Run.Second, "rotate landscape"));
        }

        [Fact]
        public void SimulationSetsTheLoopCurrentAndStopEndsIt()
        {
            // Wait indices 2 and 3 are the waits after Start and after Stop of the simulation.
            Assert.Contains("Loop: 16.000 mA", Screens.After(m_Run.First, "wait 1.5", 2));
            Assert.DoesNotContain("16.000 mA", Screens.After(m_Run.First, "wait 1.5", 3));
        }

        [Fact]
        public void LogIsMailedAsCsvOfTheValuesRead()
        {
            string sent = Screens.After(m_Run.First, "tap Send Log");
            Assert.Contains("[phone] opens android.intent.action.SEND type=message/rfc822", sent);
            string[] lines = File.ReadAllLines(Regex.Match(sent, @"stream=(\S+\.csv)").Groups[1].Value);
            Assert.Equal("Date;Time;Temperature;Unit;CurrentLoop;Unit;Status", lines[0]);
            // The first sample of 50 °C gives 4 + 16 × 50 / 100 = 12 mA; a later line carries the
            // simulated 16 mA.
            Assert.EndsWith(";50.00;Celcius;12.00;mA;OK", lines[1]);
            Assert.Contains(lines, l => l.EndsWith(";16.00;mA;OK"));
            Assert.True(lines.Length > 8);
        }

        [Fact]
        public void FullScreenHoldsPortraitAndRotationSwitchesTheLayout()
        {
            Assert.DoesNotContain("(Send Log)", Screens.After(m_Run.First, "tap FullscreenEnter"));
            // Index 1 is the rotation made while in fullscreen, which must keep the exit button
            // instead of switching layout.
            Assert.Contains("(FullscreenExit)", Screens.After(m_Run.First, "rotate landscape", 1));
            Assert.Contains("Min: ", Screens.After(m_Run.First, "tap FullscreenExit"));
            Assert.Contains("(Data ", Screens.After(m_Run.First, "rotate portrait", 1));
        }

        [Fact]
        public void PanAndPinchHoldThePlotAndDoubleTapShowsLiveDataAgain()
        {
            // Equal shots before and after a 1.5-second wait show that a panned plot holds still.
            // The pinch changes the plot, and after the double tap it moves again.
            Assert.Equal(m_Run.Shot("drag.png"), m_Run.Shot("drag2.png"));
            Assert.NotEqual(m_Run.Shot("drag2.png"), m_Run.Shot("pinch.png"));
            Assert.NotEqual(m_Run.Shot("tap.png"), m_Run.Shot("tap2.png"));
        }

        [Fact]
        public void OnlineNfcTransmitterIsMonitoredAndLogged()
        {
            using (var phone = new PhoneRun())
            {
                new NfcDeviceFile { Chip = "NT3H2211", ManufactureId = "SC2001", ProductId = "MT0330-HEAD", Serial = "33000001", Online = true, ProcessValue = 348.15f, Settings = new NfcDeviceSettings() }
                    .Save(Path.Combine(phone.Data, "n.json"));
                string output = Screens.First(phone, "tap Monitoring", "nfc n.json", "wait 4", "rotate landscape", "tap Send Log");

                string landscape = Screens.After(output, "rotate landscape");
                Assert.Contains("Loop:16.000 mA Status:OK", landscape);
                // The process value is fixed, so min, max and mean agree; 75.00 °C and 16.000 mA
                // follow from the ProcessValue in the device file.
                Assert.Contains("Min: 75.00 Max: 75.00 Mean: 75.00", landscape);
                string[] lines = File.ReadAllLines(Regex.Match(output, @"stream=(\S+\.csv)").Groups[1].Value);
                Assert.EndsWith(";75.00;Celcius;16.00;mA;OK", lines[1]);
            }
        }

        [Fact]
        public void AFailedNfcSimulationRequestIsReported()
        {
            using (var phone = new PhoneRun())
            {
                new NfcDeviceFile { Chip = "NT3H2211", ManufactureId = "SC2001", ProductId = "MT0330-HEAD", Serial = "33000001", Online = true }
                    .Save(Path.Combine(phone.Data, "n.json"));
                // No process value or settings are given. Switching NFC off on the phone before
                // the request must give a reported failure, not an app error.
                string output = Screens.First(phone, "tap Monitoring", "nfc n.json", "wait 3", "nfc-setting off", "wait 1",
                    "tap Simulation", "type Current = 15.5", "tap Start");

                Assert.DoesNotContain("[app error]", output);
                Assert.Contains("Loop simulation failed: Nfc must be enabled", Screens.After(output, "tap Start"));
            }
        }

        [Fact]
        public void LeavingThePageDisconnectsTheTransmitter()
        {
            // The script's single back leaves the monitoring page, which must disconnect from
            // T330.
            Assert.Contains("[phone] Bluetooth: disconnected from T330", Screens.After(m_Run.First, "back"));
        }
    }
}

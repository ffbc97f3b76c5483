/*
 * Opens new configurations through scripted phone steps and checks their pages. It covers the
 * model list, entry validation and truncation, values kept when a page is left and reopened, range
 * and cold-junction bounds, and the configuration date under a zone west of UTC. Screens.First
 * runs a whole script, and Screens.After picks the screen following a named step. An index passed
 * to Screens.After selects which repeat of that step is meant, counted from 0 as used here.
 */
using System;
using System.Linq;
using Xunit;

namespace MineTra.Tests
{
    /// <summary>
    /// New configurations and their pages (transmitters and the SC1805), run from the phone as a
    /// person would.
    /// </summary>
    public class ConfigurationTests
    {
        [Fact]
        public void NewConfigurationListsTheCreatableModelsAndOpensEachOnesPage()
        {
            using (var phone = new PhoneRun())
            {
                // Every creatable model is tapped and left with back, so the whole list can be
                // checked from one run.
                string[] models = { "Transmitter 130RTD", "Transmitter 130TC", "Transmitter 230", "Transmitter 310", "Transmitter 330", "Transmitter 530", "Indicator SC1805" };
                string output = Screens.First(phone, new[] { "tap New Configuration" }.Concat(models.SelectMany(m => new[] { "tap " + m, "back" })).ToArray());
                string list = Screens.After(output, "tap New Configuration");
                foreach (var model in models)
                {
                    Assert.Contains("- (" + model + ")", list);
                    string page = Screens.After(output, "tap " + model);
                    Assert.Contains("==== Configuration ====", page);
                    // The page's first entry names the kind, Indicator or Transmitter, followed by
                    // the model as its serial number.
                    Assert.Contains((model.StartsWith("Indicator") ? "(Indicator" : "(Transmitter") + " / Serial number " + model, page);
                }
                // Only the 530 page has a HART entry; the 330 page has none.
                Assert.Contains("(HART", Screens.After(output, "tap Transmitter 530"));
                Assert.DoesNotContain("(HART", Screens.After(output, "tap Transmitter 330"));
            }
        }

        [Fact]
        public void TransmitterPagesKeepTheirValuesAndRefuseInvalidOnes()
        {
            using (var phone = new PhoneRun())
            {
                string output = Screens.First(phone, "tap New Configuration", "tap Transmitter 530",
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
                // The 19-character descriptor is cut to its first 16 characters and flagged
                // invalid.
                Assert.Contains("[entry: TOO LONG DESCRIP] [invalid]", Screens.After(output, "type Descriptor = TOO LONG DESCRIPTOR"));
                // Counting backs from 0: back 0 leaves Tag with the too-long descriptor, so the
                // configuration is invalid. Back 6 leaves Error correction with the refused
                // difference of 7. Back 8 leaves HART after every page has been corrected.
                Assert.Contains("Configuration invalid", Screens.After(output, "back", 0));
                // The second tap on Sensor type opens the sensor list, which must offer T/C type
                // J.
                Assert.Contains("- T/C type J", Screens.After(output, "tap Sensor type", 1));
                Assert.Contains("(Error correction ON) [invalid]", Screens.After(output, "back", 6));
                string configuration = Screens.After(output, "back", 8);
                Assert.DoesNotContain("Configuration invalid", configuration);
                // Output 20...4 keeps the reversed span. Error monitoring shows Down for the
                // changed case and Up for the other.
                foreach (var shown in new[] { "(Tag / User sign TT01 /)", "(Sensor type T/C type J, 2 wires)", "(Range 0...800 °C)", "(Output 20...4 mA", "(Error monitoring Down / Up)", "(Error correction ON)", "(HART LONG TAG 1 / ADR:5)" })
                {
                    Assert.Contains(shown, configuration);
                }
                // The final revisits of Tag, Sensor type, Error correction and HART show the
                // entries each page kept.
                Assert.Contains("[entry: HELLO]", Screens.After(output, "tap Tag"));
                Assert.Contains("[entry: DESC]", Screens.After(output, "tap Tag"));
                Assert.Contains("[entry: 25]", Screens.After(output, "tap Sensor type"));
                Assert.Contains("[entry: 2]", Screens.After(output, "tap Error correction"));
                Assert.Contains("[entry: LONG TAG 1]", Screens.After(output, "tap HART"));
                Assert.Contains("[picker: 5]", Screens.After(output, "tap HART"));
            }
        }
    
        [Fact]
        public void IndicatorPagesTakeTheHexTagRangeAndDisplayAndRefuseAnInvalidRange()
        {
            using (var phone = new PhoneRun())
            {
                // Enters the tag on the hex keypad as 1, A, -, 7, then tries an out-of-range lower
                // limit and saves. After that it picks range 2 with valid limits, switches the
                // display on and sets a filter.
                string output = Screens.First(phone, "tap New Configuration", "tap Indicator SC1805",
                    "tap Tag", "tap Device Tag", "tap 1", "tap A", "tap -", "tap 7", "tap done", "back",
                    "tap Range", "type Lower = 5000", "back", "tap Save",
                    "tap Range", "tap 2 (", "type Lower = -10", "type Upper = 50", "back",
                    "tap Display", "tap On", "pick Measurement filter = 2", "back",
                    "tap Error correction", "back", "tap Display", "back", "tap Range");
                Assert.Contains("Change TAG", Screens.After(output, "tap Device Tag"));
                Assert.Contains("(Device Tag 1A-7)", Screens.After(output, "tap done"));
                // A lower limit of 5000 is shown as 999.9 against the upper 100.0 and marked
                // invalid.
                Assert.Contains("(Range 999.9 ... 100.0) [invalid]", Screens.After(output, "back", 1));
                // Saving the invalid configuration must not open the name prompt.
                Assert.DoesNotContain("Enter configuration name", Screens.After(output, "tap Save"));
                Assert.Contains("(System error correction status inactive)", Screens.After(output, "tap Error correction"));
                // Back index 4 leaves Error correction and lands on the configuration page after
                // all indicator edits.
                string configuration = Screens.After(output, "back", 4);
                Assert.Contains("(Tag / User sign 1A-7)", configuration);
                Assert.Contains("(Range -10.00 ... 50.00)", configuration);
                Assert.DoesNotContain("Configuration invalid", configuration);
                Assert.Contains("(On ●)", Screens.After(output, "tap Display"));
                Assert.Contains("[picker: 2]", Screens.After(output, "tap Display"));
                // Range choice 2 spans -19.99 to 99.99, so -10 and 50 both fit within it.
                Assert.Contains("(2 (-19.99 .. 99.99) ●)", Screens.After(output, "tap Range"));
            }
        }

        [Fact]
        public void TheConfigurationDateIsShownAsStoredOnAPhoneWestOfUtc()
        {
            // TZ is read first so the finally block can restore it; setting it back to null
            // removes the variable if it was unset before.
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "America/New_York");
            try
            {
                using (var phone = new PhoneRun())
                {
                    string output = Screens.First(phone, "tap New Configuration", "tap Transmitter 330", "tap Transmitter");
                    // The expected date is today's UTC date in the current culture's short form.
                    // West of UTC, this can differ from the local date late in the evening.
                    Assert.Contains("(Configuration Date / Counter " + DateTime.UtcNow.ToString("d") + " / 0)", Screens.After(output, "tap Transmitter"));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
            }
        }

        [Fact]
        public void RangeLimitsMinimumSpanAndColdJunctionLimitsAreCheckedAtTheirBounds()
        {
            using (var phone = new PhoneRun())
            {
                // Each limit is entered just outside its bound and then on it. With the upper
                // limit at 850, a lower of 840 (span 10) is accepted and 841 (span 9) is refused.
                string[] steps =
                {
                    "type Lower range = -201", "type Lower range = -200", "type Upper range = 851", "type Upper range = 850",
                    "type Lower range = 841", "type Lower range = 840",
                };
                string output = Screens.First(phone, new[] { "tap New Configuration", "tap Transmitter 330", "tap Range" }.Concat(steps)
                    .Concat(new[] { "back", "tap Sensor type", "tap Sensor type", "tap T/C type J", "tap Fixed", "type temperature = 85.01", "type temperature = -40" }).ToArray());
                // This holds the expected invalid flag for each step, by the same index; the step
                // text serves as the failure message.
                bool[] invalid = { true, false, true, false, true, false };
                for (int i = 0; i < steps.Length; i++)
                {
                    Assert.True(invalid[i] == Screens.After(output, steps[i]).Contains("[invalid]"), steps[i]);
                }
                // Choosing a fixed cold junction shows its lower limit of -40 °C, which is later
                // typed and accepted, while 85.01 is refused.
                Assert.Contains("(Lower cold junction temperature -40 °C)", Screens.After(output, "tap Fixed"));
                Assert.Contains("] [invalid]", Screens.After(output, "type temperature = 85.01"));
                Assert.DoesNotContain("[invalid]", Screens.After(output, "type temperature = -40"));
            }
        }
    }
}

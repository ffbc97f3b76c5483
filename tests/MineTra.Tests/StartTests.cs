/*
 * Drives the app through PhoneRun commands as a user would and checks the printed screens; each
 * PhoneRun is reused across Run calls, so a later Run acts as a restart that must keep what an
 * earlier one stored.
 */
using Xunit;

namespace MineTra.Tests
{
    /// <summary>
    /// The start and the settings, run from the phone as a person would.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void FirstStartAsksForTheLicenceThenPermissionsThenShowsTheMainPage()
        {
            using (var phone = new PhoneRun())
            {
                // Decline is tried first so the refusal message shows, and Accept must still be
                // reachable after its dialog is answered.
                string first = phone.Run("tap Decline", "answer OK", "tap Accept", "tap Bluetooth > switch", "answer Allow", "answer Allow", "tap Done");
                Assert.Contains("==== Licence Agreement ====", first);
                Assert.Contains("The app can only be used once the licence agreement is accepted.", first);
                Assert.Contains("==== Permissions ====", first);
                // Only the text after the last Done is searched, so the main page with its
                // Monitoring button must follow the permissions page.
                Assert.Contains("(Monitoring)", first.Substring(first.LastIndexOf("> tap Done")));

                // A Run with no commands is a restart; with the licence already accepted, it must
                // open straight on the main page.
                string second = phone.Run();
                Assert.StartsWith("==== MineTra ====", second);
                foreach (var button in new[] { "New Configuration", "My Configurations", "Read Configuration", "Monitoring" })
                {
                    Assert.Contains(button, second);
                }
            }
        }

        [Fact]
        public void SettingsAreKeptAcrossARestartAndAnInvalidSignIsRefused()
        {
            using (var phone = new PhoneRun())
            {
                // The over-long sign comes after AB, so finding AB below shows it was refused and
                // the earlier value kept.
                phone.Run("tap Accept", "tap Done", "answer OK", "tap Settings", "pick Unit = °F", "type User sign = AB", "type User sign = TOOLONGSIGN", "type Default Email = me@example.org");
                string again = phone.Run("tap Settings", "tap www.example.com/", "tap PrivacyPolicy", "tap Imprint", "tap support@example.com", "tap +1", "tap Licences", "tap PDFsharp");
                Assert.Contains("[picker: °F]", again);
                Assert.Contains("[entry: AB]", again);
                Assert.Contains("[entry: me@example.org]", again);
                // The line end in the pattern makes the bare site link match only that address,
                // not the longer privacy or imprint ones.
                Assert.Matches(@"VIEW https://www\.example\.com/\r?\n", again);
                Assert.Contains("[phone] opens android.intent.action.VIEW https://www.example.com/privacy", again);
                Assert.Contains("[phone] opens android.intent.action.VIEW https://www.example.com/imprint", again);
                Assert.Contains("[phone] opens android.intent.action.SENDTO mailto: email=support@example.com", again);
                Assert.Contains("[phone] opens android.intent.action.DIAL tel:", again);
                Assert.Contains("Permission is hereby granted", again);
            }
        }
    }
}

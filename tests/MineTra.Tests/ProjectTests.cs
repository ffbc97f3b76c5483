/*
 * Drives My Configurations through phone runs and reads the saved project files under files in the
 * data folder to check what reached disk. The last test calls DeviceFactory directly with a
 * product that has no metadata.
 */
using System.IO;
using System.Threading.Tasks;
using MineTra.Devices.Utilities;
using MineTra.Services;
using MineTra.Utilities;
using Xunit;

namespace MineTra.Tests
{
    /// <summary>
    /// Saved configurations (My Configurations) from the phone: save, ask to save on leaving, open,
    /// rename, duplicate, delete, each kept across restarts of the phone, and every field kept.
    /// </summary>
    public class ProjectTests
    {
        /// <summary>
        /// Returns the text of a saved project, &lt;name&gt;.project in the data folder's files
        /// directory. File.ReadAllText throws if the file is missing.
        /// </summary>
        static string Project(PhoneRun phone, string name) => File.ReadAllText(Path.Combine(phone.Data, "files", name + ".project"));

        [Fact]
        public void SavedConfigurationsAreListedOpenedRenamedDuplicatedAndDeletedAcrossRestarts()
        {
            using (var phone = new PhoneRun())
            {
                // Saves P1, then changes the output after saving and backs out, so answering Yes
                // to the leave prompt must save that change too.
                string first = Screens.First(phone, "tap New Configuration", "tap Transmitter 330", "tap Tag", "type Transmitter tag = TT01", "back",
                    "tap Save", "answer OK: P1", "tap Output", "tap 20...4", "back", "back", "back", "answer Yes");
                Assert.Contains("---- Save configuration ----", Screens.After(first, "tap Save"));
                Assert.Contains("Save configuration?", Screens.After(first, "back", 2));

                // In a new run, copies P1 to P2, renames P2 to P3 and deletes P1, so the list must
                // have survived the restart.
                string second = phone.Run("tap My Configurations", "tap P1 > CopyFile", "answer OK: P2", "tap P2 > RenameFile", "answer OK: P3",
                    "tap P1 > DeleteFile", "answer Yes");
                Assert.Contains("- (P1 Transmitter 330)", Screens.After(second, "tap My Configurations"));
                Assert.Contains("- (P2 Transmitter 330)", Screens.After(second, "answer OK: P2"));
                Assert.Contains("Do you want to delete the configuration 'P1'", Screens.After(second, "tap P1 > DeleteFile"));

                string third = phone.Run("tap My Configurations", "tap P3");
                Assert.Contains("- (P3 Transmitter 330)", Screens.After(third, "tap My Configurations"));
                Assert.DoesNotContain("(P1 ", Screens.After(third, "tap My Configurations"));
                // P3 comes from P1 and must still carry the tag and output set in the first run.
                Assert.Contains("(Tag / User sign TT01 /)", Screens.After(third, "tap P3"));
                Assert.Contains("(Output 20...4 mA", Screens.After(third, "tap P3"));
            }
        }

        [Fact]
        public void RenamingOntoItsOwnNameKeepsItAndAnEntryWithoutItsFileIsNotCopiedOrOpened()
        {
            using (var phone = new PhoneRun())
            {
                Screens.First(phone, "tap New Configuration", "tap Transmitter 330", "tap Save", "answer OK: P1", "back", "back",
                    "tap My Configurations", "tap P1 > CopyFile", "answer OK");
                // A copy made with the default name is P1(1). Deleting its file leaves a list
                // entry with no file behind it.
                File.Delete(Path.Combine(phone.Data, "files", "P1(1).project"));

                // Renames P1 onto its own name and confirms, then tries to copy, rename and open
                // the entry without a file. None of this may print an app error.
                string output = phone.Run("tap My Configurations", "tap P1 > RenameFile", "answer OK: P1", "answer Yes",
                    "tap P1(1) > CopyFile", "answer OK", "tap P1(1) > RenameFile", "answer OK: P2", "tap P1(1)");
                Assert.DoesNotContain("[app error]", output);
                Assert.Contains("- (P1 Transmitter 330)", Screens.After(output, "answer Yes"));
                Assert.Contains("\"Tag\"", Project(phone, "P1"));
            }
        }

        [Fact]
        public void AProjectOpenedAndSavedAgainKeepsEveryField()
        {
            using (var phone = new PhoneRun())
            {
                Screens.First(phone, "tap New Configuration", "tap Transmitter 530", "tap Tag", "type Transmitter tag = TT01", "type Message = HELLO", "back",
                    "tap Sensor type", "tap 2-wires", "type Wire = 1.5", "back", "tap Range", "type Lower range = -50", "back",
                    "tap Error correction", "tap switch", "type Error correction lower difference = 2", "back",
                    "tap HART", "type Long Tag = LONG TAG 1", "type Final Assembly Number = 123", "back", "tap Save", "answer OK: P1");
                string saved = Project(phone, "P1");
                Assert.Contains("\"Tag\": \"TT01\"", saved);
                phone.Run("tap My Configurations", "tap P1", "tap Save");
                // Opening and saving again without changes must write the same text, so no field
                // filled above is lost or altered on load.
                Assert.Equal(saved, Project(phone, "P1"));
            }
        }

        [Fact]
        public async Task AProjectOfAProductWithoutMetadataGivesNoDevice()
        {
            // The factory has no metadata for MT9999-HEAD, so it returns null instead of a device.
            var factory = new DeviceFactory(new DeviceMetadataService(null), null, null);

            Assert.Null(await factory.CreateDevice("{}", new ProjectMetadata("SC2001", "MT9999-HEAD", "P1")));
        }
    }
}

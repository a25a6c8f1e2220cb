/*
 * Tests log-on, password changes, the two password dialogs, and backup and restore of the database
 * volumes against the XML state file named by State. Most tests run inside LoggedOn. It sets a
 * backup password in the state, logs on as admin through InitEntityMgrProxy and hands the
 * installation Guid to the body. Afterwards it disconnects, clears the static InstallationGuid and
 * writes the saved state text back. Backup and Restore call the dialogs' background DoWork
 * handlers directly on the test thread through TestEnvironment.Call and then read their error
 * flags, so no dialog window is shown. Edit changes the state by plain text replacement, and Admin
 * reads attributes of the admin user from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using SolneDor.Base;
using SolneDor.BusinessLogic;
using SolneDor.Dna.ServiceMgmt;
using SolneDor.TextResources;
using Xunit;

namespace AdministrationTool.Tests
{
    public class LoginBackupRestoreTests
    {
        /// <summary>
        /// Changes made through Edit inside LoggedOn are undone when LoggedOn writes the saved text
        /// back.
        /// </summary>
        private static readonly string State = TestEnvironment.Conf("core-standin.xml");

        [Fact]
        public void LogOnRefusesWrongPasswordAndUnreachablePortAndAcceptsTheRightOne()
        {
            // Port 60000 is where LoggedOn succeeds, so a wrong password there must give the
            // Unauthorized code and leave InstallationGuid empty.
            Assert.Equal((int)SvcError.SDDM_Authenticate_Unauthorized, (int)VmsAdministration.InitEntityMgrProxy("admin", "wrong", "", 60000).Code);
            Assert.Equal(Guid.Empty, VmsAdministration.InstallationGuid);
            // On 60001 the log-on fails with a code other than Unauthorized, which tells an
            // unreachable service apart from bad credentials.
            Error unreachable = VmsAdministration.InitEntityMgrProxy("admin", "admin", "", 60001);
            Assert.NotEqual(Error.OK, unreachable);
            Assert.NotEqual((int)SvcError.SDDM_Authenticate_Unauthorized, (int)unreachable.Code);
            Assert.Equal(Guid.Empty, VmsAdministration.InstallationGuid);

            // After a good log-on, the Guid must be among the installations the manager knows.
            LoggedOn(guid => Assert.Contains(guid, InstallationManager.GetInstance().GetInstallationIDs()));
        }

        [Fact]
        public void ChangePasswordStoresTrimmedPasswordsAndTheSecureFlag()
        {
            LoggedOn(guid =>
            {
                Assert.Equal(Error.OK, VmsAdministration.ChangePassword(guid, true, " Secret1x ", true, " Second2y "));
                // Admin returns the attributes in the order asked. Both passwords lose their outer
                // spaces, and the flag is written as lower-case true.
                Assert.Equal(new[] { "Secret1x", "Second2y", "true" }, Admin("password", "password2", "forceSecure"));

                Assert.Equal(Error.OK, VmsAdministration.ChangePassword(guid, false, "Other3z", false, "unused"));
                // With the second flag false, the second password is stored empty even though
                // "unused" was passed, and forceSecure becomes false.
                Assert.Equal(new[] { "Other3z", "", "false" }, Admin("password", "password2", "forceSecure"));

                // Without the user entity the password is left as it is.
                Edit(s => s.Replace("id=\"1001\"", "id=\"9\""));
                // Changing the admin's id from 1001 takes away the entity the change looks up, so
                // it must fail and the new password must not reach the file.
                Assert.NotEqual(Error.OK, VmsAdministration.ChangePassword(guid, false, "Never4u", false, null));
                Assert.DoesNotContain("Never4u", File.ReadAllText(State));
            });
        }

        [Fact]
        public void SetBackupPasswordDialogRefusesEmptyQuotedAndUnequalPasswords()
        {
            // The fake records message texts instead of showing boxes, so the order of refusals
            // can be compared.
            var messages = new FakeMessageBoxService();
            var dlg = new SetBackupPasswordDialog(messages);
            Assert.False(dlg.CheckInput("", ""));
            Assert.False(dlg.CheckInput("a\"b", "a\"b"));
            Assert.False(dlg.CheckInput("ab", "ac"));
            // One message per refused call, in call order: empty, containing a double quote,
            // unequal.
            Assert.Equal(new[] { Resource1.RE_BackupPassEmpty, Resource1.PasswordCheck_Validation_InvalidPassword, Resource1.Common_PasswordsNotEqual }, messages.Shown);
            Assert.True(dlg.CheckInput("ab", "ab"));
            // The accepted pair adds no message, so the count stays at three.
            Assert.Equal(3, messages.Shown.Count);
        }

        [Fact]
        public void ChangePasswordDialogRefusesEmptyUnequalAndWeakPasswords()
        {
            using (var dlg = new ChangePasswordDialog())
            {
                // check fills all four boxes and runs CheckInput. The assert ties success to a
                // null message, so every refusal must come with a text.
                Func<string, string, string, string, bool> check = (pass, retype, pass2, retype2) =>
                {
                    TestEnvironment.Get<TextBox>(dlg, "passTextBox").Text = pass;
                    TestEnvironment.Get<TextBox>(dlg, "passRetypeTextBox").Text = retype;
                    TestEnvironment.Get<TextBox>(dlg, "pass2TextBox").Text = pass2;
                    TestEnvironment.Get<TextBox>(dlg, "pass2RetypeTextBox").Text = retype2;
                    bool ok = dlg.CheckInput(out string message);
                    Assert.Equal(ok, message == null);
                    return ok;
                };

                // A password of only a space is refused even though both boxes match.
                Assert.False(check(" ", " ", "", ""));
                Assert.False(check("Abcdefg1", "Abcdefg2", "", ""));
                // Without NeedSecondPass the second pair is not compared ("x" against "y" passes),
                // and "abc" meets no strength rule.
                Assert.True(check("abc", "abc", "x", "y"));
                dlg.NeedSecondPass = true;
                // With NeedSecondPass the second pair must be filled and equal.
                Assert.False(check("abc", "abc", "", ""));
                Assert.False(check("abc", "abc", "x", "y"));
                dlg.NeedSecurePass = true;
                // With NeedSecurePass, "abcdefg1" (no capital) and "Abcdefgh" (no digit) are
                // refused. So is " Abcde1 ", although it has eight characters counting its spaces;
                // "Abcdefg1" in all four boxes passes.
                Assert.False(check("abcdefg1", "abcdefg1", "Abcdefg1", "Abcdefg1"));
                Assert.False(check("Abcdefg1", "Abcdefg1", "Abcdefgh", "Abcdefgh"));
                Assert.False(check(" Abcde1 ", " Abcde1 ", "Abcdefg1", "Abcdefg1"));
                Assert.True(check("Abcdefg1", "Abcdefg1", "Abcdefg1", "Abcdefg1"));
            }
        }

        [Fact]
        public void BackupWritesAZipNamedByDateAndTimeIntoTheBackupFolder()
        {
            LoggedOn(guid =>
            {
                // The name is built both before and after Backup because the minute can change
                // while it runs, and either name is accepted.
                string before = "SeeTec_M_" + DateTime.Now.ToString("yyyyMMdd.HHmm") + ".zip";
                string zip = Backup();
                try
                {
                    Assert.Contains(Path.GetFileName(zip), new[] { before, "SeeTec_M_" + DateTime.Now.ToString("yyyyMMdd.HHmm") + ".zip" });
                }
                finally
                {
                    // The zip is deleted because Backup expects exactly one zip in the backup
                    // folder.
                    File.Delete(zip);
                }
            });
        }

        [Fact]
        public void LoadedPageShowsTheFiguresAndEstimatedDaysAndReloadShowsThemWithoutAskingForALogOn()
        {
            LoggedOn(guid =>
            {
                // As under a debugger on Windows, a control's handle is then refused off its own thread.
                Control.CheckForIllegalCrossThreadCalls = true;
                // The worker is idle until the page sits on a shown form. The loop then waits up
                // to 200 × 50 ms, ten seconds, pumping messages so the worker's completion can set
                // the controls on this thread.
                using (var form = new Form())
                using (var page = new MaxDbSetupPage())
                {
                    try
                    {
                        var days = TestEnvironment.Get<TextBox>(page, "lastTimeTextBox");
                        var worker = TestEnvironment.Get<System.ComponentModel.BackgroundWorker>(page, "backgroundWorker");
                        Assert.False(worker.IsBusy);
                        form.Controls.Add(page);
                        form.Show();
                        for (int i = 0; i < 200 && worker.IsBusy; i++)
                        {
                            Thread.Sleep(50);
                            Application.DoEvents();
                        }

                        // Both figures come from the state file through the logged-on
                        // installation: 512 MB cache and 42 estimated days.
                        Assert.Equal("512 MB", TestEnvironment.Get<Label>(page, "cacheSizeLabel").Text);
                        Assert.Equal("42", days.Text);

                        Edit(s => s.Replace("estimatedDays=\"42\"", "estimatedDays=\"7\""));
                        // The handler is called directly after changing 42 to 7 in the state, and
                        // the new figure shows at once with the last-time label hidden.
                        TestEnvironment.Call(page, "ReloadButton_Click", null, EventArgs.Empty);
                        Assert.Equal("7", days.Text);
                        Assert.False(TestEnvironment.Get<Label>(page, "lastTimeLabel").Visible);
                    }
                    finally
                    {
                        // The flag is static, so it is reset here for the tests that follow.
                        Control.CheckForIllegalCrossThreadCalls = false;
                    }
                }
            });
        }

        [Fact]
        public void RestoreOfTheBackupBringsEveryVolumeBackAndRemovesTheTemporaryFolder()
        {
            // A second volume file is made so the restore has to bring back more than one volume.
            string disk = Path.Combine(TestEnvironment.Db, "DISKD0001"), disk2 = Path.Combine(TestEnvironment.Db, "DISKD0002");
            byte[] content = File.ReadAllBytes(disk);
            string zip = null;
            File.WriteAllText(disk2, "second volume");
            LoggedOn(guid => zip = Backup());
            string split = Path.Combine(Path.GetTempPath(), "split.zip"), refused = Path.Combine(Path.GetTempPath(), "refused.zip");
            // The temporary folder is taken from a throwaway instance, and the test relies on
            // later restores of other archives using the same folder.
            string tempDir = new PerformMaxDBRestore(zip).TempDir;
            try
            {
                File.WriteAllText(disk, "changed");
                File.WriteAllText(disk2, "changed");
                // Restore returns true on failure, so false here means success: both volumes hold
                // their backed-up content and the folder is gone.
                Assert.False(Restore(zip));
                Assert.Equal(content, File.ReadAllBytes(disk));
                Assert.Equal("second volume", File.ReadAllText(disk2));
                Assert.False(Directory.Exists(tempDir));

                byte[] medium;
                // The first entry of the real backup is copied out as the medium, used below to
                // build hand-made archives.
                using (var input = new ZipInputStream(File.OpenRead(zip)))
                using (var bytes = new MemoryStream())
                {
                    input.GetNextEntry();
                    input.CopyTo(bytes);
                    medium = bytes.ToArray();
                }

                // A split backup (byte 3 of the first entry's extra data is 1) is joined into a new
                // medium named after the archive, not onto the part of one that a failed run left.
                var splitMark = new byte[260];
                splitMark[1] = 3;
                splitMark[3] = 1;
                // The medium is split into its first 100 bytes and the rest as two entries, and
                // only the first carries the mark.
                WriteZip(split, splitMark, medium.Take(100).ToArray(), medium.Skip(100).ToArray());
                Directory.CreateDirectory(tempDir);
                File.WriteAllBytes(Path.Combine(tempDir, "split"), medium.Take(100).ToArray());
                File.WriteAllText(disk, "changed");
                // If the parts were appended to the leftover 100 bytes, the medium would start
                // with them twice, and the first volume would not match its saved content.
                Assert.False(Restore(split));
                Assert.Equal(content, File.ReadAllBytes(disk));

                // Byte 1 below 3 refuses the archive: a medium already in the folder is not restored.
                WriteZip(refused, new byte[] { 0, 1, 0, 0 }, medium);
                Directory.CreateDirectory(tempDir);
                File.WriteAllBytes(Path.Combine(tempDir, "left"), medium);
                File.WriteAllText(disk, "changed");
                // This time Restore reports a failure, and the volume still reads "changed", so
                // the medium left in the folder was not used.
                Assert.True(Restore(refused));
                Assert.Equal("changed", File.ReadAllText(disk));
            }
            finally
            {
                // Every volume and archive is put back or deleted even when an assert fails, so
                // the next test finds one original volume and no zip.
                File.WriteAllBytes(disk, content);
                File.Delete(disk2);
                File.Delete(zip);
                File.Delete(split);
                File.Delete(refused);
                if (Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, true);
                }
            }
        }

        // Runs the restore of the archive and gives back whether it failed.
        private static bool Restore(string archive)
        {
            var dlg = new PerformMaxDBRestore(archive);
            // The handler runs synchronously with null sender and arguments, so ErrorDuringRestore
            // is final when it returns.
            TestEnvironment.Call(dlg, "RestoreMaxDBBackgroundWorker_DoWork", null, null);
            return dlg.ErrorDuringRestore;
        }

        /// <summary>
        /// Each byte array becomes its own entry named partN, and only entry 0 gets the given extra
        /// data.
        /// </summary>
        private static void WriteZip(string file, byte[] firstExtraData, params byte[][] entries)
        {
            // With Zip64 off, the library adds no Zip64 field of its own to the extra data the
            // restore reads.
            using (var output = new ZipOutputStream(File.Create(file)) { UseZip64 = UseZip64.Off })
            {
                for (int i = 0; i < entries.Length; i++)
                {
                    output.PutNextEntry(new ZipEntry("part" + i) { ExtraData = i == 0 ? firstExtraData : null });
                    output.Write(entries[i], 0, entries[i].Length);
                }
            }
        }

        [Fact]
        public void RestoreRefusesAnEntryOutsideTheTemporaryFolder()
        {
            string zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            using (var output = new ZipOutputStream(File.Create(zip)) { UseZip64 = UseZip64.Off })
            {
                // An entry name climbing out with ".." must make the restore fail without writing
                // x into the backup folder.
                output.PutNextEntry(new ZipEntry("../x"));
                output.Write(new byte[] { 1 }, 0, 1);
            }

            var dlg = new PerformMaxDBRestore(zip);
            try
            {
                TestEnvironment.Call(dlg, "RestoreMaxDBBackgroundWorker_DoWork", null, null);
                Assert.True(dlg.ErrorDuringRestore);
                Assert.False(File.Exists(Path.Combine(TestEnvironment.Db, "backup", "x")));
            }
            finally
            {
                File.Delete(zip);
                Directory.Delete(dlg.TempDir, true);
            }
        }

        [Fact]
        public void Decrypt7zFileNeedsTheRightPassword()
        {
            string name = Guid.NewGuid().ToString("N");
            string dir = Path.Combine(Path.GetTempPath(), name);
            Directory.CreateDirectory(dir);
            string unpacked = Path.Combine(Path.GetTempPath(), name + ".zip");
            try
            {
                File.WriteAllText(Path.Combine(dir, name + ".zip"), "zip");
                // 7za builds an archive encrypted with the password Secret that holds the inner
                // zip; -bd turns off its progress display.
                TestEnvironment.Run("7za", $"a -bd -pSecret \"{dir}/{name}.7z\" \"{dir}/{name}.zip\"");
                using (var page = new MaxDbSetupPage())
                {
                    // A wrong password gives an empty path and the invalid-password text. The
                    // right one gives the unpacked zip's path in the temp folder, with no error
                    // text.
                    Assert.Equal(Tuple.Create("", Resource1.Configuration_Archive_InvalidPassword), TestEnvironment.Call(page, "Decrypt7zFile", "Wrong", $"{dir}/{name}.7z"));
                    Assert.Equal(Tuple.Create(unpacked, ""), TestEnvironment.Call(page, "Decrypt7zFile", "Secret", $"{dir}/{name}.7z"));
                    Assert.Equal("zip", File.ReadAllText(unpacked));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
                File.Delete(unpacked);
            }
        }

        // Logs on as admin with a backup password set and the backup folder present (no callback
        // opens a dialog), then logs off and restores the state.
        private static void LoggedOn(Action<Guid> body)
        {
            // The whole text is saved, so the backup password set below and any Edit in the body
            // are undone.
            string saved = File.ReadAllText(State);
            try
            {
                Edit(s => s.Replace("backupPassword=\"\"", "backupPassword=\"b\""));
                // Port 60000 is where the log-on is expected to succeed.
                Assert.Equal(Error.OK, VmsAdministration.InitEntityMgrProxy("admin", "admin", "", 60000));
                Assert.NotEqual(Guid.Empty, VmsAdministration.InstallationGuid);
                body(VmsAdministration.InstallationGuid);
            }
            finally
            {
                // Cleanup runs only when the log-on set a Guid; otherwise there is no installation
                // to disconnect.
                if (VmsAdministration.InstallationGuid != Guid.Empty)
                {
                    InstallationFacade installation = InstallationManager.GetInstance().GetInstallation(VmsAdministration.InstallationGuid);
                    installation.DisconnectExistingProxy();
                    installation.Dispose();
                    // The property is static, so SetValue gets a null target. Resetting it lets
                    // the next test start logged off, as the log-on test asserts.
                    typeof(VmsAdministration).GetProperty("InstallationGuid").SetValue(null, Guid.Empty);
                }

                File.WriteAllText(State, saved);
            }
        }

        private static string Backup()
        {
            var dlg = new PerformMaxDBBackup();
            TestEnvironment.Call(dlg, "BackupMaxDBBackgroundWorker_DoWork", null, null);
            Assert.False(dlg.ErrorDuringBackup);
            // Single fails if the backup folder holds no zip or more than one, which is why every
            // test that backs up deletes its zip.
            return Directory.GetFiles(Path.Combine(TestEnvironment.Db, "backup"), "*.zip").Single();
        }

        /// <summary>
        /// The replacement works on raw text, so a pattern must match the file's exact spelling;
        /// one that matches nothing changes nothing and gives no error.
        /// </summary>
        private static void Edit(Func<string, string> change) => File.WriteAllText(State, change(File.ReadAllText(State)));

        private static string[] Admin(params string[] attributes)
        {
            var state = new XmlDocument();
            state.Load(State);
            var admin = (XmlElement)state.SelectSingleNode("//user[@name='admin']");
            // GetAttribute returns an empty string for a missing attribute, so "" for password2
            // covers both an empty and an absent value.
            return attributes.Select(admin.GetAttribute).ToArray();
        }

        /// <summary>
        /// Every box is answered with OK, so code that asks a question goes on as if confirmed.
        /// </summary>
        private class FakeMessageBoxService : IMessageBoxService
        {
            public readonly List<string> Shown = new List<string>();

            public DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            {
                this.Shown.Add(text);
                return DialogResult.OK;
            }
        }
    }
}

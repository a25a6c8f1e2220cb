/*
 * Tests the security part of the administration tool against the per-run copy of the installation
 * that TestEnvironment prepares. It covers the network password being shown, changed and stored
 * encrypted, when the certificate install button is enabled, the steps that swap a keytool-made
 * PKCS#12 file into conf/certificate.cer, the certificate group's dependence on the core service
 * entry, and the quoting of keytool arguments. Private members of the form and of SecurityPage are
 * reached by name through Get and Call. Tests that change shared files read them first and write
 * them back in finally, because every test of the run works on the same copy.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using System.Windows.Forms;
using AdministrationTool.Configuration;
using Xunit;
using static AdministrationTool.Tests.TestEnvironment;

namespace AdministrationTool.Tests
{
    public class SecurityTests
    {
        /// <summary>
        /// Holds a double quote and a backslash, so the keytool command in WithP12 has to escape
        /// both to set this same password, and the import steps receive a password that needs
        /// quoting.
        /// </summary>
        private const string ExportPassword = "p\"w\\123";

        /// <summary>
        /// The keystore inside the copied conf folder; BackupFile is where MoveCertificateFile puts
        /// the earlier keystore while an install runs.
        /// </summary>
        private static readonly string CertificateFile = Conf("certificate.cer");

        private static readonly string BackupFile = Conf("certificate.cer.backup");

        /// <summary>
        /// Runs body with a keytool-made .p12 (alias cust, password ExportPassword) in a temp folder, then
        /// removes it and any keystore of conf/ (the sample installation has none). Legacy algorithms,
        /// since Mono's X509Certificate2 reads no PBES2-protected PKCS#12 file.
        /// </summary>
        private static void WithP12(Action<string> body)
        {
            // A fresh folder per call keeps calls from meeting each other's files; the finally
            // deletes it recursively.
            string dir = Path.Combine(Path.GetTempPath(), "t7-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string p12 = Path.Combine(dir, "customer.p12");
            try
            {
                Run("keytool", $"-J-Dkeystore.pkcs12.legacy -genkeypair -storetype PKCS12 -keystore \"{p12}\" -storepass \"p\\\"w\\123\" -alias cust -keyalg RSA -dname CN=cust");
                body(p12);
            }
            finally
            {
                // File.Delete doesn't throw for a missing file, so these lines run whether or not
                // the test left a keystore or a backup behind.
                File.Delete(CertificateFile);
                File.Delete(BackupFile);
                Directory.Delete(dir, true);
            }
        }

        private static SecurityPage Page(string exportPassword) =>
            new SecurityPage(new FileSystem()) { ExportPasswordTextBox = { Text = exportPassword } };

        private static string ListKeystore()
        {
            // Opens with 123456, the password of the earlier keystore in the install test; for the
            // test to pass, the imported keystore must open with it too, since a non-zero exit
            // fails the assertion.
            var info = new ProcessStartInfo("keytool", $"-list -keystore \"{CertificateFile}\" -storepass 123456") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(info))
            {
                // Output is read to its end before WaitForExit, so a full pipe can't block keytool
                // while the test waits for it to exit.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        [Fact]
        public void SecurityPageShowsTheStoredPasswordAndSaveStoresANewOneEncrypted()
        {
            // NetworkPassword.xml is shared by the whole run; its bytes are kept here and written
            // back in finally so later tests see the original.
            string file = Conf("NetworkPassword.xml");
            byte[] saved = File.ReadAllBytes(file);
            try
            {
                using (var form = new VmsAdministration())
                {
                    // Simulates a left click on the node named security, which the handler answers
                    // by selecting the tab of the same name.
                    Call(form, "TreeView_NodeMouseClick", null, new TreeNodeMouseClickEventArgs(Get<TreeView>(form, "treeView").Nodes["security"], MouseButtons.Left, 1, 0, 0));
                    var tab = Get<TabControl>(form, "tabControl1").SelectedTab;
                    var box = Get<SecurityPage>(form, "_securityPage").NetworkPasswordTextBox;
                    Assert.Equal("security", tab.Name);
                    Assert.Equal("Network1", box.Text);
                    Assert.True(box.UseSystemPasswordChar);

                    // An empty password is flagged red but doesn't mark the tab as changed; only
                    // the non-empty value below adds the trailing asterisk.
                    box.Text = "";
                    Assert.Equal(Color.Red, box.BackColor);
                    Assert.DoesNotContain("*", tab.Text);

                    box.Text = "Neu\"Pass\\2";
                    Assert.EndsWith("*", tab.Text);
                    // Saving clears the asterisk; the new value holds a quote and a backslash, and
                    // the checks below read it back unchanged.
                    Call(form, "SaveToolStripMenuItem_Click", null, null);
                    Assert.DoesNotContain("*", tab.Text);
                }

                // The plain text must not appear in the file, yet a new provider reads it back as
                // the exact value.
                Assert.DoesNotContain("Neu", File.ReadAllText(file));
                Assert.Equal("Neu\"Pass\\2", new NetworkPasswordProvider().NetworkPassword.Password);
            }
            finally
            {
                File.WriteAllBytes(file, saved);
            }
        }

        [Fact]
        public void NetworkPasswordProviderStartsEmptyWithoutAFileAndStoresANewOne()
        {
            string file = Conf("NetworkPassword.xml");
            byte[] saved = File.ReadAllBytes(file);
            try
            {
                // Without the file the provider yields an empty password instead of failing, and
                // Store then creates the file; the umlaut checks that non-ASCII text survives the
                // round trip.
                File.Delete(file);
                var provider = new NetworkPasswordProvider();
                Assert.Equal("", provider.NetworkPassword.Password);

                provider.NetworkPassword.Password = "Pässwort";
                Assert.True(provider.Store());
                Assert.Equal("Pässwort", new NetworkPasswordProvider().NetworkPassword.Password);
            }
            finally
            {
                File.WriteAllBytes(file, saved);
            }
        }

        [Fact]
        public void InstallIsEnabledOnlyWithAPathAndAnExportPassword()
        {
            var page = new SecurityPage(new FileSystem());
            var install = Get<Button>(page, "InstallCertificateButton");
            // All four combinations of empty and filled values; only the last, with both filled,
            // enables the button.
            foreach (var (path, password, enabled) in new[] { ("", "", false), ("a.p12", "", false), ("", "pw", false), ("a.p12", "pw", true) })
            {
                page.CertificatePathTextBox.Text = path;
                page.ExportPasswordTextBox.Text = password;
                Assert.Equal(enabled, install.Enabled);
            }
        }

        /// <summary>The steps of InstallCertificateButton_Click before its closing instruction dialog.</summary>
        [Fact]
        public void RightExportPasswordTurnsTheP12IntoTheKeystoreInPlaceOfTheEarlierOne()
        {
            WithP12(p12 =>
            {
                // An earlier keystore with alias old, opened with 123456 like ListKeystore, so the
                // listing can show that it was replaced.
                Run("keytool", $"-genkeypair -storetype PKCS12 -keystore \"{CertificateFile}\" -storepass 123456 -alias old -keyalg RSA -dname CN=old");
                var page = Page(ExportPassword);

                // Order matters: loading checks the password before anything moves, the earlier
                // keystore is moved aside, the import runs, and only then is the backup dropped.
                // Afterwards the listing has cust and not old, and no backup remains.
                Call(page, "LoadCertificate", p12);
                Call(page, "MoveCertificateFile", CertificateFile, BackupFile);
                Call(page, "ImportCertificateKeyStore", p12, ExportPassword);
                Call(page, "RemoveCertificateFileIfExists", BackupFile);

                string list = ListKeystore();
                Assert.Contains("cust,", list);
                Assert.DoesNotContain("old,", list);
                Assert.False(File.Exists(BackupFile));
            });
        }

        /// <summary>
        /// A wrong password fails the load that comes before anything is moved; a keytool failure throws
        /// into the catch that moves the earlier keystore back.
        /// </summary>
        [Fact]
        public void WrongExportPasswordOrKeytoolFailureKeepsTheEarlierKeystore()
        {
            WithP12(p12 =>
            {
                File.WriteAllText(CertificateFile, "earlier keystore");
                var page = Page("wrong");

                // Call goes through reflection, so an exception thrown by the invoked method
                // arrives wrapped in TargetInvocationException.
                Assert.Throws<TargetInvocationException>(() => Call(page, "LoadCertificate", p12));

                // Replays the recovery path by hand: move aside, failing import, move back. The
                // text content proves that the earlier file came back untouched.
                Call(page, "MoveCertificateFile", CertificateFile, BackupFile);
                Assert.Throws<TargetInvocationException>(() => Call(page, "ImportCertificateKeyStore", p12, "wrong"));
                Call(page, "MoveCertificateFile", BackupFile, CertificateFile);

                Assert.Equal("earlier keystore", File.ReadAllText(CertificateFile));
                Assert.False(File.Exists(BackupFile));
            });
        }

        [Fact]
        public void CertificateGroupShowsOnlyWithTheCoreService()
        {
            // The core service entry is hidden by renaming it in the copied service folder, and
            // finally renames it back even when the assertion fails, so later tests see it again.
            string core = Path.Combine(Scm, "VMS_CORE");
            foreach (bool installed in new[] { true, false })
            {
                if (!installed)
                {
                    File.Move(core, core + ".off");
                }

                try
                {
                    using (var form = new VmsAdministration())
                    {
                        // Out of the never shown form, Visible tells the group's own state.
                        var group = Get<SecurityPage>(form, "_securityPage").CustomerSpecificCertificateGroupBox;
                        group.Parent = null;
                        Assert.Equal(installed, group.Visible);
                    }
                }
                finally
                {
                    if (!installed)
                    {
                        File.Move(core + ".off", core);
                    }
                }
            }
        }

        [Fact]
        public void QuoteArgumentKeepsTheValueOneArgumentForKeytool()
        {
            // QuoteArgument is private and static, so it is found by reflection and invoked
            // without a target.
            var quote = typeof(SecurityPage).GetMethod("QuoteArgument", BindingFlags.NonPublic | BindingFlags.Static);
            // Traced cases: a backslash not before a quote stays single, x followed by a backslash
            // and a quote yields x, three backslashes and a quote inside the outer quotes, a
            // trailing backslash is doubled so it can't escape the closing quote, and null or
            // empty give just a pair of quotes.
            foreach (var (value, quoted) in new[]
            {
                ("a b", "\"a b\""),
                ("a\"b", "\"a\\\"b\""),
                ("a\\b", "\"a\\b\""),
                ("x\\\"", "\"x\\\\\\\"\""),
                ("a\\", "\"a\\\\\""),
                ("", "\"\""),
                (null, "\"\""),
            })
            {
                Assert.Equal(quoted, quote.Invoke(null, new object[] { value }));
            }
        }
    }
}

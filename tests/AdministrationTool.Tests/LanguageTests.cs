/*
 * Tests how the tool's language choice is kept in the XML configuration beside the program and how
 * it sets the texts at start. Every test that needs a stored language runs its body inside
 * WithLanguageFile, which writes a configuration holding just one LCID, runs the body, and then
 * puts back both the file and the thread's two cultures. This keeps one case's stored choice or
 * culture change from reaching the next case. The dialog test presets LanguageDialog from the
 * loaded configuration, picks a combo entry and stores it. The start tests build VmsAdministration
 * and read texts of its named controls through TestEnvironment.Get.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SolneDor.Base;
using Xunit;

namespace AdministrationTool.Tests
{
    public class LanguageTests
    {
        /// <summary>
        /// The path comes from the directory of the program assembly's CodeBase, so the test writes
        /// the same file VmsAdministrationConf.Load is expected to read.
        /// </summary>
        private static readonly string XmlFile = Path.Combine(
            Path.GetDirectoryName(new Uri(typeof(VmsAdministration).Assembly.CodeBase).LocalPath), "VMS_Administration.xml");

        [Fact]
        public void DialogPresetFromTheStoredCultureGivesItBackAndAnotherChoiceIsStored()
        {
            // A configuration whose LCID was never set has no culture chosen.
            Assert.Null(new VmsAdministrationConf().Culture);

            // Stored LCID, the entry chosen next (Windows default, English, Deutsch), the LCID then stored.
            // 127 (invariant) is what a start under the C locale stores; the dialog shows it as Windows default.
            foreach (var (lcid, choice, stored) in new[] { (-1, 2, 1031), (1033, 0, -1), (1031, 1, 1033), (127, 1, 1033) })
            {
                // A fresh file per tuple keeps one case's stored value out of the next case's
                // Load. For example, (-1, 2, 1031) starts with Windows default, so Culture is
                // null. Picking index 2 (Deutsch) then stores 1031.
                WithLanguageFile(lcid, () =>
                {
                    var conf = VmsAdministrationConf.Load();
                    using (var dialog = new LanguageDialog { Culture = conf.Culture })
                    {
                        // The same choice again changes nothing and shows no note.
                        Assert.True(LocalizationHelper.CulturesEqual(dialog.Culture, conf.Culture));
                        // Setting the index changes dialog.Culture through the combo's own
                        // handling without the dialog being shown; the next assert checks that it
                        // now differs from the loaded one.
                        TestEnvironment.Get<ComboBox>(dialog, "languageComboBox").SelectedIndex = choice;
                        Assert.False(LocalizationHelper.CulturesEqual(dialog.Culture, conf.Culture));
                        conf.Culture = dialog.Culture;
                    }

                    // Store has to succeed before the two reloads, which read the file again and
                    // so check what was written rather than the in-memory configuration.
                    Assert.True(conf.Store());
                    Assert.Equal(stored, VmsAdministrationConf.Load().LCID);
                    // A stored -1 (Windows default) must reload as a null culture. Any other value
                    // must reload as a culture with that same LCID, e.g. 1033 for English.
                    Assert.Equal(stored < 0 ? null : (int?)stored, VmsAdministrationConf.Load().Culture?.LCID);
                });
            }
        }

        [Fact]
        public void StartShowsTheStoredLanguageOrTheSystemOneForWindowsDefault()
        {
            // Stored LCID, the system culture at start.
            foreach (var (lcid, system) in new[] { (1031, CultureInfo.InvariantCulture), (-1, new CultureInfo("de-DE")) })
            {
                WithLanguageFile(lcid, () =>
                {
                    // Both cultures are set before the form is built, since its constructor picks
                    // the texts. With 1031 stored, German wins over an invariant system culture;
                    // with -1 the system's de-DE is used, so both cases expect German.
                    Thread.CurrentThread.CurrentCulture = system;
                    Thread.CurrentThread.CurrentUICulture = system;
                    using (var form = new VmsAdministration())
                    {
                        Assert.Equal("Allgemeine Einstellungen", TestEnvironment.Get<TreeView>(form, "treeView").Nodes["general"].Text);
                        Assert.Equal("Datei", TestEnvironment.Get<ToolStripMenuItem>(form, "fileToolStripMenuItem").Text);
                        Assert.Equal("Sprache...", TestEnvironment.Get<ToolStripMenuItem>(form, "languageToolStripMenuItem").Text);
                    }
                });
            }
        }

        [Fact]
        public void StartFallsBackToEnglishForACultureWithoutTexts()
        {
            // 1036 is a culture with no texts, as the log line below names it: the form falls back
            // to English and the thread's UI culture is switched to en-US.
            WithLanguageFile(1036, () =>
            {
                using (var form = new VmsAdministration())
                {
                    Assert.Equal("General options", TestEnvironment.Get<TreeView>(form, "treeView").Nodes["general"].Text);
                    Assert.Equal("File", TestEnvironment.Get<ToolStripMenuItem>(form, "fileToolStripMenuItem").Text);
                }

                Assert.Equal("en-US", Thread.CurrentThread.CurrentUICulture.Name);
                // The fallback is written to AdminTool.log under the install's log folder, naming
                // the refused culture by its English display name.
                Assert.Contains("French (France) is an invalid culture, switching to English.", File.ReadAllText(Path.Combine(TestEnvironment.Install, "log", "AdminTool.log")));
            });
        }

        [Fact]
        public void AboutShowsTheProgramNameAndVersionAndClosesWithOk()
        {
            using (var dialog = new AboutDialog())
            {
                var name = typeof(VmsAdministration).Assembly.GetName();
                string text = dialog.Controls["infoLabel"].Text;
                Assert.Contains(name.Name, text);
                Assert.Contains(name.Version.ToString(), text);
                // The accept button itself must carry DialogResult.OK, so Enter closes the dialog
                // with OK.
                Assert.Equal(DialogResult.OK, ((Button)dialog.AcceptButton).DialogResult);
            }
        }

        /// <summary>
        /// Runs the action with the given LCID beside the program, then puts back the file and the thread's cultures.
        /// </summary>
        private static void WithLanguageFile(int lcid, Action action)
        {
            // null records that no file existed, so the finally block deletes the test's file
            // instead of writing old bytes back.
            byte[] saved = File.Exists(XmlFile) ? File.ReadAllBytes(XmlFile) : null;
            CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // Only LCID is written, so every other setting is whatever Load gives for a
                // missing element.
                File.WriteAllText(XmlFile, $"<VmsAdministrationConf><LCID>{lcid}</LCID></VmsAdministrationConf>");
                action();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
                if (saved != null)
                {
                    File.WriteAllBytes(XmlFile, saved);
                }
                else
                {
                    File.Delete(XmlFile);
                }
            }
        }
    }
}

/*
 * Drives the VmsAdministration form and its setup pages through their controls and through
 * handlers named to Call, with Get reaching private fields and controls by name. An edit must add
 * a trailing "*" to the selected tab, and Save must clear that mark and write the values into each
 * service file, which Value reads back. An invalid port must turn its box red, show the warning
 * label and leave the tab unmarked. Tests that save run inside Restoring so the installation's
 * files are back afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;
using static AdministrationTool.Tests.TestEnvironment;

namespace AdministrationTool.Tests
{
    public class GeneralPagesTests
    {
        /// <summary>
        /// These are the four files Restoring saves and puts back; ConfigurationFilesTests deletes
        /// every file in this list.
        /// </summary>
        internal static readonly string[] ConfFiles = { "core.conf.xml", "mds.conf.xml", "dm.conf.xml", "opc.conf.xml" };

        // Runs body and puts the four service files of the installation copy back.
        internal static void Restoring(Action body)
        {
            // All four files are read before the body runs, so a missing file throws here and the
            // body never runs.
            var saved = ConfFiles.Select(f => File.ReadAllBytes(Conf(f))).ToArray();
            try
            {
                body();
            }
            finally
            {
                // Restoring in finally puts the files back after a failure too, and writing the
                // bytes also recreates a file the body deleted.
                for (int i = 0; i < ConfFiles.Length; i++)
                {
                    File.WriteAllBytes(Conf(ConfFiles[i]), saved[i]);
                }
            }
        }

        /// <summary>
        /// Gives the text of the root's first child of that name, or null when there is none; the
        /// tests read null as a removed element and "" as one kept with empty text.
        /// </summary>
        internal static string Value(string file, string element) => XDocument.Load(Conf(file)).Root.Element(element)?.Value;

        /// <summary>
        /// Save runs the save menu's handler with null sender and arguments, as the menu would on a
        /// click.
        /// </summary>
        private static void Save(VmsAdministration form) => Call(form, "SaveToolStripMenuItem_Click", null, null);

        private static TabPage Open(VmsAdministration form, string node)
        {
            // Nodes[node] looks the tree node up by its key, and the click handler is expected to
            // select that node's tab, which Open returns.
            Call(form, "TreeView_NodeMouseClick", null, new TreeNodeMouseClickEventArgs(Get<TreeView>(form, "treeView").Nodes[node], MouseButtons.Left, 1, 0, 0));
            return Get<TabControl>(form, "tabControl1").SelectedTab;
        }

        // Taken out of the never shown form, so that Visible tells the page's own state.
        private static GeneralSetupPage GeneralPage(VmsAdministration form)
        {
            var page = Get<GeneralSetupPage>(form, "_generalPage");
            page.Parent = null;
            return page;
        }

        [Fact]
        public void GeneralPagePortEditMarksTheTabAndSaveWritesEveryServiceFile()
        {
            Restoring(() =>
            {
                using (var form = new VmsAdministration())
                {
                    // The tab is read before any edit, so the same TabPage shows the "*" appearing
                    // and then clearing.
                    var tab = Get<TabControl>(form, "tabControl1").SelectedTab;
                    var page = GeneralPage(form);
                    // With the core file as installed, the entity manager group shows; the central
                    // server test adds the core service elements to hide it.
                    Assert.True(page.entityManagerGroupBox.Visible);
                    page.portTextBox.Text = "60123";
                    page.hostnameTextBox.Text = "em-host";
                    Assert.EndsWith("*", tab.Text);

                    Save(form);

                    Assert.DoesNotContain("*", tab.Text);
                    // A single save spreads the port to all four files under different names:
                    // serverport in core, EntMgrPort in mds and dm, and CoreServicePort in opc.
                    Assert.Equal("60123", Value("core.conf.xml", "serverport"));
                    foreach (var file in new[] { "mds.conf.xml", "dm.conf.xml" })
                    {
                        Assert.Equal("60123", Value(file, "EntMgrPort"));
                        Assert.Equal("em-host", Value(file, "EntMgrHost"));
                    }

                    Assert.Equal("60123", Value("opc.conf.xml", "CoreServicePort"));
                    Assert.Equal("em-host", Value("opc.conf.xml", "CoreServiceHost"));
                }
            });
        }

        [Fact]
        public void ServerAddressFromTheComboBoxIsWrittenToEachFileAndAutomaticRemovesIt()
        {
            Restoring(() =>
            {
                using (var form = new VmsAdministration())
                {
                    var tab = Get<TabControl>(form, "tabControl1").SelectedTab;
                    var combo = Get<ComboBox>(GeneralPage(form), "comboBox1");
                    // Index 1 selects a concrete address; index 0, chosen later, is the choice
                    // that removes it.
                    combo.SelectedIndex = 1;
                    Assert.EndsWith("*", tab.Text);
                    Save(form);

                    // The expected address is taken from the combo item itself, so the test holds
                    // for whatever the list contains at index 1.
                    string address = (string)combo.Items[1];
                    Assert.Equal(address, Value("core.conf.xml", "serveraddress"));
                    Assert.Equal(address, Value("mds.conf.xml", "ServerAddress"));
                    Assert.Equal(address, Value("dm.conf.xml", "ServerAddress"));
                    Assert.Equal(address, Value("opc.conf.xml", "ServerAddress"));

                    combo.SelectedIndex = 0;
                    Save(form);

                    // The core file keeps an empty serveraddress, while mds and dm lose the
                    // element entirely.
                    Assert.Equal("", Value("core.conf.xml", "serveraddress"));
                    Assert.Null(Value("mds.conf.xml", "ServerAddress"));
                    Assert.Null(Value("dm.conf.xml", "ServerAddress"));
                    // OPCMgr only adds the element: an existing one keeps empty text.
                    Assert.Equal("", Value("opc.conf.xml", "ServerAddress"));
                }
            });
        }

        [Fact]
        public void InvalidPortTurnsTheBoxRedShowsTheWarningAndLeavesTheTabUnmarked()
        {
            // Port 0, one above the 65535 limit and a non-numeric text must all be rejected; each
            // case gets a new form, and nothing is saved, so no Restoring is needed.
            foreach (var port in new[] { "0", "70000", "abc" })
            {
                using (var form = new VmsAdministration())
                {
                    var tab = Get<TabControl>(form, "tabControl1").SelectedTab;
                    var page = GeneralPage(form);
                    var warning = Get<Label>(page, "warningPortLabel");
                    // The warning is hidden before the edit, so its visibility afterwards comes
                    // from the invalid port.
                    Assert.False(warning.Visible);
                    page.portTextBox.Text = port;
                    Assert.Equal(Color.Red, page.portTextBox.BackColor);
                    Assert.True(warning.Visible, port);
                    Assert.DoesNotContain("*", tab.Text);
                }
            }
        }

        [Fact]
        public void CentralServerNodeHidesTheEntityManagerGroupAndSavesHostAndPort()
        {
            Restoring(() =>
            {
                string core = File.ReadAllText(Conf("core.conf.xml"));
                // Adding coreservicehost and coreserviceport to the EntityManager element before
                // the form loads is what makes the general page hide its entity manager group and
                // the css page show these values.
                File.WriteAllText(Conf("core.conf.xml"), core.Replace("</EntityManager>", "<coreservicehost>main</coreservicehost><coreserviceport>61000</coreserviceport></EntityManager>"));
                using (var form = new VmsAdministration())
                {
                    var general = GeneralPage(form);
                    Assert.False(general.entityManagerGroupBox.Visible);
                    // The server communications group moves into the place the hidden group
                    // occupied.
                    Assert.Equal(general.entityManagerGroupBox.Location, general.serverCommunicationsgroupBox.Location);

                    var tab = Open(form, "css");
                    var page = Get<MainCoreCommunicationPage>(form, "_cssPage");
                    Assert.Equal("main", page.hostnameTextBox.Text);
                    Assert.Equal("61000", page.portTextBox.Text);
                    // A rejected port turns the box red but must not mark the tab; the valid edits
                    // that follow do mark it.
                    page.portTextBox.Text = "0";
                    Assert.Equal(Color.Red, page.portTextBox.BackColor);
                    Assert.DoesNotContain("*", tab.Text);
                    page.hostnameTextBox.Text = "main2";
                    page.portTextBox.Text = "61001";
                    Assert.EndsWith("*", tab.Text);

                    Save(form);

                    Assert.DoesNotContain("*", tab.Text);
                    Assert.Equal("main2", Value("core.conf.xml", "coreservicehost"));
                    Assert.Equal("61001", Value("core.conf.xml", "coreserviceport"));
                }
            });
        }

        [Fact]
        public void NewOpcPortIsSavedAndOtherElementsStayUnchanged()
        {
            Restoring(() =>
            {
                // Snapshot of every root child, name to text, taken before the form opens;
                // ToDictionary throws if a name occurs twice.
                var before = XDocument.Load(Conf("opc.conf.xml")).Root.Elements().ToDictionary(e => e.Name.LocalName, e => e.Value);
                using (var form = new VmsAdministration())
                {
                    var tab = Open(form, "opc");
                    var page = Get<OPCPage>(form, "_opcPage");
                    Assert.Equal(before["OPCPort"], page.opcPortTextBox.Text);
                    // 70000 is rejected, so the tab stays unmarked until the valid 4841.
                    page.opcPortTextBox.Text = "70000";
                    Assert.DoesNotContain("*", tab.Text);
                    page.opcPortTextBox.Text = "4841";
                    Assert.EndsWith("*", tab.Text);

                    Save(form);

                    Assert.DoesNotContain("*", tab.Text);
                }

                before["OPCPort"] = "4841";
                // After the save the file must equal the snapshot apart from OPCPort, so no
                // element was changed, added or removed.
                Assert.Equal(before, XDocument.Load(Conf("opc.conf.xml")).Root.Elements().ToDictionary(e => e.Name.LocalName, e => e.Value));
            });
        }

        [Fact]
        public void CoreServiceSetupPagePortsRaiseTheEventOnlyWhenValidAndWarnOtherwise()
        {
            // The page is built without the form, so only its own event is counted.
            using (var page = new CoreServiceSetupPage())
            {
                int changes = 0;
                page.CoreServiceSetupPageChangedHandler += () => changes++;
                foreach (var (box, label) in new[] { (page.eventManagerPortTextBox, "warningLabelEvent"), (page.authorizationManagerTextBox, "warningLabelAuth"), (page.alarmManagerPortTextBox, "warningLabelAlarm") })
                {
                    var warning = Get<Label>(page, label);
                    // Each text differs from the previous one, so every assignment is an edit. For
                    // example, going from "0" to "61000" moves changes from n to n+1, and the
                    // following "abc" leaves it at n+1 with the warning shown.
                    foreach (var (text, valid) in new[] { ("0", false), ("61000", true), ("abc", false) })
                    {
                        int before = changes;
                        box.Text = text;
                        Assert.Equal(valid ? before + 1 : before, changes);
                        Assert.Equal(!valid, warning.Visible);
                        // The box is red exactly when the text is invalid, so the valid 61000 must
                        // clear the red left by "0".
                        Assert.Equal(!valid, box.BackColor == Color.Red);
                    }
                }
            }
        }
    }
}

/*
 * Tests the recording service page, MultimediaDatabasePage, and MDSMgr against mds.conf.xml, the
 * VMS_MDS file under Scm, and the NAS credentials file. Restoring copies the configuration and the
 * service file as bytes and writes them back after the body, then deletes the credentials file.
 * Page tests build VmsAdministration and take _mdsPage through the statically imported Get. They
 * drive the tree click, list selection and save handlers through Call, then check the files.
 * MDSMgr tests write the XML directly and read it back through a new manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using AdministrationTool.Configuration;
using SolneDor.TextResources;
using Xunit;
using static AdministrationTool.Tests.TestEnvironment;

namespace AdministrationTool.Tests
{
    public class MdsPageTests
    {
        private static string CredentialsFile => Path.Combine(Install, @"conf\NASUserCredentials.xml");

        private static string MdsService => Path.Combine(Scm, "VMS_MDS");

        /// <summary>Runs body and puts mds.conf.xml and VMS_MDS back and the credentials file away.</summary>
        private static void Restoring(Action body)
        {
            // Both files are read before the body runs, so the finally block can write them back
            // even after a failed assert.
            byte[] mds = File.ReadAllBytes(Conf("mds.conf.xml")), service = File.ReadAllBytes(MdsService);
            try
            {
                body();
            }
            finally
            {
                File.WriteAllBytes(Conf("mds.conf.xml"), mds);
                File.WriteAllBytes(MdsService, service);
                File.Delete(CredentialsFile);
            }
        }

        /// <summary>
        /// Each list row becomes the item text (path) paired with its second column (size).
        /// </summary>
        private static (string, string)[] Rows(MultimediaDatabasePage page) =>
            Get<ListView>(page, "zoneListView").Items.Cast<ListViewItem>().Select(i => (i.Text, i.SubItems[1].Text)).ToArray();

        /// <summary>
        /// Zones are compared through tuples of Path, MaxSize and Type, so two managers' lists
        /// compare by value.
        /// </summary>
        private static (string, long, string)[] Zones(IEnumerable<Zone> zones) => zones.Select(z => (z.Path, z.MaxSize, z.Type)).ToArray();

        /// <summary>Opens the recording service tab from the tree, as a click does.</summary>
        private static TabPage OpenMdsTab(VmsAdministration form)
        {
            // The event carries the "mds" node with a single left click at 0,0.
            Call(form, "TreeView_NodeMouseClick", null, new TreeNodeMouseClickEventArgs(Get<TreeView>(form, "treeView").Nodes["mds"], MouseButtons.Left, 1, 0, 0));
            return Get<TabControl>(form, "tabControl1").SelectedTab;
        }

        private static void Select(MultimediaDatabasePage page, int row)
        {
            // Mono's ListView counts a selection only once it has a window handle.
            var list = Get<ListView>(page, "zoneListView");
            // Reading Handle creates the list's window if it has none, so the selection below
            // counts; the handler is then called directly because no message loop runs.
            Assert.NotEqual(IntPtr.Zero, list.Handle);
            list.Items[row].Selected = true;
            Call(page, "ZoneListView_SelectedIndexChanged", null, EventArgs.Empty);
        }

        [Fact]
        public void PageListsZonesInWholeGigabytesOrAutomaticAndNeverOffersTheLastZoneForRemoval()
        {
            using (var form = new VmsAdministration())
            {
                var page = Get<MultimediaDatabasePage>(form, "_mdsPage");
                // MaxSize -1 shows as the Automatic text, and the second zone as 10 whole
                // gigabytes.
                Assert.Equal(new[] { ("../data", Resource1.Automatic), ("/tmp/vms-zone2", "10") }, Rows(page));

                Select(page, 1);
                Assert.True(Get<Button>(page, "removeZoneButton").Enabled);

                // 3L << 29 = 1,610,612,736 bytes, 1.5 GB, shown as "1" in whole gigabytes.
                page.SetZones(new List<Zone> { new Zone { Path = "/rec", MaxSize = 3L << 29, Type = "standard" } });
                Assert.Equal(new[] { ("/rec", "1") }, Rows(page));
                Select(page, 0);
                Assert.True(Get<Button>(page, "editZoneButton").Enabled);
                // With a single zone it can be edited but not removed.
                Assert.False(Get<Button>(page, "removeZoneButton").Enabled);
            }
        }

        [Fact]
        public void ZoneSpaceCheckRefusesMoreThanTheFreeDiskSpaceButNotAutomatic()
        {
            using (var page = new MultimediaDatabasePage())
            {
                // long.MaxValue bytes exceeds the free space at Install, so the check fails. -1
                // means automatic and passes without a space check.
                Assert.False((bool)Call(page, "CheckZoneSizes", new Zone { Path = Install, MaxSize = long.MaxValue }));
                Assert.True((bool)Call(page, "CheckZoneSizes", new Zone { Path = Install, MaxSize = -1 }));
            }
        }

        [Fact]
        public void ChangedZonesMarkTheTabAndSaveRewritesOnlyTheZones()
        {
            Restoring(() =>
            {
                // rest loads the file without its Zones element, so comparing before and after
                // shows that nothing outside Zones changed.
                Func<XDocument> rest = () =>
                {
                    var doc = XDocument.Load(Conf("mds.conf.xml"));
                    doc.Root.Element("Zones").Remove();
                    return doc;
                };
                XDocument before = rest();
                using (var form = new VmsAdministration())
                {
                    // The general tab is closed, so the recording service tab comes first.
                    Call(form, "SchließenToolStripMenuItem_Click", null, EventArgs.Empty);
                    var tab = OpenMdsTab(form);
                    Assert.Same(tab, Get<TabControl>(form, "tabControl1").TabPages[0]);
                    var page = Get<MultimediaDatabasePage>(form, "_mdsPage");
                    // This drops "/tmp/vms-zone2" and adds a 1 GB zone, so the save has changes to
                    // write.
                    page.Zones.RemoveAt(1);
                    page.Zones.Add(new Zone { Path = "/rec/new", MaxSize = 1L << 30, Type = "standard" });

                    // The credentials box enables its fields; each change marks the tab.
                    page.userPasswordCheckBox.Checked = true;
                    // The flag is read by reflection from the form; the credentials box alone is
                    // enough to set it.
                    Assert.True(Get<bool>(form, "_configurationChanged"));
                    Assert.True(page.userTextBox.Enabled && page.passwordTextBox.Enabled && page.checkUserButton.Enabled);
                    page.userPasswordCheckBox.Checked = false;
                    Assert.False(page.userTextBox.Enabled || page.passwordTextBox.Enabled || page.checkUserButton.Enabled);
                    // A trailing "*" marks the tab as unsaved, and it remains after the box is
                    // unchecked again.
                    Assert.EndsWith("*", tab.Text);

                    // Unchecked and with no stored credentials, saving neither checks an account nor touches the service.
                    Call(form, "SaveToolStripMenuItem_Click", null, EventArgs.Empty);

                    // Saving clears the mark.
                    Assert.DoesNotContain("*", tab.Text);
                }

                Assert.True(XNode.DeepEquals(before, rest()));
                var mgr = new MDSMgr();
                mgr.ReadMdsConfiguration();
                // The first zone keeps its automatic -1, and the new one is stored as 1 << 30 =
                // 1,073,741,824 bytes.
                Assert.Equal(new[] { ("../data", -1L, "standard"), ("/rec/new", 1L << 30, "standard") }, Zones(mgr.Zones));
                // With credentials unchecked, the service file gets no password line.
                Assert.DoesNotContain("password", File.ReadAllText(MdsService));
            });
        }

        [Fact]
        public void StoredCredentialsAreEncryptedFillThePageAndSaveStoresAValidAccountOrDeletesThemAndResetsTheService()
        {
            Restoring(() =>
            {
                // Store must write the password in a form in which its plain text does not appear.
                Assert.True(new UserCredentials { User = @"NAS\rec", NASPassPlain = "Pa$$w0rd!" }.Store());
                Assert.DoesNotContain("Pa$$w0rd!", File.ReadAllText(CredentialsFile));
                // The service file is seeded with the same account so the page opens with matching
                // credentials.
                File.WriteAllText(MdsService, "obj=NAS\\rec\npassword=Pa$$w0rd!\n");

                using (var form = new VmsAdministration())
                {
                    var page = Get<MultimediaDatabasePage>(form, "_mdsPage");
                    // Stored credentials make the page open with the box checked and its fields
                    // filled and enabled.
                    Assert.True(page.userPasswordCheckBox.Checked && page.userTextBox.Enabled && page.checkUserButton.Enabled);
                    Assert.Equal(@"NAS\rec", page.userTextBox.Text);
                    Assert.Equal("Pa$$w0rd!", page.passwordTextBox.Text);

                    // The account stand-in knows STORAGE\nasuser and recorder (stubs/install/accounts).
                    Assert.False(NasHandling.ValidateUsernameAndPassword(page.userTextBox.Text, page.passwordTextBox.Text));
                    // The known account name alone is not enough; a wrong pairing is refused as
                    // well.
                    Assert.False(NasHandling.ValidateUsernameAndPassword("recorder", "Share \"pass\" 1"));

                    // Checked before saving: a refused account would make the save path show a message box.
                    Assert.True(NasHandling.ValidateUsernameAndPassword(@"STORAGE\nasuser", "Share \"pass\" 1"));

                    var tab = OpenMdsTab(form);
                    page.userTextBox.Text = @"STORAGE\nasuser";
                    page.passwordTextBox.Text = "Share \"pass\" 1";
                    // The tab is opened first so its mark can be read after the save.
                    Call(form, "SaveToolStripMenuItem_Click", null, EventArgs.Empty);
                    Assert.DoesNotContain("*", tab.Text);
                    Assert.Equal(@"STORAGE\nasuser", UserCredentials.Load().User);
                    // The service file gets the account and the password lines, with the
                    // password's quotes kept as typed.
                    Assert.Equal(new[] { @"obj=STORAGE\nasuser", "password=Share \"pass\" 1" }, File.ReadAllLines(MdsService));

                    page.userPasswordCheckBox.Checked = false;
                    // Unchecking and saving again removes the credentials; the effect on both
                    // files is checked once the form is gone.
                    Call(form, "SaveToolStripMenuItem_Click", null, EventArgs.Empty);
                    Assert.DoesNotContain("*", tab.Text);
                }

                Assert.False(File.Exists(CredentialsFile));
                // The service is reset to the LocalSystem account line only.
                Assert.Equal(new[] { "obj=LocalSystem" }, File.ReadAllLines(MdsService));
            });
        }

        [Fact]
        public void MdsMgrSkipsEmptyZonesAndWritesEveryZoneInTheShapeOfTheFirst()
        {
            Restoring(() =>
            {
                // The first zone carries an Extra element, and an empty Zone element stands
                // between the two real zones.
                File.WriteAllText(Conf("mds.conf.xml"),
                    "<MDSConfiguration><EntMgrHost>h</EntMgrHost><Zones>" +
                    "<Zone><Path>a</Path><MaxSize>-1</MaxSize><Type>standard</Type><Extra>x</Extra></Zone>" +
                    "<Zone /><Zone><Path>b</Path><MaxSize>5</MaxSize><Type>other</Type></Zone></Zones></MDSConfiguration>");
                var mgr = new MDSMgr();
                Assert.True(mgr.ReadMdsConfiguration());
                // The empty Zone is skipped, and the other two are read in file order.
                Assert.Equal(new[] { ("a", -1L, "standard"), ("b", 5L, "other") }, Zones(mgr.Zones));

                mgr.Zones.Clear();
                mgr.Zones.AddRange(new[] { new Zone { Path = "c", MaxSize = 7, Type = "t" }, new Zone { Path = "d", MaxSize = -1, Type = "standard" }, new Zone { Path = "e", MaxSize = 9, Type = "t" } });
                Assert.True(mgr.WriteMdsConfiguration());

                var zones = XDocument.Load(Conf("mds.conf.xml")).Root.Element("Zones").Elements().ToArray();
                Assert.Equal(new[] { "c", "d", "e" }, zones.Select(z => z.Element("Path").Value));
                // Every written zone copies the first zone's shape, so all three get Extra "x",
                // even those that were built without it.
                Assert.All(zones, z => Assert.Equal("x", z.Element("Extra").Value));
                var again = new MDSMgr();
                again.ReadMdsConfiguration();
                Assert.Equal(Zones(mgr.Zones), Zones(again.Zones));
                // EntMgrHost outside Zones survives the write.
                Assert.Equal("h", again.EntMgrHost);

                // An empty Zones element still takes the zones, each as a plain Zone.
                File.WriteAllText(Conf("mds.conf.xml"), "<MDSConfiguration><Zones /></MDSConfiguration>");
                var empty = new MDSMgr();
                Assert.True(empty.ReadMdsConfiguration());
                Assert.Empty(empty.Zones);
                // The zones from the first manager are written into the empty element and must
                // read back as the same values.
                empty.Zones.AddRange(mgr.Zones);
                Assert.True(empty.WriteMdsConfiguration());
                again = new MDSMgr();
                again.ReadMdsConfiguration();
                Assert.Equal(Zones(mgr.Zones), Zones(again.Zones));
            });
        }
    }
}

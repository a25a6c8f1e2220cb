/*
 * Opens the main window against the prepared copy and checks that the tree lists its nodes in the
 * order general, db, mds, opc, security, that the general tab is selected, and that the start was
 * written to the copy's AdminTool.log.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AdministrationTool.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowHasANodePerInstalledPartAndSelectsTheGeneralTab()
        {
            using (var form = new VmsAdministration())
            {
                var tree = TestEnvironment.Get<TreeView>(form, "treeView");
                Assert.Equal(new[] { "general", "db", "mds", "opc", "security" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Name));
                Assert.Equal("general", TestEnvironment.Get<TabControl>(form, "tabControl1").SelectedTab.Name);
            }

            Assert.Contains("Start VMS Administration", File.ReadAllText(Path.Combine(TestEnvironment.Install, "log", "AdminTool.log")));
        }
    }
}

/*
 * Checks the managers that read and write the service configuration files, using Restoring from
 * GeneralPagesTests so the four files are put back after each test. With the files deleted or not
 * loadable as XML, every read and write reports false and leaves the disk as it was. Writing a
 * server address twice leaves exactly one element holding the last value. An empty address removes
 * the element from dm.conf.xml and mds.conf.xml, while opc.conf.xml keeps it with empty text.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AdministrationTool.Configuration;
using AdministrationTool.DataAccess;
using Xunit;
using static AdministrationTool.Tests.GeneralPagesTests;
using static AdministrationTool.Tests.TestEnvironment;

namespace AdministrationTool.Tests
{
    public class ConfigurationFilesTests
    {
        /// <summary>
        /// A new manager for opc.conf.xml is built for each use, just as the other managers are
        /// built with new, so opc2 below reads back only what was written to the file.
        /// </summary>
        private static OPCMgr Opc() => new OPCMgr(new XmlConfigurationHandler(new FileConfigurationHandler("opc.conf.xml")));

        [Fact]
        public void MissingFilesAreNeitherReadNorCreated()
        {
            // Restoring copies the files before the body deletes them, so they come back even when
            // an assertion fails.
            Restoring(() =>
            {
                foreach (var file in ConfFiles)
                {
                    File.Delete(Conf(file));
                }

                var ent = new EntMgr();
                Assert.False(ent.ReadEntConfiguration());
                // After a failed read Conf stays null, so nothing was loaded from anywhere.
                Assert.Null(ent.Conf);
                Assert.False(ent.WriteEntConfiguration());
                var cm = new CMMgr();
                Assert.False(cm.ReadCmConfiguration());
                Assert.False(cm.WriteCmConfiguration());
                var mds = new MDSMgr();
                Assert.False(mds.ReadMdsConfiguration());
                Assert.False(mds.WriteMdsConfiguration());
                var opc = Opc();
                Assert.False(opc.ReadOPCConfiguration());
                Assert.False(opc.WriteOPCConfiguration());
                // None of the writes after failed reads may have created its file.
                Assert.All(ConfFiles, file => Assert.False(File.Exists(Conf(file)), file));

                // A core file that can't be loaded is neither read nor reported as written.
                File.WriteAllText(Conf("core.conf.xml"), "not xml");
                // A fresh EntMgr, so the earlier failed read carries no state into this check.
                ent = new EntMgr();
                Assert.False(ent.ReadEntConfiguration());
                Assert.False(ent.WriteEntConfiguration());
                // The failed write must not have replaced the unreadable text.
                Assert.Equal("not xml", File.ReadAllText(Conf("core.conf.xml")));
            });
        }

        [Fact]
        public void WritersAddAMissingServerAddressOnceAndRemoveItWhenEmpty()
        {
            Restoring(() =>
            {
                var cm = new CMMgr();
                var mds = new MDSMgr();
                var opc = Opc();
                Assert.True(cm.ReadCmConfiguration() && mds.ReadMdsConfiguration() && opc.ReadOPCConfiguration());

                // The second address goes through a file that already has the element from the
                // first write, so a writer that adds instead of replacing would leave two
                // elements.
                foreach (var address in new[] { "10.0.0.1", "10.0.0.2" })
                {
                    cm.ServerAddress = mds.ServerAddress = opc.ServerAddress = address;
                    Assert.True(cm.WriteCmConfiguration() && mds.WriteMdsConfiguration() && opc.WriteOPCConfiguration());
                }

                var files = new[] { "dm.conf.xml", "mds.conf.xml", "opc.conf.xml" };
                Assert.All(files, file => Assert.Single(XDocument.Load(Conf(file)).Root.Elements("ServerAddress")));
                // Fresh managers read the values back from disk, and each must see the last
                // address written, 10.0.0.2.
                var (cm2, mds2, opc2) = (new CMMgr(), new MDSMgr(), Opc());
                Assert.True(cm2.ReadCmConfiguration() && mds2.ReadMdsConfiguration() && opc2.ReadOPCConfiguration());
                Assert.Equal(new[] { "10.0.0.2", "10.0.0.2", "10.0.0.2" }, new[] { cm2.ServerAddress, mds2.ServerAddress, opc2.ServerAddress });

                // Writing an empty address is the removal case that the following assertions check
                // per file.
                cm.ServerAddress = mds.ServerAddress = opc.ServerAddress = "";
                Assert.True(cm.WriteCmConfiguration() && mds.WriteMdsConfiguration() && opc.WriteOPCConfiguration());
                Assert.Empty(XDocument.Load(Conf("dm.conf.xml")).Root.Elements("ServerAddress"));
                Assert.Empty(XDocument.Load(Conf("mds.conf.xml")).Root.Elements("ServerAddress"));
                // OPCMgr only adds the element: the existing one keeps empty text.
                Assert.Equal("", XDocument.Load(Conf("opc.conf.xml")).Root.Element("ServerAddress").Value);
            });
        }
    }
}

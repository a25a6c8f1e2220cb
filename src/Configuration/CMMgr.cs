/*
 * Reads and updates four connection settings stored in conf\dm.conf.xml under the installation
 * directory: a host, its plain and SSL ports, and a server address. ReadCmConfiguration loads the
 * file and walks every element recursively, copying the text of matching elements into the public
 * fields. WriteCmConfiguration does the reverse walk, pushing the field values back into matching
 * elements, then adds or removes a ServerAddress element directly under the root before saving.
 * Both return false without touching the file when it is absent. The public fields are the only
 * shared state, so a write without a prior read stores whatever they hold, including null and 0.
 */
using System;
using SolneDor.Base;
using SolneDor.Base.Configuration;
using System.Xml;
using System.IO;
using SolneDor.TextResources;

namespace AdministrationTool.Configuration
{
    public class CMMgr
    {
        private static readonly ILogger Log = LoggerFactory.GetLogger(typeof(CMMgr));

        /// <summary>
        /// Filled from elements of the same name at any depth. The first three names are matched
        /// ignoring case and ServerAddress exactly; a field keeps its previous value when the file
        /// lacks its element.
        /// </summary>
        public String EntMgrHost;
        public Int32 EntMgrPort;
        public Int32 EntMgrSSLPort;
        public String ServerAddress;
        public Int64 EntMgrID;

        /// <summary>
        /// Resolved once at construction; both file methods build the dm.conf.xml path from it.
        /// </summary>
        private readonly String _installationDirectory;

        public CMMgr()
        {
            _installationDirectory = EnvironmentUtils.GetInstallationDirectory();

            if (String.IsNullOrEmpty(_installationDirectory))
            {
                _installationDirectory = EnvironmentUtils.GetInstallationDirectory();
            }
        }

        public Boolean ReadCmConfiguration()
        {
            Boolean result = false;
            String configFile = FileUtils.CombinePath(_installationDirectory, @"conf", "dm.conf.xml");
            if (File.Exists(configFile))
            {
                XmlDataDocument xmldoc = new XmlDataDocument();
                // A malformed file makes Load throw, and since this method has no try block the
                // exception reaches the caller; only failures during the element walk turn into a
                // false result.
                xmldoc.Load(configFile);
                result = ReadConfigXml(xmldoc.DocumentElement);

                // These lines run even when the walk returned false, so the log can show fields
                // that were only partly filled.
                Log.Info("ReadCmConfiguration", " CM configuration was read with following parameter:");
                Log.Info("ReadCmConfiguration", " Location: " + configFile);
                Log.Info("ReadCmConfiguration", " EntMgrHost: " + EntMgrHost);
                Log.Info("ReadCmConfiguration", " EntMgrPort: " + Convert.ToString(EntMgrPort));
                Log.Info("ReadCmConfiguration", " EntMgrSSLPort: " + Convert.ToString(EntMgrSSLPort));
                Log.Info("ReadCmConfiguration", " ServerAddress: " + ServerAddress);
            }
            return result;
        }

        /// <summary>
        /// Depth-first walk: it checks the current node's name against the four setting names, then
        /// recurses into every child. A matching element is therefore found at any depth, and a
        /// later element of the same name overwrites an earlier one.
        /// </summary>
        private Boolean ReadConfigXml(XmlNode node)
        {
            Boolean result;

            try
            {
                if (node.Name.Equals("EntMgrHost", StringComparison.OrdinalIgnoreCase))
                {
                    EntMgrHost = node.InnerText;
                }
                if (node.Name.Equals("EntMgrPort", StringComparison.OrdinalIgnoreCase))
                {
                    // Empty element text makes Convert.ToInt32 throw FormatException, and a number
                    // outside the Int32 range throws OverflowException; both are caught below.
                    EntMgrPort = Convert.ToInt32(node.InnerText);
                }
                if (node.Name.Equals("EntMgrSSLPort", StringComparison.OrdinalIgnoreCase))
                {
                    EntMgrSSLPort = Convert.ToInt32(node.InnerText);
                }
                // Uses the default case-sensitive Equals, unlike the other three checks, so an
                // element spelled serveraddress is not picked up.
                if (node.Name.Equals("ServerAddress"))
                {
                    ServerAddress = node.InnerText;
                }

                foreach (XmlNode childNode in node.ChildNodes)
                {
                    // Each recursive call has its own try. If a child throws, for example with
                    // EntMgrPort text "abc", the child logs the error and returns false, but that
                    // result is not checked; the parent continues with the next sibling and still
                    // returns true. Only an exception at the node passed in by the caller yields
                    // false.
                    ReadConfigXml(childNode);
                }

                result = true;
            }
            catch (Exception ex)
            {
                Log.Error("ReadConfigXml", " Exception occured. " + ex.Message + " " + ex.StackTrace);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Mirror of ReadConfigXml: every element at any depth whose name matches gets its text
        /// replaced by the current field value, with ports written as decimal strings. It has no
        /// try block, so exceptions propagate to the catch in WriteCmConfiguration.
        /// </summary>
        private void WriteConfigXml(XmlNode node)
        {
            if (node.Name.Equals("EntMgrHost", StringComparison.OrdinalIgnoreCase))
            {
                node.InnerText = EntMgrHost;
            }
            if (node.Name.Equals("EntMgrPort", StringComparison.OrdinalIgnoreCase))
            {
                node.InnerText = Convert.ToString(EntMgrPort);
            }
            if (node.Name.Equals("EntMgrSSLPort", StringComparison.OrdinalIgnoreCase))
            {
                node.InnerText = Convert.ToString(EntMgrSSLPort);
            }
            if (node.Name.Equals("ServerAddress"))
            {
                node.InnerText = Convert.ToString(ServerAddress);
            }

            foreach (XmlNode childNode in node.ChildNodes)
            {
                WriteConfigXml(childNode);
            }
        }

        /// <summary>
        /// Returns true only when the file exists, is updated and is saved. A missing file returns
        /// false and no file is created.
        /// </summary>
        public Boolean WriteCmConfiguration()
        {
            Boolean result = false;
            try
            {
                String configFile = FileUtils.CombinePath(_installationDirectory, @"conf", "dm.conf.xml");

                if (File.Exists(configFile))
                {
                    XmlDataDocument xmldoc = new XmlDataDocument();
                    xmldoc.Load(configFile);
                    // Existing elements are updated first; the steps below only decide whether a
                    // root-level ServerAddress must be added or removed.
                    WriteConfigXml(xmldoc.DocumentElement);

                    // Add ServerAddress Node if it is not available
                    if (!String.IsNullOrEmpty(ServerAddress))
                    {
                        // Only direct children of the root are searched, so a ServerAddress nested
                        // deeper, which WriteConfigXml already updated, does not stop a new one
                        // from being appended at root level.
                        Boolean found = false;
                        if (xmldoc.DocumentElement != null)
                        {
                            foreach (XmlNode childNode in xmldoc.DocumentElement.ChildNodes)
                            {
                                if (childNode.Name.Equals("ServerAddress"))
                                {
                                    found = true;
                                    break;
                                }
                            }

                            if (!found)
                            {
                                XmlNode node = xmldoc.CreateElement("ServerAddress");
                                node.InnerText = ServerAddress;
                                if (xmldoc.DocumentElement != null)
                                {
                                    xmldoc.DocumentElement.AppendChild(node);
                                }
                            }
                        }
                    }
                    else
                    {
                        // An empty or null ServerAddress removes only the first direct child of
                        // the root with that exact name; further or nested ServerAddress elements
                        // stay in the file.
                        XmlNode foundNode = null;
                        if (xmldoc.DocumentElement != null)
                        {
                            foreach (XmlNode childNode in xmldoc.DocumentElement.ChildNodes)
                            {
                                if (childNode.Name.Equals("ServerAddress"))
                                {
                                    foundNode = childNode;
                                    break;
                                }
                            }

                            if (foundNode != null)
                            {
                                xmldoc.DocumentElement.RemoveChild(foundNode);
                            }
                        }
                    }

                    Log.Info("WriteCmConfiguration", " CM configuration was written with following parameter:");
                    Log.Info("WriteCmConfiguration", " Location: " + configFile);
                    Log.Info("WriteCmConfiguration", " EntMgrHost: " + EntMgrHost);
                    Log.Info("WriteCmConfiguration", " EntMgrPort: " + Convert.ToString(EntMgrPort));
                    Log.Info("WriteCmConfiguration", " EntMgrSSLPort: " + Convert.ToString(EntMgrSSLPort));
                    Log.Info("WriteCmConfiguration", " ServerAddress: " + ServerAddress);

                    // Overwrites the file in place. If any earlier step threw, nothing is saved
                    // and the catch returns false.
                    xmldoc.Save(configFile);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error("WriteCmConfiguration", " Exception occured. " + ex.Message + " " + ex.StackTrace);
                result = false;
            }
            return result;
        }

    }
}

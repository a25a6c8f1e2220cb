/*
 * Loads and saves four connection settings (core service host and port, server address and OPC
 * port) between the public fields and an XML document that the injected configuration handler
 * supplies and stores. Reading walks the whole element tree and copies the text of each matching
 * element into the fields. Writing re-reads the document, overwrites the matching elements from
 * the fields, adds a root-level ServerAddress element if none exists there, and hands the document
 * back to the handler. The fields are the state shared by both directions.
 */
using System;
using System.Xml;

using AdministrationTool.DataAccess;

using SolneDor.Base;

namespace AdministrationTool
{
    public class OPCMgr
    {
        private static readonly ILogger Log = LoggerFactory.GetLogger(typeof(OPCMgr));

        /// <summary>
        /// Filled by ReadOPCConfiguration and written back by WriteOPCConfiguration; until a read
        /// assigns them they hold null or 0.
        /// </summary>
        public string CoreServiceHost;
        public int CoreServicePort;
        public string ServerAddress;
        public int OPCPort;

        private readonly IXmlConfigurationHandler _configurationHandler;

        public OPCMgr(IXmlConfigurationHandler configurationHandler)
        {
            _configurationHandler = configurationHandler;
        }

        /// <summary>
        /// Returns false when the handler supplies no document or an element fails to parse; the
        /// settings are logged whenever a document was obtained, even after a parse failure.
        /// </summary>
        public bool ReadOPCConfiguration()
        {
            bool result;
            XmlDataDocument doc;
            result = _configurationHandler.ReadConfig(out doc);

            if (result)
            {
                result = ReadConfigXml(doc.DocumentElement);

                Log.Info("ReadOPCConfiguration", " OPC configuration was read with following parameter:");
                Log.Info("ReadOPCConfiguration", " CoreServiceHost: " + CoreServiceHost);
                Log.Info("ReadOPCConfiguration", " CoreServicePort: " + Convert.ToString(CoreServicePort));
                Log.Info("ReadOPCConfiguration", " OPCPort: " + Convert.ToString(OPCPort));
                Log.Info("ReadOPCConfiguration", " ServerAddress: " + ServerAddress);
            }

            return result;
        }

        /// <summary>
        /// Writes the current field values, so a port never read or set is stored as "0";
        /// exceptions while updating or saving are logged and returned as false.
        /// </summary>
        public bool WriteOPCConfiguration()
        {
            bool result;
            XmlDataDocument doc;
            result = _configurationHandler.ReadConfig(out doc);

            if (result)
            {
                try
                {
                    // Existing elements are updated first, so the element AddServerAddress may
                    // append is not walked; it gets its text when it is created.
                    WriteConfigXml(doc.DocumentElement);
                    AddServerAddress(doc);

                    result = _configurationHandler.WriteConfig(doc);

                    Log.Info("WriteOPCConfiguration", " OPC configuration was written with following parameter:");
                    Log.Info("WriteOPCConfiguration", " CoreServiceHost: " + CoreServiceHost);
                    Log.Info("WriteOPCConfiguration", " CoreServicePort: " + Convert.ToString(CoreServicePort));
                    Log.Info("WriteOPCConfiguration", " OPCPort: " + Convert.ToString(OPCPort));
                    Log.Info("WriteOPCConfiguration", " ServerAddress: " + ServerAddress);
                }
                catch (Exception ex)
                {
                    Log.Error("WriteOPCConfiguration", " Exception occured. " + ex.Message + " " + ex.StackTrace);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Visits the node, then its descendants depth-first; each matching element anywhere in the
        /// tree sets its field, so a later duplicate overwrites an earlier one.
        /// </summary>
        private bool ReadConfigXml(XmlNode node)
        {
            bool ok = true;

            try
            {
                // Host and core port names match in any letter case, while ServerAddress and
                // OPCPort below must match exactly, so <serveraddress> is ignored.
                if (string.Equals(node.Name, "CoreServiceHost", StringComparison.OrdinalIgnoreCase))
                {
                    CoreServiceHost = node.InnerText;
                }

                if (string.Equals(node.Name, "CoreServicePort", StringComparison.OrdinalIgnoreCase))
                {
                    // Text such as "abc" or "" makes Convert.ToInt32 throw, and the catch turns
                    // that into false.
                    CoreServicePort = Convert.ToInt32(node.InnerText);
                }

                if (node.Name.Equals("ServerAddress"))
                {
                    ServerAddress = node.InnerText;
                }

                if (node.Name.Equals("OPCPort"))
                {
                    OPCPort = Convert.ToInt32(node.InnerText);
                }

                foreach (XmlNode childNode in node.ChildNodes)
                {
                    // Once a child returns false, && short-circuits, so the remaining siblings are
                    // not read and their fields keep earlier values.
                    ok = ok && ReadConfigXml(childNode);
                }
            }
            catch (Exception ex)
            {
                Log.Error("ReadConfigXml", " Exception occured. " + ex.Message + " " + ex.StackTrace);
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// Uses the same name-matching rules as ReadConfigXml and updates every matching element in
        /// the tree.
        /// </summary>
        private void WriteConfigXml(XmlNode node)
        {
            if (string.Equals(node.Name, "CoreServiceHost", StringComparison.OrdinalIgnoreCase))
            {
                node.InnerText = CoreServiceHost;
            }

            if (string.Equals(node.Name, "CoreServicePort", StringComparison.OrdinalIgnoreCase))
            {
                node.InnerText = Convert.ToString(CoreServicePort);
            }

            if (node.Name.Equals("ServerAddress"))
            {
                node.InnerText = Convert.ToString(ServerAddress);
            }

            if (node.Name.Equals("OPCPort"))
            {
                node.InnerText = Convert.ToString(OPCPort);
            }

            // After InnerText is set, the node's only child is that text node, so the recursion
            // finds nothing further inside it.
            foreach (XmlNode childNode in node.ChildNodes)
            {
                WriteConfigXml(childNode);
            }
        }

        /// <summary>
        /// Only direct children of the root are checked, so a ServerAddress nested deeper still
        /// leads to a second one at root level; a null or empty address adds nothing.
        /// </summary>
        private void AddServerAddress(XmlDataDocument doc)
        {
            if (!string.IsNullOrEmpty(ServerAddress))
            {
                bool optionExists = false;

                if (doc.DocumentElement != null)
                {
                    foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                    {
                        if (node.Name.Equals("ServerAddress"))
                        {
                            optionExists = true;
                            break;
                        }
                    }


                    if (!optionExists)
                    {
                        XmlNode nodeServerAddress = doc.CreateElement("ServerAddress");
                        nodeServerAddress.InnerText = ServerAddress;

                        if (doc.DocumentElement != null)
                        {
                            doc.DocumentElement.AppendChild(nodeServerAddress);
                        }
                    }
                }
            }
        }
    }
}

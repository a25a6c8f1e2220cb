/*
 * Reads and writes two XML configuration files in the conf folder under the installation
 * directory. EntityManager is a settings object with built-in defaults, and a static
 * ConfigurationUtils instance loads and stores it at conf/core.conf.xml. EntMgr keeps the loaded
 * object in its Conf field and only reads or writes when that file already exists. MDSMgr reads
 * mds.conf.xml by walking the DOM recursively and copying matching element text into its fields
 * and its Zones list. To write, it reloads the existing file, overwrites the matching elements in
 * place, rebuilds the zone list from a template, adds or removes a top-level ServerAddress and
 * saves the file.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using SolneDor.Base;
using SolneDor.Base.Configuration;
using AdministrationTool.DataAccess;

namespace AdministrationTool.Configuration
{
    /// <summary>
    /// The entity manager configuration.
    /// </summary>
    public class EntityManager
    {
        #region Fields
        /// <summary>
        /// Set up once by the static constructor and shared by every instance. Load returns the
        /// object that this helper produces, so the static Conf field below keeps its
        /// default-constructed instance and is not updated by loading.
        /// </summary>
        private static ConfigurationUtils<EntityManager> Utils;
        /// <summary>
        /// static instance.
        /// </summary>
        public static EntityManager Conf;
        #endregion

        /// <summary>
        /// Runs before the first use of EntityManager, so the installation directory is resolved
        /// once and the file path stays fixed for the rest of the process.
        /// </summary>
        static EntityManager()
        {
            // A default-constructed instance holding the constructor's defaults. Nothing in the
            // shown code fills it from the file.
            Conf = new EntityManager();
            string installationDir = EnvironmentUtils.GetInstallationDirectory();
            Utils = new ConfigurationUtils<EntityManager>();
            Utils.ShortFormat = false;
            Utils.FileName = FileUtils.CombinePath(installationDir, "conf", "core.conf.xml");
        }

        /// <summary>
        /// The URL for the database connection.
        /// </summary>
        [XmlElement(ElementName = "url")]
        public string Url { get; set; }

        /// <summary>
        /// The name of the driver class of the SQL database.
        /// </summary>
        [XmlElement(ElementName = "driver")]
        public string Driver { get; set; }

        /// <summary>
        /// The database variant
        /// </summary>
        [XmlElement(ElementName = "variant")]
        public long? Variant { get; set; }

        /// <summary>
        /// The listening port for EntMgr.
        /// </summary>
        [XmlElement(ElementName = "serverport")]
        public int Serverport { get; set; }

        /// <summary>
        /// The number of worker threads to use.
        /// </summary>
        [XmlElement(ElementName = "multithreadlevel")]
        public int MultiThreadLevel { get; set; }

        /// <summary>
        /// The bind address for EntMgr.
        /// </summary>
        [XmlElement(ElementName = "serveraddress")]
        public string ServerAddress { get; set; }

        /// <summary>
        /// The coreservice host (MainCore).
        /// </summary>
        [XmlElement(ElementName = "coreservicehost")]
        public string CoreServiceHost { get; set; }

        /// <summary>
        /// The coreservice port.
        /// </summary>
        [XmlElement(ElementName = "coreserviceport")]
        public int? CoreServicePort { get; set; }

        /// <summary>
        /// Is there only one core
        /// </summary>
        [XmlElement(ElementName = "master")]
        public bool? Master { get; set; }

        /// <summary>
        /// The entity ID used for this entry
        /// </summary>
        [XmlElement(ElementName = "entityid")]
        public long? EntityID { get; set; }

        /// <summary>
        /// All extensions which should be loaded
        /// </summary>
        [XmlElement(ElementName = "extension")]
        public string CoreExtension { get; set; }


        /// <summary>
        /// Follows the XmlSerializer "Specified" pattern: when EntityID is null this returns false,
        /// and the entityid element is left out on serialization instead of being written empty. It
        /// has no setter, so it only reflects EntityID and cannot be set directly.
        /// </summary>
        [XmlIgnore]
        public bool EntityIDSpecified { get => EntityID.HasValue; }

        /// <summary>
        /// Master starts as true in the constructor, so a new instance reports it as specified
        /// until Master is set to null.
        /// </summary>
        [XmlIgnore]
        public bool MasterSpecified { get => Master.HasValue; }

        /// <summary>
        /// The coreserviceport element is omitted whenever CoreServicePort is null.
        /// </summary>
        [XmlIgnore]
        public bool CoreServicePortSpecified { get => CoreServicePort.HasValue; }

        /// <summary>
        /// The variant element is omitted whenever Variant is null.
        /// </summary>
        [XmlIgnore]
        public bool VariantSpecified { get => Variant.HasValue; }

        /// <summary>
        /// Creates a new <see cref="EntityManager"/>
        /// </summary>
        public EntityManager()
        {
            // Defaults
            Url = "jdbc:sapdb://localhost:7210/SeeTec?cache=all&cachesize=100";
            // EntityID, Variant, CoreServiceHost, CoreServicePort and CoreExtension get no
            // default, so the nullable ones start unspecified and are not written.
            Driver = "com.sap.dbtech.jdbc.DriverSapDB";
            Serverport = 60000;
            MultiThreadLevel = 4;
            ServerAddress = "";
            // Master is the only nullable setting given a value here, which makes it the only one
            // serialized by default.
            Master = true;
        }

        /// <summary>
        /// Loads the entity manager configuration from file.
        /// </summary>
        /// <returns>the entity manager config</returns>
        public static EntityManager Load()
        {
            // Returns whatever the shared helper yields. EntMgr.ReadEntMgrConfiguration treats a
            // null result as a failed read.
            return Utils.LoadFromFile();
        }

        /// <summary>
        /// Stores the entity manager configuration.
        /// </summary>
        /// <returns>true if store was successful; otherwise false.</returns>
        public bool Store()
        {
            // Writes this instance to the fixed core.conf.xml path and passes on the helper's
            // success flag.
            return Utils.StoreToFile(this);
        }
    }

    /// <summary>
    /// Wraps one EntityManager instance in Conf. Conf stays null until a read succeeds, and both
    /// write methods dereference it.
    /// </summary>
    public class EntMgr
    {
        private static ILogger Log = LoggerFactory.GetLogger(typeof(EntMgr));

        /// <summary>
        /// Used only for the existence check and the logged location. EntityManager's static helper
        /// builds its own copy of the same conf/core.conf.xml path for the actual load and store.
        /// </summary>
        private readonly string _installationDirectory;

        /// <summary>
        /// The entity manager information.
        /// </summary>
        public EntityManager Conf;

        public EntMgr()
        {
            _installationDirectory = EnvironmentUtils.GetInstallationDirectory();
        }

        /// <summary>
        /// Returns false without logging when the file is missing. Otherwise it returns the load
        /// result and logs the values only after a successful load.
        /// </summary>
        public bool ReadEntConfiguration()
        {
            bool isread = false;
            string coreConfPath = FileUtils.CombinePath(_installationDirectory, "conf", "core.conf.xml");
            // Conf stays null when the file is absent or can't be loaded, so callers must check the
            // return value before reading Conf.
            if (File.Exists(coreConfPath))
            {
                isread = ReadEntMgrConfiguration();
                if (!isread)
                {
                    return false;
                }
                Log.Info(nameof(ReadEntConfiguration), " EntMgr configuration was read with following parameter:");
                Log.Info(nameof(ReadEntConfiguration), " Location: " + coreConfPath);
                Log.Info(nameof(ReadEntConfiguration), " Serverport: " + Convert.ToString(Conf.Serverport));
                Log.Info(nameof(ReadEntConfiguration), " ServerAddress: " + Conf.ServerAddress);
                // Nullable ToString yields an empty string when the value is null, so an unset
                // Master or EntityID is logged as blank rather than throwing.
                Log.Info(nameof(ReadEntConfiguration), " Master: " + Conf.Master.ToString());
                Log.Info(nameof(ReadEntConfiguration), " EntityID: " + Conf.EntityID.ToString());
                // CoreExtension is logged only when it holds non-whitespace text.
                if (!string.IsNullOrWhiteSpace(Conf.CoreExtension))
                {
                    Log.Info(nameof(ReadEntConfiguration), " Core extensions: " + Conf.CoreExtension);
                }
            }
            return isread;
        }

        /// <summary>
        /// Skips the file-existence check, and it overwrites Conf even when Load returns null,
        /// replacing any earlier loaded configuration.
        /// </summary>
        public bool ReadEntMgrConfiguration()
        {
            var isread = false;
            Conf = EntityManager.Load();
            if(Conf != null)
            {
                isread = true;
            }
            return isread;
        }

        /// <summary>
        /// 
        ///  <returns>true if the configuration was successfully written; false otherwise</returns>
        /// </summary>
        public bool WriteEntMgrConfiguration()
        {
            // If Conf is null, the Store call throws, the exception is caught below, and the
            // method returns false.
            bool written;
            try
            {
                written = Conf.Store();

                // The parameter log is written whether Store returned true or false.
                Log.Info(nameof(WriteEntMgrConfiguration), " EntMgr configuration was written with following parameter:");
                Log.Info(nameof(WriteEntMgrConfiguration), " Location: " + FileUtils.CombinePath(_installationDirectory, "conf", "core.conf.xml"));
                Log.Info(nameof(WriteEntMgrConfiguration), " Serverport: " + Convert.ToString(Conf.Serverport));
                Log.Info(nameof(WriteEntMgrConfiguration), " ServerAddress: " + Conf.ServerAddress);
                Log.Info(nameof(WriteEntMgrConfiguration), " Master: " + Conf.Master.ToString());
                Log.Info(nameof(WriteEntMgrConfiguration), " EntityID: " + Conf.EntityID.ToString());
                // Core service details are logged only when the host is non-blank and the port has
                // a value.
                if (!string.IsNullOrWhiteSpace(Conf.CoreServiceHost))
                {
                    if(Conf.CoreServicePort.HasValue)
                    {
                        Log.Info(nameof(WriteEntMgrConfiguration), " CoreService MainCore: " + Conf.CoreServiceHost);
                        Log.Info(nameof(WriteEntMgrConfiguration), " CoreService port: " + Conf.CoreServicePort.ToString());
                    }
                }
                if (!string.IsNullOrWhiteSpace(Conf.CoreExtension))
                {
                    Log.Info(nameof(WriteEntMgrConfiguration), " Core extensions: " + Conf.CoreExtension);
                }
            }
            catch (Exception ex)
            {
                // Any exception, from storing or from logging, is logged and turned into a false
                // result.
                Log.Error(nameof(WriteEntMgrConfiguration), " Exception occured. " + ex.Message + " " + ex.StackTrace);
                written = false;
            }
            return written;
        }
        /// <summary>
        /// 
        ///  <returns>true if the configuration was successfully written; false otherwise</returns>
        /// </summary>
        public bool WriteEntConfiguration()
        {
            // Only updates an existing core.conf.xml and never creates it. A missing file returns
            // false with nothing logged.
            bool written = false;
            try
            {
                string coreConfPath = FileUtils.CombinePath(_installationDirectory, "conf", "core.conf.xml");
                if (File.Exists(coreConfPath))
                {
                    written = WriteEntMgrConfiguration();
                }
            }
            catch (Exception ex)
            {
                Log.Error(nameof(WriteEntConfiguration), " Exception occured. " + ex.Message + " " + ex.StackTrace);
                written = false;
            }
            return written;
        }
    }//end class EntMgr

    /// <summary>
    /// This class can act as well as the configuration handler for the
    /// the whole MDS configuration file, aswell as the zone definition class.
    /// </summary>
    public class MDSMgr
    {
        private static readonly ILogger Log = LoggerFactory.GetLogger(typeof(MDSMgr));

        /// <summary>
        /// Filled by ReadMdsConfiguration and written back by WriteMdsConfiguration. Until a read
        /// sets them, the fields hold their type defaults: null for strings and 0 for numbers.
        /// </summary>
        public string EntMgrHost;

        public int EntMgrPort;

        public int EntMgrSSLPort;

        /// <summary>
        /// the server address if it is set.
        /// </summary>
        public string ServerAddress;

        public long EntMgrID;

        /// <summary>
        /// Each read appends to this list and nothing here clears it, so reading twice on one
        /// instance duplicates the zones. On write, each entry becomes one Zone element.
        /// </summary>
        public readonly System.Collections.Generic.List<Zone> Zones = new System.Collections.Generic.List<Zone>();

        private readonly string _installationDirectory;

        public MDSMgr()
        {
            _installationDirectory = EnvironmentUtils.GetInstallationDirectory();
        }

        /// <summary>
        /// Returns false when mds.conf.xml is missing. Load sits outside any try block, so a
        /// malformed file throws to the caller.
        /// </summary>
        public bool ReadMdsConfiguration()
        {
            var isread = false;
            string mdsConfPath = FileUtils.CombinePath(_installationDirectory, "conf", "mds.conf.xml");
            if (File.Exists(mdsConfPath))
            {
                var doc = new System.Xml.XmlDataDocument();
                doc.Load(mdsConfPath);
                // The values are logged even when the walk reported a failure, so the log can show
                // values that were only partly read.
                isread = ReadConfigXml(doc.DocumentElement);
                Log.Info(nameof(ReadMdsConfiguration), " MDS configuration was read with following parameter:");
                Log.Info(nameof(ReadMdsConfiguration), " Location: " + mdsConfPath);
                Log.Info(nameof(ReadMdsConfiguration), " EntMgrHost: " + EntMgrHost);
                Log.Info(nameof(ReadMdsConfiguration), " EntMgrPort: " + Convert.ToString(EntMgrPort));
                foreach( var zone in Zones)
                {
                    Log.Info(nameof(ReadMdsConfiguration), " Zone: " + zone.Path + " Size: " + zone.MaxSize.ToString());
                }             
                Log.Info(nameof(ReadMdsConfiguration), " EntMgrSSLPort: " + Convert.ToString(EntMgrSSLPort));
                Log.Info(nameof(ReadMdsConfiguration), " ServerAddress: " + ServerAddress);
            }
            return isread;
        }

        /// <summary>
        /// Visits every node at any depth, so for example an EntMgrPort element nested anywhere in
        /// the document sets EntMgrPort. The last match in document order wins. Text nodes are
        /// named "#text" and match nothing.
        /// </summary>
        private bool ReadConfigXml(System.Xml.XmlNode node)
        {
            bool result;
            try
            {
                if (node.Name.Equals("EntMgrHost", StringComparison.OrdinalIgnoreCase))
                {
                    EntMgrHost = node.InnerText;
                }
                if (node.Name.Equals("EntMgrPort", StringComparison.OrdinalIgnoreCase))
                {
                    // Non-numeric or empty text throws a FormatException, which is caught below.
                    // The walk of that node's children is skipped, and any fields set earlier keep
                    // their values.
                    EntMgrPort = Convert.ToInt32(node.InnerText);
                }
                // Each child of Zones is handed to ParseSingleZone. The recursive walk below then
                // also visits those children, but their names match none of the fields.
                if (node.Name.Equals("Zones", StringComparison.OrdinalIgnoreCase) && node.HasChildNodes)
                {
                    foreach (System.Xml.XmlNode zoneNode in node.ChildNodes)
                    {
                        ParseSingleZone(zoneNode);
                    }
                }
                if (node.Name.Equals("EntMgrSSLPort", StringComparison.OrdinalIgnoreCase))
                {
                    EntMgrSSLPort = Convert.ToInt32(node.InnerText);
                }
                // Unlike the other names, ServerAddress is compared case-sensitively, so for
                // example serveraddress is ignored.
                if (node.Name.Equals("ServerAddress"))
                {
                    ServerAddress = node.InnerText;
                }

                // A node's own fields succeeded. Its result becomes false if any descendant fails.
                result = true;
                foreach (System.Xml.XmlNode childNode in node.ChildNodes)
                {
                    // An exception in a child is logged there; the walk goes on, but the read then
                    // reports false.
                    result &= ReadConfigXml(childNode);
                }
            }
            catch (Exception ex)
            {
                Log.Error(nameof(ReadConfigXml), " Exception occured. " + ex.Message + " " + ex.StackTrace);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Any child of Zones that has children becomes a zone, whatever its element name. Path,
        /// MaxSize and Type are matched by exact case, and a missing MaxSize leaves 0.
        /// </summary>
        private void ParseSingleZone(System.Xml.XmlNode node)
        {
            if (node.HasChildNodes)
            {
                var newZone = new Zone();
                foreach (System.Xml.XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Name.Equals("Path"))
                    {
                        newZone.Path = childNode.InnerText;
                    }
                    if (childNode.Name.Equals("MaxSize"))
                    {
                        newZone.MaxSize = Convert.ToInt64(childNode.InnerText);
                    }
                    if (childNode.Name.Equals("Type"))
                    {
                        newZone.Type = childNode.InnerText;
                    }
                }
                Zones.Add(newZone);
            }
        }


        /// <summary>
        /// Only overwrites elements that already exist in the loaded document and creates none,
        /// apart from the Zone template below. The recursion uses the same case rules as
        /// ReadConfigXml.
        /// </summary>
        private void WriteConfigXml(System.Xml.XmlNode node)
        {
            if (node.Name.Equals("EntMgrHost", StringComparison.OrdinalIgnoreCase))
            {
                node.InnerText = EntMgrHost;
            }
            if (node.Name.Equals("EntMgrPort", StringComparison.OrdinalIgnoreCase))
            {
                node.InnerText = Convert.ToString(EntMgrPort);
            }
            if (node.Name.Equals("Zones", StringComparison.OrdinalIgnoreCase))
            {
                // Only the first child of Zones is cloned as a template, so every written zone
                // takes that child's name, attributes and any sub-elements other than Path,
                // MaxSize and Type; zones that differed in those parts collapse to the first one's
                // shape. An empty Zones element first gets a plain Zone with these three.
                if (!node.HasChildNodes)
                {
                    node.InnerXml = "<Zone><Path /><MaxSize /><Type /></Zone>";
                }
                // The template is cloned before RemoveAll, which on an element clears both its
                // children and its attributes, so any attributes on the Zones element are dropped
                // too.
                System.Xml.XmlNode zoneTemplate = node.FirstChild.Clone();
                node.RemoveAll();
                foreach (var zone in Zones)
                {
                    // The same template is changed for each zone and a fresh clone is appended, so
                    // every appended node is a separate copy of that zone's values. An empty Zones
                    // list leaves the element with no children.
                    SetSingleZone(zone, zoneTemplate);
                    node.AppendChild(zoneTemplate.Clone());
                }
            }
            if (node.Name.Equals("EntMgrSSLPort", StringComparison.OrdinalIgnoreCase))
            {
                node.InnerText = Convert.ToString(EntMgrSSLPort);
            }
            if (node.Name.Equals("ServerAddress"))
            {
                node.InnerText = Convert.ToString(ServerAddress);
            }
            foreach (System.Xml.XmlNode childNode in node.ChildNodes)
            {
                WriteConfigXml(childNode);
            }
        }
        /// <summary>
        /// Sets only direct children named exactly Path, MaxSize or Type. A template without one of
        /// them silently leaves that value out.
        /// </summary>
        private void SetSingleZone(Zone zone, System.Xml.XmlNode node)
        {
            foreach (System.Xml.XmlNode childNode in node.ChildNodes)
            {
                if (childNode.Name.Equals("Path"))
                {
                    childNode.InnerText = zone.Path;
                }
                if (childNode.Name.Equals("MaxSize"))
                {
                    childNode.InnerText = Convert.ToString(zone.MaxSize);
                }
                if (childNode.Name.Equals("Type"))
                {
                    childNode.InnerText = zone.Type;
                }
            }
        }

        /// <summary>
        /// 
        ///  <returns>true if the configuration was successfully written; false otherwise</returns>
        /// </summary>
        public bool WriteMdsConfiguration()
        {
            // Only patches an existing mds.conf.xml, and it returns false when the file is
            // missing.
            bool written = false;
            try
            {
                string mdsConfPath = FileUtils.CombinePath(_installationDirectory, "conf", "mds.conf.xml");
                if (File.Exists(mdsConfPath))
                {
                    var doc = new System.Xml.XmlDataDocument();
                    doc.Load(mdsConfPath);
                    WriteConfigXml(doc.DocumentElement);
                    // A non-empty address needs a ServerAddress element. This search looks only at
                    // the root's direct children, while WriteConfigXml had already updated such an
                    // element at any depth. When no direct child exists, a new element is appended
                    // at the end of the root.
                    if (!string.IsNullOrEmpty(ServerAddress))
                    {
                        bool serverAddressFound = false;
                        if (doc.DocumentElement != null)
                            foreach (System.Xml.XmlNode childNode in doc.DocumentElement.ChildNodes)
                            {
                                if (childNode.Name.Equals("ServerAddress"))
                                {
                                    serverAddressFound = true;
                                    break;
                                }
                            }

                        if (!serverAddressFound)
                        {
                            System.Xml.XmlNode serverAddressNode = doc.CreateElement("ServerAddress");
                            serverAddressNode.InnerText = ServerAddress;
                            if (doc.DocumentElement != null)
                            {
                                doc.DocumentElement.AppendChild(serverAddressNode);
                            }
                        }
                    }
                    else
                    {
                        // Remove ServerAddress line from MDS config
                        System.Xml.XmlNode serverAddressNode = null;
                        // An empty or null address removes only the first top-level ServerAddress
                        // element.
                        if (doc.DocumentElement != null)
                        {
                            foreach (System.Xml.XmlNode childNode in doc.DocumentElement.ChildNodes)
                            {
                                if (childNode.Name.Equals("ServerAddress"))
                                {
                                    serverAddressNode = childNode;
                                    break;
                                }
                            }
                            if (serverAddressNode != null)
                            {
                                doc.DocumentElement.RemoveChild(serverAddressNode);
                            }
                        }
                    }
                    Log.Info(nameof(WriteMdsConfiguration), " MDS configuration was written with following parameter:");
                    Log.Info(nameof(WriteMdsConfiguration), " Location: " + mdsConfPath);
                    Log.Info(nameof(WriteMdsConfiguration), " EntMgrHost: " + EntMgrHost);
                    Log.Info(nameof(WriteMdsConfiguration), " EntMgrPort: " + Convert.ToString(EntMgrPort));
                    foreach (var zone in Zones)
                    {
                        Log.Info(nameof(WriteMdsConfiguration), " Zone: " + zone.Path + " Size: " + zone.MaxSize.ToString());
                    }
                    Log.Info(nameof(WriteMdsConfiguration), " EntMgrSSLPort: " + Convert.ToString(EntMgrSSLPort));                    
                    Log.Info(nameof(WriteMdsConfiguration), " ServerAddress: " + ServerAddress);
                    // The file is saved only after patching and logging. A failure while saving is
                    // caught below and reported as false.
                    doc.Save(mdsConfPath);
                    written = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(nameof(WriteMdsConfiguration), " Exception occured. " + ex.Message + " " + ex.StackTrace);
                written = false;
            }
            return written;
        }

    }//end class MDSMgr

    /// <summary>
    /// Holds one zone entry as read from or written to mds.conf.xml. MaxSize is parsed with
    /// Convert.ToInt64 and written back with Convert.ToString.
    /// </summary>
    public class Zone
    {
        public string Path;

        public long MaxSize;

        public string Type;
    }
}//end namespace

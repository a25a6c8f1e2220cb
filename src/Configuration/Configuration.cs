/*
 * Detects which server components are installed on this machine and loads each one's settings into
 * a manager object. Init first collects the local address choices into IpAddresses, and runs the
 * component checks only if the DNS lookup there succeeds. The checks run in a fixed order: core
 * services, database, camera management, multimedia database, OPC, then stored credentials. Each
 * check tests for a folder, file or environment variable, sets an availability flag, creates and
 * reads the matching manager when present, and appends a name to FoundServices, so that list
 * follows the check order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using SolneDor.Base;
using SolneDor.Base.Configuration;
using SolneDor.TextResources;

namespace AdministrationTool.Configuration
{
    public class Configuration
    {
        private static readonly ILogger Log = LoggerFactory.GetLogger(typeof (Configuration));

        /// <summary>
        /// Queries the installed services on every access; the service name must match exactly,
        /// including case.
        /// </summary>
        public static Boolean IsCoreInstalled => ServiceController.GetServices().Any(s => s.ServiceName.Equals("VMS_CORE"));

        /// <summary>
        /// Each of these stays null when its component is not found, so check the matching
        /// availability flag before using it.
        /// </summary>
        public EntMgr EntManager;
        public CMMgr CmManager;
        public MDSMgr MdsManager;
        public OPCMgr OpcManager;
        public UserCredentials Credentials;

        public readonly String InstallationDirectory;
        public Boolean IsCss;
        public Boolean DmMgrAvailable;
        public Boolean MdsMgrAvailable;
        public Boolean OpcMgrAvailable;
        public Boolean DbAvailable;
        public Boolean CredentialsChecked;
        /// <summary>
        /// Holds the Automatic entry first, then the host name, then addresses. It is only ever
        /// appended to, so calling Init a second time repeats every entry.
        /// </summary>
        public readonly List<String> IpAddresses = new List<String>();
        public List<String> FoundServices = new List<String>();
        public readonly NetworkPasswordProvider NetworkPasswordProvider = new NetworkPasswordProvider();
        /// <summary>
        /// Stays true until CheckIfCoreServiceExistsAndReadConfig finds the core folder.
        /// </summary>
        public Boolean EntMgrNotAvailable = true;
        public Boolean EntMgrRunning = true;
        public Boolean UserCredentialNotAvailable = true;

        public Configuration()
        {
            InstallationDirectory = EnvironmentUtils.GetInstallationDirectory();
        }

        public Boolean Init()
        {
            // The result reflects only the DNS host lookup. If that lookup fails, no component is
            // checked and all flags keep their initial values.
            Boolean result = FoundAllIPAddresses();
            if (result)
            {
                CheckIfCoreServiceExistsAndReadConfig();
                CheckIfDatabaseExistsAndReadConfig();
                CheckIfCmExistsAndReadConfig();
                CheckIfMdsExistsAndReadConfig();
                CheckIfOPCExistsAndReadConfig();
                CheckIfUserCredentialExistsAndReadConfig();
            }

            return result;
        }

        private Boolean FoundAllIPAddresses()
        {
            Boolean result = false;

            // add automatic Ip on first place
            IpAddresses.Add(Resource1.Automatic);

            // add default host name
            IpAddresses.Add(Dns.GetHostName());

            try
            {
                // Addresses from this lookup are added without a duplicate check. The interface
                // scan below skips any string already present and any loopback address, so an
                // address reported by both sources appears once.
                IPHostEntry ipEntry = Dns.GetHostEntry(Dns.GetHostName());
                foreach (IPAddress ip in ipEntry.AddressList)
                {
                    if (!IPAddress.IsLoopback(ip))
                    {
                        IpAddresses.Add(ip.ToString());
                    }
                }

                result = true;
            }
            catch (Exception ex)
            {
                Log.Error("FoundAllIPAddresses", " Exception occured. " + ex.Message + " " + ex.StackTrace);
            }

            // Failures here are logged but do not change the result, which the DNS lookup has
            // already decided.
            try
            {
                foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    foreach (UnicastIPAddressInformation unicastAddress in networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (!IpAddresses.Contains(unicastAddress.Address.ToString()) && !IPAddress.IsLoopback(unicastAddress.Address))
                        {
                            IpAddresses.Add(unicastAddress.Address.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("FoundAllIPAddresses", " Exception occured. " + ex.Message + " " + ex.StackTrace);
            }

            return result;
        }

        private void CheckIfUserCredentialExistsAndReadConfig()
        {
            // Uses the same file that UserCredentials.Load reads, so this existence check decides
            // whether Load runs at all. CredentialsChecked is always set to the opposite of
            // UserCredentialNotAvailable.
            if (File.Exists(Path.Combine(InstallationDirectory, @"conf\NASUserCredentials.xml")))
            {
                Credentials = UserCredentials.Load();
                UserCredentialNotAvailable = false;
                CredentialsChecked = true;
            }
            else
            {
                UserCredentialNotAvailable = true;
                CredentialsChecked = false;
            }
        }

        private void CheckIfCoreServiceExistsAndReadConfig()
        {
            if (Directory.Exists(FileUtils.CombinePath(InstallationDirectory, @"core")))
            {
                Log.Info("CheckIfCoreServiceExistsAndReadConfig", " CoreServices are available.");
                EntManager = new EntMgr();
                // IsCss becomes true only when ReadEntConfiguration succeeds and names both a
                // non-blank core service host and a port. A failed read still counts the core
                // services as found.
                if (EntManager.ReadEntConfiguration())
                {
                    // test if this is a Standalone Server Installation
                    if (!String.IsNullOrWhiteSpace(EntManager.Conf.CoreServiceHost) && EntManager.Conf.CoreServicePort.HasValue)
                    {
                        IsCss = true;
                    }
                }
                FoundServices.Add("CoreService");
                EntMgrNotAvailable = false;
                // When set, CSS is listed right after CoreService, so FoundServices then holds
                // both names.
                if (IsCss)
                    FoundServices.Add("CSS");
            }
            else
            {
                Log.Info("CheckIfCoreServiceExistsAndReadConfig", " CoreServices aren't available.");
                EntMgrNotAvailable = true;
            }
        }

        private void CheckIfCmExistsAndReadConfig()
        {
            if (Directory.Exists(FileUtils.CombinePath(InstallationDirectory, "re", "dm")))
            {
                CmManager = new CMMgr();
                // Its boolean result is not consulted: availability depends only on the re\dm
                // folder, even if dm.conf.xml is missing or unreadable.
                CmManager.ReadCmConfiguration();
                Log.Info("CheckIfCmExistsAndReadConfig", " DM is available.");
                FoundServices.Add("CameraManagement");
                DmMgrAvailable = true;
            }
            else
            {
                Log.Info("CheckIfCmExistsAndReadConfig", " DM isn't available.");
                DmMgrAvailable = false;
            }
        }

        private void CheckIfMdsExistsAndReadConfig()
        {
            if (Directory.Exists(FileUtils.CombinePath(InstallationDirectory, "re", "md")))
            {
                MdsManager = new MDSMgr();
                MdsManager.ReadMdsConfiguration();
                Log.Info("CheckIfMdsExistsAndReadConfig", " MDS is available.");
                FoundServices.Add("MultimediaDatabase");
                MdsMgrAvailable = true;
            }
            else
            {
                Log.Info("CheckIfMdsExistsAndReadConfig", " MDS isn't available.");
                MdsMgrAvailable = false;
            }
        }

        private void CheckIfOPCExistsAndReadConfig()
        {
            if (Directory.Exists(FileUtils.CombinePath(InstallationDirectory, "re", "opc")))
            {
                // Builds the read chain for OPCMgr: the file handler returns the raw text of
                // opc.conf.xml from the installation's conf folder, and the XML handler parses it.
                DataAccess.IXmlConfigurationHandler xmlHandler = new DataAccess.XmlConfigurationHandler(new DataAccess.FileConfigurationHandler("opc.conf.xml"));
                OpcManager = new OPCMgr(xmlHandler);
                OpcManager.ReadOPCConfiguration();
                Log.Info("CheckIfOPCExistsAndReadConfig", " OPC is available.");
                FoundServices.Add("OPC");
                OpcMgrAvailable = true;
            }
            else
            {
                Log.Info("CheckIfOPCExistsAndReadConfig", " OPC isn't available.");
                OpcMgrAvailable = false;
            }
        }

        private void CheckIfDatabaseExistsAndReadConfig()
        {
            // The database is located through this environment variable rather than through the
            // installation directory; an unset or empty variable ends the check.
            String maxDbInstallDir = Environment.GetEnvironmentVariable("SolneDorDB");
            if (String.IsNullOrEmpty(maxDbInstallDir))
            {
                Log.Info("CheckIfDatabaseExistsAndReadConfig", " Can't find environment variable of MaxDB, assume that it isn't installed.");
                DbAvailable = false;
                return;
            }

            // Either subfolder is enough to count the database as installed.
            if (Directory.Exists(FileUtils.CombinePath(maxDbInstallDir, @"programs")) || Directory.Exists(FileUtils.CombinePath(maxDbInstallDir, @"indep_prog")))
            {
                Log.Info("CheckIfDatabaseExistsAndReadConfig", " MaxDB is available.");
                FoundServices.Add("Database");
                DbAvailable = true;
            }
            else
            {
                Log.Info("CheckIfDatabaseExistsAndReadConfig", " MaxDB isn't available.");
                DbAvailable = false;
            }
        }
    }
}

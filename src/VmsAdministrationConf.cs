/*
 * Stores the tool's own settings, the chosen culture as an LCID, in VMS_Administration.xml next to
 * the executing assembly. Conf hands out a shared instance, created with defaults on first access.
 * Load reads the file but does not replace Conf, so the caller assigns the loaded object to Conf.
 */
using System.Globalization;
using System.IO;
using System.Reflection;
using SolneDor.Base;
using SolneDor.Base.Configuration;

namespace AdministrationTool
{
    public class VmsAdministrationConf
    {
        private static readonly ConfigurationUtils<VmsAdministrationConf> Utils = new ConfigurationUtils<VmsAdministrationConf>
        {
            ShortFormat = false,
            FileName = FileUtils.CombinePath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase.Substring(8)), "VMS_Administration.xml"),
        };

        [field: System.Xml.Serialization.XmlIgnore]
        private static VmsAdministrationConf Instance { get; set; }

        public static VmsAdministrationConf Conf
        {
            get
            {
                // Lazy default: a fresh instance has LCID 0, so Culture stays null until one is
                // chosen.
                VmsAdministrationConf conf = Instance;
                if (conf == null)
                {
                    conf = CreateDefault();
                    Instance = conf;
                }
                return conf;
            }
            set { Instance = value; }
        }

        private static VmsAdministrationConf CreateDefault()
        {
            return new VmsAdministrationConf();
        }

        public static VmsAdministrationConf Load()
        {
            // Rebuilt from the assembly location on each load and store, the same way as in the
            // initializer.
            Utils.FileName = FileUtils.CombinePath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase.Substring(8)), "VMS_Administration.xml");
            return Utils.LoadFromFile();
        }

        [System.Xml.Serialization.XmlIgnore]
        public CultureInfo Culture
        {
            // An LCID of zero (never set) or below means no culture is chosen. Assigning null
            // stores -1, so the getter then returns null.
            get { return LCID <= 0 ? null : new CultureInfo(LCID, false); }
            set { LCID = value != null ? value.LCID : -1; }
        }

        [System.Xml.Serialization.XmlElement]
        public int LCID { get; set; }

        public bool Store()
        {
            Utils.FileName = FileUtils.CombinePath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase.Substring(8)), "VMS_Administration.xml");
            return Utils.StoreToFile(this);
        }
    }
}

using System.Xml;

namespace AdministrationTool.DataAccess
{
    /// <summary>
    /// This interface defines the methods of the xml access classes.
    /// </summary>
    public interface IXmlConfigurationHandler
    {
        /// <summary>
        /// This function gets all settings from a XML format configuration file.
        /// </summary>
        /// <param name="configuration">gets this config file as text</param>
        /// <returns>true on sucess, false on failure</returns>
        bool ReadConfig(out XmlDataDocument configuration);
        /// <summary>
        /// Remembers the given configution text in the singleton instance
        /// and writes it into the configuration file
        /// </summary>
        /// <param name="configuration">The new configuration.</param>
        /// <returns>true, if everything is fine.</returns>
        bool WriteConfig(XmlDataDocument configuration);
    }
}

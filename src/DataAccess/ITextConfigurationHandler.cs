namespace AdministrationTool.DataAccess
{
    /// <summary>
    /// Read returns the whole file as one string, and write replaces the file with the given text
    /// rather than merging individual settings into it.
    /// </summary>
    public interface ITextConfigurationHandler
    {
        /// <summary>
        /// This function gets all settings from a text format configuration file.
        /// </summary>
        /// <param name="configuration">gets this config file as text</param>
        /// <returns>true on sucess, false on failure</returns>
        bool ReadConfig(out string configuration);

        /// <summary>
        /// Remembers the given configution text in the singleton instance
        /// and writes it into the configuration file
        /// </summary>
        /// <param name="configuration">The new configuration.</param>
        /// <returns>true, if everything is fine.</returns>
        bool WriteConfig(string configuration);
    }
}

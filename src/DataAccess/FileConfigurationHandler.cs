/*
 * Reads and writes one configuration file as plain text in the installation's conf folder,
 * reporting success as a boolean instead of throwing. XmlConfigurationHandler wraps it to add XML
 * parsing.
 */
using System;
using System.IO;
using SolneDor.Base;

namespace AdministrationTool.DataAccess
{
    public class FileConfigurationHandler : ITextConfigurationHandler
    {
        private static readonly ILogger Log = LoggerFactory.GetLogger(typeof(FileConfigurationHandler));

        private readonly String _fileName;

        public FileConfigurationHandler(String fileName)
        {
            // The full path is fixed at construction, so later changes to the installation
            // directory are not seen.
            _fileName = FileUtils.CombinePath(EnvironmentUtils.GetInstallationDirectory(), "conf", fileName);
        }

        public Boolean ReadConfig(out String configuration)
        {
            Boolean result = false;
            configuration = String.Empty;
            try
            {
                // A missing file returns false with an empty string and logs nothing; only
                // exceptions are logged, as warnings.
                if (File.Exists(_fileName))
                {
                    configuration = File.ReadAllText(_fileName);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Log.Warn("ReadConfig", ex.GetType().Name + " reading configuration from " + _fileName + ": " + ex.Message);
            }

            return result;
        }

        public Boolean WriteConfig(String configuration)
        {
            Boolean result = false;
            try
            {
                // Creates the file or overwrites it completely. A missing conf folder makes
                // WriteAllText throw, which is logged here and returns false.
                File.WriteAllText(_fileName, configuration);
                result = true;
            }
            catch (Exception ex)
            {
                Log.Warn("WriteConfig", ex.GetType().Name + " writing configuration to " + _fileName + ": " + ex.Message);
            }

            return result;
        }
    }
}

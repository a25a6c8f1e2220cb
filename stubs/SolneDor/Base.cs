// Stand-in for the maker's base library (SolneDor.Base): logging, environment and small helpers.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolneDor.TextResources;

namespace SolneDor.Base
{
    public interface ILogger
    {
        void Info(string method, string text);

        void Warn(string method, string text);

        void Error(string method, string text);
    }

    /// <summary>
    /// Loggers drop their lines until InitFromFileOrDefault names the log file; from then on every
    /// logger appends "time LEVEL Type.method text" lines to it.
    /// </summary>
    public static class LoggerFactory
    {
        private static readonly object Sync = new object();
        private static string _logFile;

        public static ILogger GetLogger(Type type)
        {
            return new Logger(type.Name);
        }

        public static void InitFromFileOrDefault(string configFile, string logFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(logFile)));
            _logFile = logFile;
        }

        private static void Write(string level, string source, string method, string text)
        {
            lock (Sync)
            {
                if (_logFile != null)
                {
                    File.AppendAllText(_logFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {source}.{method} {text}{Environment.NewLine}");
                }
            }
        }

        private class Logger : ILogger
        {
            private readonly string _source;

            public Logger(string source)
            {
                this._source = source;
            }

            public void Info(string method, string text) => Write("INFO", this._source, method, text);

            public void Warn(string method, string text) => Write("WARN", this._source, method, text);

            public void Error(string method, string text) => Write("ERROR", this._source, method, text);
        }
    }

    public static class EnvironmentUtils
    {
        public static string GetInstallationDirectory()
        {
            return Environment.GetEnvironmentVariable("SolneDorINSTALL");
        }

        public static string GetConfigurationDirectory()
        {
            return FileUtils.CombinePath(GetInstallationDirectory(), "conf");
        }
    }

    public static class FileUtils
    {
        /// <summary>
        /// Path.Combine over all parts, a null part counting as empty.
        /// </summary>
        public static string CombinePath(params string[] parts)
        {
            return parts.Aggregate(string.Empty, (path, part) => Path.Combine(path, part ?? string.Empty));
        }
    }

    public static class StringUtils
    {
        public static string ByteArrayToStringHex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", string.Empty);
        }

        public static byte[] StringToByteArrayHex(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }
    }

    public static class DelegateUtils
    {
        /// <summary>
        /// The stand-in calls every delegate on the caller's thread, so there is nothing to remember.
        /// </summary>
        public static void SetDispatcherThread()
        {
        }

        public static bool WaitCursor
        {
            get { return Application.UseWaitCursor; }
            set { Application.UseWaitCursor = value; }
        }
    }

    public static class LocalizationHelper
    {
        /// <summary>
        /// True when the texts exist in the UI culture's language: English is the neutral language,
        /// any other needs a satellite assembly for its two-letter language.
        /// </summary>
        public static bool IsValidCulture()
        {
            string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            if (language == "en")
            {
                return true;
            }

            try
            {
                typeof(Resource1).Assembly.GetSatelliteAssembly(new CultureInfo(language));
                return true;
            }
            catch (Exception e) when (e is IOException || e is CultureNotFoundException)
            {
                return false;
            }
        }

        public static bool CulturesEqual(CultureInfo a, CultureInfo b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }

            return a.LCID == b.LCID;
        }
    }
}

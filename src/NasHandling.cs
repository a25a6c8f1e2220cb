namespace AdministrationTool
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using SolneDor.Base;

    /// <summary>
    /// Checks a Windows account and sets the account the recording service VMS_MDS runs under.
    /// </summary>
    public class NasHandling
    {
        #region Fields

        private const int LOGON32_LOGON_NETWORK = 3;
        private const int LOGON32_PROVIDER_DEFAULT = 0;
        private static readonly ILogger Log = LoggerFactory.GetLogger(typeof(NasHandling));
        private readonly Configuration.Configuration _conf;

        #endregion

        #region Constructor

        public NasHandling(Configuration.Configuration conf)
        {
            this._conf = conf;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A "DOMAIN\user" is split; a plain user name is looked up on this machine ("."). False
        /// when the account is refused or LogonUser can't be called.
        /// </summary>
        public static bool ValidateUsernameAndPassword(string user, string password)
        {
            try
            {
                string[] parts = user.Split(new[] { '\\' }, 2);
                IntPtr token;
                if (!LogonUser(parts[parts.Length - 1], parts.Length == 2 ? parts[0] : ".", password, LOGON32_LOGON_NETWORK, LOGON32_PROVIDER_DEFAULT, out token))
                {
                    return false;
                }

                CloseHandle(token);
                return true;
            }
            catch (Exception ex)
            {
                Log.Error("ValidateUsernameAndPassword", "LogonUser can't be called: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Runs VMS_MDS under the stored NAS user when the credentials are checked, else under
        /// LocalSystem. Failures are only logged.
        /// </summary>
        public void ReConfigureService()
        {
            string account = this._conf.CredentialsChecked
                ? "obj= " + SecurityPage.QuoteArgument(this._conf.Credentials.User) + " password= " + SecurityPage.QuoteArgument(this._conf.Credentials.NASPassPlain)
                : "obj= LocalSystem";
            try
            {
                using (Process process = Process.Start(new ProcessStartInfo("sc.exe", "config VMS_MDS " + account) { UseShellExecute = false, CreateNoWindow = true }))
                {
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        Log.Error("ReConfigureService", "sc.exe config VMS_MDS returned with exitCode=" + process.ExitCode);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("ReConfigureService", "sc.exe config VMS_MDS failed: " + ex.Message);
            }
        }

        #endregion

        #region Private Methods

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string user, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        #endregion
    }
}

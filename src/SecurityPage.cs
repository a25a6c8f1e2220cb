/*
 * Security settings page with two jobs: it flags an empty network password in red and otherwise
 * raises SecurityPageChangedHandler, and it installs a customer PKCS#12 certificate. The install
 * path runs in order: Browse fills the path box, and Install is enabled only while both path and
 * export password are non-empty. The file is then test-loaded, and the current certificate.cer in
 * the configuration directory is moved to a backup. Next, keytool converts the PKCS#12 file into
 * certificate.cer, and the backup is deleted on success or moved back on failure.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using SolneDor.Base;
using SolneDor.TextResources;

namespace AdministrationTool
{
    public partial class SecurityPage : UserControl
    {
        /// <summary>
        /// Passed to keytool as both -deststorepass and -destkeypass, so the written keystore and
        /// its key share this one value.
        /// </summary>
        private const string KEYSTORE_SECRET = "123456";
        private static readonly ILogger Log = LoggerFactory.GetLogger(typeof(SecurityPage));

        /// <summary>
        /// Used only for reading the file in LoadCertificate; the backup, move and delete steps
        /// call System.IO.File directly.
        /// </summary>
        private readonly IFileSystem _filesystem;
        private readonly string _certificateFile;
        /// <summary>
        /// Holds the previous certificate.cer while an install runs, so it can be moved back if the
        /// import fails.
        /// </summary>
        private readonly string _certificateBackupFile;

        public delegate void SecurityPageChanged();

        /// <summary>
        /// Raised on each text change that leaves the network password non-empty; it is never
        /// raised when the box is cleared.
        /// </summary>
        public event SecurityPageChanged SecurityPageChangedHandler;

        public SecurityPage(IFileSystem fileSystem)
        {
            // Must run first, because the controls captioned below are created inside
            // InitializeComponent.
            InitializeComponent();
            NetworkPasswordLabel.Text = Resource1.PasswordWithColon;
            NetworkPasswordGroupBox.Text = Resource1.AdminTool_NetworkPasswordGroupBox;
            NetworkPasswordTextBox.UseSystemPasswordChar = true;
            BrowseButton.Text = Resource1.AdminTool_Browse;
            InstallCertificateButton.Text = Resource1.AdminTool_InstallCertificate;
            CertificateLabel.Text = Resource1.AdminTool_Certificate_Path_Label;
            CustomerSpecificCertificateGroupBox.Text = Resource1.AdminTool_Customer_Sepecific_Certificate;
            ExportPasswordLabel.Text = Resource1.AdminTool_Export_Password_Label;
            ExportPasswordTextBox.UseSystemPasswordChar = true;

            _filesystem = fileSystem;
            // Both paths are fixed at construction, so a later change of configuration directory
            // is not seen by this instance.
            _certificateFile = FileUtils.CombinePath(EnvironmentUtils.GetConfigurationDirectory(), "certificate.cer");
            _certificateBackupFile = FileUtils.CombinePath(EnvironmentUtils.GetConfigurationDirectory(), "certificate.cer.backup");
        }

        private void NetworkPasswordTextBox_TextChanged(object sender, EventArgs e)
        {
            // Typing "a" and then deleting it raises the event once for "a", then turns the box
            // red without notifying listeners.
            if (string.IsNullOrEmpty(NetworkPasswordTextBox.Text))
            {
                NetworkPasswordTextBox.BackColor = System.Drawing.Color.Red;
            }
            else
            {
                // Color.Empty drops the red override, so the box falls back to its normal color.
                NetworkPasswordTextBox.BackColor = System.Drawing.Color.Empty;
                SecurityPageChangedHandler?.Invoke();
            }
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileOpenDialog = new OpenFileDialog
            {
                Filter = "PKCS#12 Files (*.p12;*.pfx)|*.p12;*.pfx",
                CheckPathExists = true,
                CheckFileExists = true,
                ValidateNames = true,
                InitialDirectory = EnvironmentUtils.GetInstallationDirectory()

            };
            DialogResult fileOpenResult = fileOpenDialog.ShowDialog();
            // The path box changes only when the dialog returns OK with a non-empty file name;
            // cancelling leaves the previous path in place.
            if (!string.IsNullOrEmpty(fileOpenDialog.FileName))
            {
                // FileInfo turns the chosen name into an absolute path for the text box.
                FileInfo fileInfo = new FileInfo(fileOpenDialog.FileName);
                if (fileOpenResult == DialogResult.OK)
                {
                    CertificatePathTextBox.Text = fileInfo.FullName;
                }
            }

            fileOpenDialog.Dispose();
        }

        protected X509Certificate2 LoadCertificate(string certificateFilePath)
        {
            // Decrypts the PKCS#12 bytes with the export password currently typed, so a wrong
            // password or a non-PKCS#12 file throws here.
            return new X509Certificate2(_filesystem.File.ReadAllBytes(certificateFilePath), ExportPasswordTextBox.Text);
        }

        private void InstallCertificateButton_Click(object sender, EventArgs e)
        {
            string inputCertificateFilePath = CertificatePathTextBox.Text;

            // The test load runs before anything on disk is touched, so a bad file or password
            // fails without moving the existing certificate. The outer catch handles exceptions
            // from this load and from the first move, and reports both with the can't-be-loaded
            // message.
            try
            {
                // test if certificate file can be loaded
                LoadCertificate(inputCertificateFilePath);

                // backup old certificate
                MoveCertificateFile(_certificateFile, _certificateBackupFile);

                // Any failure inside this block, including a failed delete of the backup after a
                // successful import, moves the backup back over certificate.cer. If no previous
                // certificate existed, no backup exists, and whatever keytool left in
                // certificate.cer stays.
                try
                {
                    // 1) convert the .p12 file to a keystore file (JAVA) and 
                    // 2) empty the _certificateBackupFile if no error occurred
                    ImportCertificateKeyStore(inputCertificateFilePath, ExportPasswordTextBox.Text);

                    RemoveCertificateFileIfExists(_certificateBackupFile);

                    Log.Info("InstallCertificateButton_Click", $"Import certificate keystore of {inputCertificateFilePath} keystore done.");
                }
                catch (Exception ex)
                {
                    Log.Error("InstallCertificateButton_Click", $"Import certificate keystore failed: {ex.Message}");

                    // restore previous certificate keystore
                    MoveCertificateFile(_certificateBackupFile, _certificateFile);

                    MessageBox.Show(Resource1.AdminTool_InstallCertificate_Failed,
                        Resource1.Common_Caption_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // Returning here keeps the instruction dialog from showing after a failed
                    // import.
                    return;
                }

                // Reached only after keytool succeeded and the backup was removed.
                CertificateInstructionDialog instructionDialog = new CertificateInstructionDialog();
                instructionDialog.ShowDialog();
                instructionDialog.Dispose();
            }
            catch(Exception ex)
            {
                Log.Error("InstallCertificateButton_Click", $"Keystore file {inputCertificateFilePath} can't be loaded: {ex.Message}");

                // The exception message is inserted into the localized text, so the user sees the
                // underlying cause.
                MessageBox.Show(string.Format(Resource1.AdminTool_Keystore_Cant_Loaded,ex.Message),
                        Resource1.Common_Caption_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        ///  this function convert a .p12 certificate file to a keystore to copy into the server dir    
        /// </summary>
        private void ImportCertificateKeyStore(string certificateFilePath, string password)
        {
            // keytool is taken from the bundled Java runtime under the installation directory, not
            // from PATH.
            var keyToolPath = FileUtils.CombinePath(EnvironmentUtils.GetInstallationDirectory(), "j2re", "bin", "keytool.exe");
            // The source and destination paths are wrapped in plain quotes, while the password
            // goes through QuoteArgument, so quotes and backslashes in it reach keytool unchanged.
            var arguments = $"-importkeystore -srckeystore \"{certificateFilePath}\" -srcstorepass {QuoteArgument(password)} -destkeystore \"{_certificateFile}\" -deststorepass {KEYSTORE_SECRET} -destkeypass {KEYSTORE_SECRET}";

            // UseShellExecute must be false for RedirectStandardError to work.
            var importProcessStartInfo = new ProcessStartInfo(keyToolPath, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true, // Hide the console window.
                RedirectStandardError = true
            };

            var importProcess = Process.Start(importProcessStartInfo);

            // Process.Start returns null when no new process is started; throwing here lets the
            // caller's catch restore the backup.
            if (importProcess == null)
            {
                throw new NoNullAllowedException($"Process {keyToolPath} can not be created.");
            }

            // Blocks the UI thread without a timeout until keytool exits.
            importProcess.WaitForExit();

            var exitCode = importProcess.ExitCode;
            // Success needs both a zero exit code and a certificate.cer that actually exists
            // afterwards.
            if (exitCode != 0 || !File.Exists(_certificateFile))
            {
                LogErrorOutputFromImportProcess(importProcess);
                
                throw new Exception($"Import certificate keystore of {certificateFilePath} returned with exitCode={exitCode}");
            }
        }

        /// <summary>
        /// Wraps a value in quotes so that it is passed as a single command line argument.
        /// </summary>
        internal static string QuoteArgument(string value)
        {
            // Applies Windows argument rules, where backslashes are literal unless they come right
            // before a quote. Example: a\"b is traced as 'a', one pending backslash, then '"'
            // emits 2*1+1 = 3 backslashes and the quote, giving "a\\\"b". A null value yields "".
            var builder = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value ?? string.Empty)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                // Before a quote, each pending backslash is doubled and one more escapes the
                // quote; before any other character, the pending backslashes are copied as they
                // are.
                builder.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                builder.Append(c);
                backslashes = 0;
            }
            // Trailing backslashes are doubled so the closing quote is not escaped; for example,
            // dir\ becomes "dir\\".
            builder.Append('\\', backslashes * 2).Append('"');
            return builder.ToString();
        }

        /// <summary>
        /// the Java keytool prints an error message to the ErrorOutputStream, which we want to have in the log
        /// but not in the AdministrationTool.
        /// </summary>
        private void LogErrorOutputFromImportProcess(Process process)
        {
            var errorReader = process.StandardError;

            // Splitting on '\r' and '\n' separately makes each CRLF yield an extra empty string,
            // which is logged as an empty error entry.
            foreach (var line in errorReader.ReadToEnd().Split(System.Environment.NewLine.ToCharArray()))
            {
                Log.Error("InstallCertificateButton_Click", line);
            }
        }

        /// <summary>
        /// sourceFile is gone afterwards. If the source is missing, the destination is left
        /// untouched.
        /// </summary>
        private void MoveCertificateFile(string sourceFile, string destinationFile)
        {
            // When the source is missing nothing changes, so restoring with no backup leaves
            // certificate.cer as it is.
            if (File.Exists(sourceFile))
            {
                // File.Move throws if the destination already exists, so any old file there is
                // deleted first.
                RemoveCertificateFileIfExists(destinationFile);
                File.Move(sourceFile, destinationFile);
            }
        }

        private void RemoveCertificateFileIfExists(string file)
        {
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }

        private void EnableOrDisableInstallCertificateButton(object sender, EventArgs e)
        {
            // Both text boxes call this, and any non-empty text counts, whitespace included.
            InstallCertificateButton.Enabled = CertificatePathTextBox.Text.Length > 0 && ExportPasswordTextBox.Text.Length > 0;
        }
    }
}

/*
 * Shows the database cache size, the used data space and an estimated storage period, and lets the
 * user back up, restore, add a volume and change the cache size. On load, a background worker runs
 * dbmcli.exe twice, parses its text output and pushes the results into labels through Invoke. It
 * then asks the entity agent for the storage estimation. The button handlers open modal Perform*
 * dialogs and turn their Cancel and error flags into message boxes. Restoring a .7z archive first
 * extracts it with 7za.exe into the temp folder, and a successful restore raises
 * MaxDbSetupPageChangedHandler.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Security;
using System.ServiceProcess;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using SolneDor.Base;
using SolneDor.BusinessLogic;
using SolneDor.Dna.ServiceMgmt;
using SolneDor.ImageResources;
using SolneDor.TextResources;

namespace AdministrationTool
{
    /// <summary>
    /// A user control with three group boxes: backup and restore, volume extension with the storage
    /// estimation, and cache size with the current values.
    /// </summary>
    public class MaxDbSetupPage : UserControl
    {
        /// <summary>
        /// Shared logger. Failures in the background worker are only logged here and never shown to
        /// the user.
        /// </summary>
        private static readonly ILogger Log = LoggerFactory.GetLogger(typeof(MaxDbSetupPage));
        /// <summary>
        /// Written on the worker thread just before SetCacheSizeLabel copies it onto the label on
        /// the UI thread.
        /// </summary>
        private string _cacheSizeString;
        /// <summary>
        /// Read once at construction and null when the variable is unset. Restore uses it for the
        /// start folder, backup uses it for the success message, and the volume check takes its
        /// first character as the drive letter.
        /// </summary>
        private readonly string _dbPath = Environment.GetEnvironmentVariable("SolneDorDB");
        /// <summary>
        /// Written on the worker thread just before SetHdSizeLabel copies it onto the label on the
        /// UI thread.
        /// </summary>
        private string _hdSizeString;

        private IContainer components;
        private GroupBox backupRestoreGroupBox;
        private GroupBox dbExtensionGroupBox;
        private Label warningLabel;
        private Label infoLabel;
        private TextBox sizeDBVolumeBox;
        private Label sizeDBVolumeLabel;
        private Button addVolumeButton;
        private Label dbLastLabel;
        private Label lastTimeLabel;
        public Button backupDBButton;
        private GroupBox cacheSizeGroupBox;
        private Label currentCacheSizeLabel;
        private Label cacheSizeLabel;
        private TableLayoutPanel tableLayoutPanel1;
        private Label currentUsedSizeLabel;
        private Label hdSizeLabel;
        private Label infoCacheLabel;
        private Button setCacheSizeButton;
        private Label cacheTextBoxLabel;
        private TextBox sizeCacheTextBox;
        private BackgroundWorker backgroundWorker;
        private Label daysLastLabel;
        public Button reloadButton;
        private TextBox lastTimeTextBox;
        public Button restoreButton;
        public Label labelCSSWarning;

        /// <summary>
        /// The worker starts when the page is loaded, after the texts are set and once its window
        /// handle exists, so cacheSizeLabel and hdSizeLabel begin with their error texts and are
        /// replaced through Invoke only when the worker reads real values.
        /// </summary>
        public MaxDbSetupPage()
        {
            // Must run first, because every following line uses controls that InitializeComponent
            // creates.
            InitializeComponent();
            reloadButton.Image = Image.FromStream(typeof(ImageIdentifier).Assembly.GetManifestResourceStream("SolneDor.ImageResources.AdminTool.Repeat.png"));
            // DoWork does all the reading and updates the controls itself, so the completed
            // handler has nothing left to do.
            backgroundWorker.DoWork += BackgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;

            Load += (sender, e) => backgroundWorker.RunWorkerAsync();

            //set texts
            backupRestoreGroupBox.Text = Resource1.AdminTool_BackupRestoreGroupBox;
            dbExtensionGroupBox.Text = Resource1.AdminTool_DbExtensionGroupBox;
            cacheSizeGroupBox.Text = Resource1.AdminTool_CacheSizeGroupBox;
            backupDBButton.Text = Resource1.AdminTool_BackupDBButton;
            restoreButton.Text = Resource1.AdminTool_RestoreButton;
            labelCSSWarning.Text = Resource1.AdminTool_LabelCSSWarning;
            infoLabel.Text = Resource1.AdminTool_InfoLabel;
            warningLabel.Text = Resource1.AdminTool_WarningLabel;
            addVolumeButton.Text = Resource1.AdminTool_Add_New_Volume;
            dbLastLabel.Text = Resource1.AdminTool_Estimated_Storage_Period;
            lastTimeLabel.Text = Resource1.AdminTool_Estimated_Storage_Period_Hint;
            currentCacheSizeLabel.Text = Resource1.AdminTool_Current_Cache_Size;
            currentUsedSizeLabel.Text = Resource1.AdminTool_Current_Capacity_Utilization;
            sizeDBVolumeLabel.Text = Resource1.AdminTool_Size_MB;
            cacheTextBoxLabel.Text = Resource1.AdminTool_Size_MB;
            cacheSizeLabel.Text = Resource1.AdminTool_Error_Cache_Size_Label;
            hdSizeLabel.Text = Resource1.AdminTool_Error_Size_Label;
            setCacheSizeButton.Text = Resource1.AdminTool_Adjust_Cache_Size;
            infoCacheLabel.Text = Resource1.AdminTool_Cache_Hint;
        }


        /// <summary>
        /// Can be called from any thread. Off the UI thread it calls itself again through the
        /// synchronous Invoke, so the worker waits until the label is set. The field is read when
        /// the UI thread runs the call.
        /// </summary>
        private void SetCacheSizeLabel()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(SetCacheSizeLabel));
                return;
            }

            cacheSizeLabel.Text = _cacheSizeString;
        }

        /// <summary>
        /// Same marshalling pattern as SetCacheSizeLabel, applied to the used-space label.
        /// </summary>
        private void SetHdSizeLabel()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(SetHdSizeLabel));
                return;
            }

            hdSizeLabel.Text = _hdSizeString;
        }

        /// <summary>
        /// Left empty because DoWork already delivers every result through Invoke before it
        /// returns.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on a thread-pool thread and has three steps: query the cache size, query the
        /// volumes, then fetch the storage estimation. The outer catch swallows every exception, so
        /// any failure leaves the labels with their error texts.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Read again here rather than taken from _dbPath. Without the variable, both
                // dbmcli queries are skipped but the estimation still runs.
                string dbPath = Environment.GetEnvironmentVariable("SolneDorDB");

                if (!string.IsNullOrEmpty(dbPath))
                {
                    // Resolves to <db>\programs\pgm\dbmcli.exe. If the file is missing, both size
                    // labels keep their error texts.
                    string dbmCli = FileUtils.CombinePath(dbPath, "programs", "pgm", "dbmcli.exe");
                    if (File.Exists(dbmCli))
                    {
                        var proc = new Process();
                        // Turning off the shell is required for RedirectStandardOutput to work.
                        // CreateNoWindow keeps a console from flashing up.
                        proc.StartInfo.UseShellExecute = false;
                        proc.StartInfo.CreateNoWindow = true;
                        proc.StartInfo.FileName = dbmCli;
                        proc.StartInfo.RedirectStandardOutput = true;

                        // Asks the database manager for the CACHE_SIZE parameter. The value is
                        // expected after the first tab in the output.
                        proc.StartInfo.Arguments = "-d SolneDor -u dbm,DBM_PASSWORD_PLACEHOLDER param_directget CACHE_SIZE";
                        proc.Start();

                        var processOutput = new System.Text.StringBuilder();
                        // ReadToEnd runs at least once and before the exit check, so output of a
                        // quick child is not lost and the child never blocks on a full output pipe.
                        do
                        {
                            processOutput.Append(proc.StandardOutput.ReadToEnd());
                        }
                        while (!proc.HasExited);

                        string output = processOutput.ToString();

                        // A nonzero exit code leaves the cache label unchanged, but the volume
                        // query below still runs.
                        if (proc.ExitCode == 0)
                        {
                            // get cache size
                            string[] outputArray = output.Split('\t');
                            try
                            {
                                // Output with no tab raises an index error, and non-numeric text
                                // raises a format error. The catch below logs both.
                                long cacheSizePages = Convert.ToInt64(outputArray[1].Trim());
                                // convert from pages to MB
                                cacheSizePages = cacheSizePages * 8 / 1024;
                                _cacheSizeString = cacheSizePages + " MB";

                                SetCacheSizeLabel();
                            }
                            catch
                            {
                                Log.Error("BackgroundWorker_DoWork", " Unable to read cache size from MaxDB.");
                            }
                        }

                        // read volumes information
                        proc.StartInfo.Arguments = "-d SolneDor -u dbm,DBM_PASSWORD_PLACEHOLDER info data";
                        proc.Start();

                        processOutput = new System.Text.StringBuilder();
                        do
                        {
                            processOutput.Append(proc.StandardOutput.ReadToEnd());
                        }
                        while (!proc.HasExited);

                        output = processOutput.ToString();

                        // Sum over all volumes. A volume whose value fails to parse adds nothing,
                        // and the total of the others is still shown.
                        long usedSpaceInKiloBytes = 0;
                        if (proc.ExitCode == 0)
                        {
                            // Now we should have a list of volumes, split it up first into the list entries
                            string[] volumes = output.Split(new[] { "Devspace" }, StringSplitOptions.None);

                            // Now for each volume entry split up the attributes
                            if (volumes.Length > 1)
                            {
                                for (int index = 1; index < volumes.Length; index++)
                                {
                                    // Each volume block is split into lines. The third line (index
                                    // 2) must have the form name=value, and the text after its
                                    // first '=' is taken as the used page count.
                                    string[] volumeAttributes = volumes[index].Split('\n');
                                    // Use "Used pages=" to get the used size of the volume
                                    if (volumeAttributes.Length >= 6)
                                    {
                                        try
                                        {
                                            string usedPages = volumeAttributes[2].Split('=')[1].Trim();
                                            // A page holds 8 KB, as for the cache size, so the MB
                                            // shown below equal used pages * 8 / 1024 with the
                                            // remainder dropped: 384 pages show 3 MB.
                                            usedSpaceInKiloBytes += Convert.ToInt64(usedPages) * 8;
                                        }
                                        catch (Exception)
                                        {
                                            Log.Error("BackgroundWorker_DoWork", "Error while converting used space string to a number.");
                                        }
                                    }
                                    else
                                    {
                                        Log.Error("BackgroundWorker_DoWork", "The information about the volume hasn't the expected format.");
                                    }

                                }
                                // Convert from KB to MB
                                try
                                {
                                    // Two volumes with 100 used pages each give 1600 KB, which
                                    // 1600/1024 turns into 1 MB. The label changes only when at
                                    // least one Devspace marker was found.
                                    long usedSpaceInMegaBytes = usedSpaceInKiloBytes / 1024;
                                    _hdSizeString = usedSpaceInMegaBytes + " MB";
                                    SetHdSizeLabel();
                                }
                                catch
                                {
                                }
                            }
                        }
                        // Releases the process handle and the redirected stream. An exception
                        // thrown earlier in this block skips these calls.
                        proc.Close();
                        proc.Dispose();
                    }
                }

                // Reached whether or not dbmcli.exe existed or its output parsed.
                int estimatedDays;
                try
                {
                    // No credential prompt happens here, unlike in ReloadButton_Click. Any
                    // exception from the lookup or the call lands in the catch and sets the
                    // sentinel -1.
                    var installation = InstallationManager.GetInstance().GetInstallation(VmsAdministration.InstallationGuid);
                    estimatedDays = installation.EntityAgent.GetDatabaseEstimation(VmsTimeout.Default).ReturnValue;
                }
                catch
                {
                    Invoke(new MethodInvoker(() => lastTimeLabel.Visible = true));
                    Log.Error("BackgroundWorker_DoWork", " Didn't received the DB estimation from EntMgr.");
                    estimatedDays = -1;
                }

                // The controls belong to the UI thread, so they are changed through Invoke.
                Invoke(new MethodInvoker(() =>
                {
                    // Zero counts as a valid estimate. Any negative value, whether -1 from the
                    // catch or returned by the agent, clears the box and shows the hint label.
                    if (estimatedDays >= 0)
                    {
                        lastTimeTextBox.Text = estimatedDays.ToString();
                        lastTimeLabel.Visible = false;
                    }
                    else
                    {
                        lastTimeLabel.Visible = true;
                        lastTimeTextBox.Text = "";
                    }
                }));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens a file dialog in &lt;db&gt;\backup filtered to .zip and .7z. A .7z file is first
        /// unpacked by Decrypt7zFile with a password from BackupPasswordDialog, and any other file
        /// is restored as chosen. If the password dialog is cancelled, unPackInfo stays empty and
        /// nothing is restored.
        /// </summary>
        private void RestoreButton_Click(object sender, EventArgs e)
        {
            string backupDir = FileUtils.CombinePath(_dbPath, "backup");

            var openFileDialog = new OpenFileDialog
            {
                CheckPathExists = false,
                Filter = @".zip, .7z|*.zip; *.7z",
                ShowReadOnly = false,
                ReadOnlyChecked = true,
                ValidateNames = false,
                InitialDirectory = backupDir
            };

            DialogResult dialogResult = openFileDialog.ShowDialog();
            // Item1 holds the archive to restore and Item2 an error message. Both start empty.
            Tuple<string, string> unPackInfo = new Tuple<string, string>(string.Empty, string.Empty);
            if (dialogResult == DialogResult.OK)
            {
                // If encrypted, decrypt it
                if (Path.GetExtension(openFileDialog.FileName) == ".7z")
                {
                    var backupPasswordForm = new BackupPasswordDialog();
                    backupPasswordForm.ShowDialog();
                    if (backupPasswordForm.DialogResult == DialogResult.OK)
                    {
                        unPackInfo = Decrypt7zFile(backupPasswordForm.Password, openFileDialog.FileName);
                        // A non-empty message means extraction failed. Item1 is then empty, so
                        // there is no temp file to remove before returning.
                        if (!string.IsNullOrEmpty(unPackInfo.Item2))
                        {
                            MessageBox.Show(unPackInfo.Item2, Resource1.Common_Caption_Error,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            return;
                        }
                    }
                }
                else
                {
                    unPackInfo = new Tuple<string, string>(openFileDialog.FileName, string.Empty);
                }
                if (!string.IsNullOrEmpty(unPackInfo.Item1))
                {
                    var pMaxDBRestore = new PerformMaxDBRestore(unPackInfo.Item1);
                    pMaxDBRestore.ShowDialog();
                    // A cancelled restore skips both the result message and the removal of the
                    // dialog's temp folder.
                    if (!pMaxDBRestore.Cancel)
                    {
                        if (pMaxDBRestore.ErrorDuringRestore)
                        {
                            MessageBox.Show(Resource1.Restore_Error, Resource1.Common_Caption_Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }
                        else
                        {
                            MessageBox.Show(Resource1.Restore_Success, Resource1.Common_Caption_Info, MessageBoxButtons.OK, MessageBoxIcon.Information);

                            // Raised only after a successful restore, so subscribers can react to
                            // the changed database.
                            MaxDbSetupPageChangedHandler?.Invoke();
                        }

                        if (Directory.Exists(pMaxDBRestore.TempDir))
                        {
                            // Recursive delete of the temp folder the restore dialog reports.
                            Directory.Delete(pMaxDBRestore.TempDir, true);
                        }
                    }

                    // Remove the temp file decrypted, also when the restore was cancelled
                    if (Path.GetExtension(openFileDialog.FileName) == ".7z" && File.Exists(unPackInfo.Item1))
                    {
                        File.Delete(unPackInfo.Item1);
                    }
                    // Disposed on every path that opened the restore dialog, including
                    // cancellation.
                    pMaxDBRestore.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns (zip path, "") on success and ("", message) on every failure path. The archive
        /// is extracted into the user's temp folder under the same name with a .zip extension:
        /// backup.7z becomes &lt;temp&gt;\backup.zip. The extractor path is
        /// &lt;SolneDorINSTALL&gt;\tools\7z\7za.exe.
        /// </summary>
        private Tuple<string, string> Decrypt7zFile(string backupPassword, string backupFile)
        {
            Log.Info("Decrypt7zFile", "Decrypting archive.");
            string sevenZName = FileUtils.CombinePath(Environment.GetEnvironmentVariable("SolneDorINSTALL"), "tools", "7z", "7za.exe");
            string backupFileName = new FileInfo(backupFile).Name;
            string tempFilePath = Path.GetTempPath();
            string unencryptedArchive = Path.ChangeExtension(backupFileName, ".zip");
            string unencryptedArchiveWithPath = Path.Combine(tempFilePath, unencryptedArchive);
            if (File.Exists(sevenZName))
            {
                // A .zip of the same name already in the temp folder blocks extraction and yields
                // the generic Failed7z message.
                if (File.Exists(backupFile) && !File.Exists(unencryptedArchiveWithPath))
                {
                    // The arguments use "e" to extract without stored folders, -r to recurse, -o
                    // for the output folder and -p for the password quoted by
                    // SecurityPage.QuoteArgument. The trailing backslash is trimmed so it cannot
                    // escape the closing quote in Windows command-line parsing.
                    var startInfo = new ProcessStartInfo
                    {
                        WindowStyle = ProcessWindowStyle.Hidden,
                        FileName = sevenZName,
                        Arguments = "e " + "\"" + backupFile + "\"" + " -r -o\"" + tempFilePath.TrimEnd('\\') + "\" -p" +
                             SecurityPage.QuoteArgument(backupPassword)
                    };
                    // If Process.Start returns null, exitCode stays null, neither check below
                    // matches, and the generic failure is returned.
                    var exeProcess = Process.Start(startInfo);

                    exeProcess?.WaitForExit();

                    int? exitCode = exeProcess?.ExitCode;

                    //See http://www.7-zip.org/faq.html
                    if (exitCode == 0 && File.Exists(unencryptedArchiveWithPath))
                    {
                        Log.Info("Decrypt7zFile", "Decrypting archive successful.");
                        return new Tuple<string, string>(unencryptedArchiveWithPath, string.Empty);
                    }

                    // Exit code 2 is shown as an invalid password. Every other failing code gets
                    // the generic message.
                    if (exitCode == 2)
                    {
                        return new Tuple<string, string>(string.Empty, Resource1.Configuration_Archive_InvalidPassword);

                    }

                    return new Tuple<string, string>(string.Empty, Resource1.Failed7z);
                }

                return new Tuple<string, string>(string.Empty, Resource1.Failed7z);

            }
            return new Tuple<string, string>(string.Empty, Resource1.Failed7z);
        }

        /// <summary>
        /// Backup needs an installation GUID. When none is set yet, the user is asked for
        /// credentials, and the method returns silently if the GUID is still empty, for example
        /// after the user cancels. The success message names &lt;db&gt;\backup.
        /// </summary>
        private void BackupDBButton_Click(object sender, EventArgs e)
        {
            if (VmsAdministration.InstallationGuid.Equals(Guid.Empty))
            {
                ValidateCredentials();
            }
            if (VmsAdministration.InstallationGuid.Equals(Guid.Empty))
            {
                return;
            }

            // The backup dialog runs modally. Its Cancel and ErrorDuringBackup flags are read only
            // after it closes.
            var pMaxDBBackup = new PerformMaxDBBackup();
            pMaxDBBackup.ShowDialog();

            if (!pMaxDBBackup.Cancel)
            {
                if (pMaxDBBackup.ErrorDuringBackup)
                {
                    MessageBox.Show(Resource1.Backup_Error, Resource1.Common_Caption_Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    MessageBox.Show(string.Format(Resource1.Backup_Success, FileUtils.CombinePath(_dbPath, "backup")), Resource1.Common_Caption_Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                if (Directory.Exists(pMaxDBBackup.TempDir))
                {
                    Directory.Delete(pMaxDBBackup.TempDir, true);
                }
            }
            pMaxDBBackup.Dispose();
        }

        /// <summary>
        /// Shows the credential dialog until the connection succeeds or the user cancels, with a
        /// warning after each failed attempt. Callers learn the outcome by checking
        /// VmsAdministration.InstallationGuid afterwards, not from a return value.
        /// </summary>
        private void ValidateCredentials()
        {
            var dlg = new UserDialog {StartPosition = FormStartPosition.CenterParent};

            while (true)
            {
                if (dlg.ShowDialog(this) == DialogResult.Cancel)
                {
                    break;
                }

                // The same dialog instance is shown again after each failure. Both Pass and Pass2
                // are passed through to InitEntityMgrProxy.
                Error error = VmsAdministration.InitEntityMgrProxy(dlg.User, dlg.Pass, dlg.Pass2, 60000);

                if (error == Error.OK)
                {
                    break;
                }

                string message = IsPasswordIncorrect(error)
                    ? Resource1.Auth_Wrong_Description
                    : Resource1.EntityAgent_Warning_NotReachable;

                MessageBox.Show(message, Resource1.Common_Caption_Warn, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }


        /// <summary>
        /// Compares the error code as an integer against three service codes. Any of them means the
        /// credentials were refused, and every other error is reported as the entity agent being
        /// unreachable.
        /// </summary>
        private static bool IsPasswordIncorrect(Error error)
        {
            return (int)error.Code == (int)SvcError.SDDM_Authenticate_Unauthorized ||
                    (int)error.Code == (int)SvcError.UserManager_Password_Changed ||
                    (int)error.Code == (int)SvcError.User_Password_Shortterm_Expired;
        }

        /// <summary>
        /// Accepts 512 to 8000 MB inclusive, the same bounds SizeDBVolumeBox_TextChanged uses to
        /// enable this button. The free-space limit from that handler is not checked again here.
        /// </summary>
        private void AddVolumeButton_Click(object sender, EventArgs e)
        {
            int intDbVolume = Convert.ToInt32(sizeDBVolumeBox.Text);
            if (intDbVolume < 512 || intDbVolume > 8000)
            {
                MessageBox.Show(Resource1.Warning_Min_Size, Resource1.Common_Caption_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var pMaxDBAddVolume = new PerformMaxDBAddVolume(intDbVolume, new VolumeInfWriter());
            pMaxDBAddVolume.ShowDialog();

            if (!pMaxDBAddVolume.Cancel)
            {
                if (pMaxDBAddVolume.ErrorDuringAddVolume)
                {
                    MessageBox.Show(Resource1.Add_Volume_Error, Resource1.Common_Caption_Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    MessageBox.Show(Resource1.Add_Volume_Success, Resource1.Common_Caption_Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            pMaxDBAddVolume.Dispose();
        }

        /// <summary>
        /// NumberStyles.Integer allows surrounding whitespace and a leading sign but no decimals or
        /// group separators, so "1,024" is rejected. A valid size lies between 512 and 8000 and
        /// does not exceed the free space on the database drive.
        /// </summary>
        private void SizeDBVolumeBox_TextChanged(object sender, EventArgs e)
        {
            double dValue;
            if (!double.TryParse(sizeDBVolumeBox.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out dValue))
            {
                sizeDBVolumeBox.BackColor = Color.Red;
                addVolumeButton.Enabled = false;
                return;
            }

            // The drive is taken from the first character of _dbPath, for example "D" from D:\db.
            var systemDrive = new DriveInfo(_dbPath.Substring(0, 1));
            // Bytes are converted to whole megabytes: 10,737,418,240 bytes give 10240 MB.
            long availableFreeInMB = systemDrive.AvailableFreeSpace / 1024 / 1024;

            if (dValue > availableFreeInMB || dValue < 512 || dValue > 8000)
            {
                sizeDBVolumeBox.BackColor = Color.Red;
                addVolumeButton.Enabled = false;
                return;
            }

            // Color.Empty restores the default background after an earlier red warning.
            sizeDBVolumeBox.BackColor = Color.Empty;
            addVolumeButton.Enabled = true;
        }

        /// <summary>
        /// Rejects only non-integer and negative input. Zero passes, and there is no upper limit.
        /// </summary>
        private void SizeCacheTextBox_TextChanged(object sender, EventArgs e)
        {
            double dValue;
            if (!double.TryParse(sizeCacheTextBox.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out dValue))
            {
                sizeCacheTextBox.BackColor = Color.Red;
                setCacheSizeButton.Enabled = false;
                return;
            }

            if (dValue < 0)
            {
                sizeCacheTextBox.BackColor = Color.Red;
                setCacheSizeButton.Enabled = false;
                return;
            }

            sizeCacheTextBox.BackColor = Color.Empty;
            setCacheSizeButton.Enabled = true;
        }

        private void SetCacheSizeButton_Click(object sender, EventArgs e)
        {
            // The typed text is passed as megabytes. The TextChanged handler has already checked
            // it as an integer.
            var pMaxDBSetCache = new PerformMaxDBSetCache(Convert.ToInt64(sizeCacheTextBox.Text));
            pMaxDBSetCache.ShowDialog();

            if (!pMaxDBSetCache.Cancel)
            {
                if (pMaxDBSetCache.ErrorDuringSetCache)
                {
                    MessageBox.Show(Resource1.Set_Cache_Error, Resource1.Common_Caption_Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    MessageBox.Show(Resource1.Set_Cache_Success, Resource1.Common_Caption_Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // On success the label is set from the typed text. The value is not read back
                    // from the database.
                    cacheSizeLabel.Text = sizeCacheTextBox.Text + @" MB";
                }
            }
            pMaxDBSetCache.Dispose();
        }
        /// <summary>
        /// Same estimation logic as the worker's last step, but run synchronously on the UI thread
        /// and without logging. It first prompts for credentials when no installation GUID is set.
        /// </summary>
        private void ReloadButton_Click(object sender, EventArgs e)
        {
            if (VmsAdministration.InstallationGuid.Equals(Guid.Empty))
            {
                ValidateCredentials();
            }

            if (VmsAdministration.InstallationGuid.Equals(Guid.Empty))
            {
                return;
            }

            int estimatedDays;
            try
            {
                var installation = InstallationManager.GetInstance().GetInstallation(VmsAdministration.InstallationGuid);
                estimatedDays = installation.EntityAgent.GetDatabaseEstimation(VmsTimeout.Default).ReturnValue;
            }
            catch
            {
                lastTimeLabel.Visible = true;
                estimatedDays = -1;
            }

            if (estimatedDays >= 0)
            {
                lastTimeTextBox.Text = estimatedDays.ToString();
                lastTimeLabel.Visible = false;
            }
            else
            {
                lastTimeLabel.Visible = true;
                lastTimeTextBox.Text = "";
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only when managed disposal is requested and the field is not
            // null.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree and applies the localized layout from the resource file. Layout
        /// is suspended while the controls are added and resumed at the end. The Click and
        /// TextChanged handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(MaxDbSetupPage));
            backupRestoreGroupBox = new GroupBox();
            labelCSSWarning = new Label();
            restoreButton = new Button();
            backupDBButton = new Button();
            dbExtensionGroupBox = new GroupBox();
            lastTimeTextBox = new TextBox();
            daysLastLabel = new Label();
            reloadButton = new Button();
            lastTimeLabel = new Label();
            dbLastLabel = new Label();
            addVolumeButton = new Button();
            sizeDBVolumeLabel = new Label();
            sizeDBVolumeBox = new TextBox();
            warningLabel = new Label();
            infoLabel = new Label();
            cacheSizeGroupBox = new GroupBox();
            infoCacheLabel = new Label();
            setCacheSizeButton = new Button();
            cacheTextBoxLabel = new Label();
            sizeCacheTextBox = new TextBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            currentCacheSizeLabel = new Label();
            cacheSizeLabel = new Label();
            currentUsedSizeLabel = new Label();
            hdSizeLabel = new Label();
            backgroundWorker = new BackgroundWorker();
            backupRestoreGroupBox.SuspendLayout();
            dbExtensionGroupBox.SuspendLayout();
            cacheSizeGroupBox.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // backupRestoreGroupBox
            // 
            resources.ApplyResources(backupRestoreGroupBox, "backupRestoreGroupBox");
            backupRestoreGroupBox.Controls.Add(labelCSSWarning);
            backupRestoreGroupBox.Controls.Add(restoreButton);
            backupRestoreGroupBox.Controls.Add(backupDBButton);
            backupRestoreGroupBox.ForeColor = Color.Silver;
            backupRestoreGroupBox.Name = "backupRestoreGroupBox";
            backupRestoreGroupBox.TabStop = false;
            // 
            // labelCSSWarning
            // 
            resources.ApplyResources(labelCSSWarning, "labelCSSWarning");
            labelCSSWarning.ForeColor = Color.FromArgb(237, 128, 43);
            labelCSSWarning.Name = "labelCSSWarning";
            // 
            // restoreButton
            // 
            resources.ApplyResources(restoreButton, "restoreButton");
            restoreButton.Name = "restoreButton";
            restoreButton.UseVisualStyleBackColor = false;
            restoreButton.Click += RestoreButton_Click;
            // 
            // backupDBButton
            // 
            resources.ApplyResources(backupDBButton, "backupDBButton");
            backupDBButton.Name = "backupDBButton";
            backupDBButton.UseVisualStyleBackColor = false;
            backupDBButton.Click += BackupDBButton_Click;
            // 
            // dbExtensionGroupBox
            // 
            resources.ApplyResources(dbExtensionGroupBox, "dbExtensionGroupBox");
            dbExtensionGroupBox.Controls.Add(lastTimeTextBox);
            dbExtensionGroupBox.Controls.Add(daysLastLabel);
            dbExtensionGroupBox.Controls.Add(reloadButton);
            dbExtensionGroupBox.Controls.Add(lastTimeLabel);
            dbExtensionGroupBox.Controls.Add(dbLastLabel);
            dbExtensionGroupBox.Controls.Add(addVolumeButton);
            dbExtensionGroupBox.Controls.Add(sizeDBVolumeLabel);
            dbExtensionGroupBox.Controls.Add(sizeDBVolumeBox);
            dbExtensionGroupBox.Controls.Add(warningLabel);
            dbExtensionGroupBox.Controls.Add(infoLabel);
            dbExtensionGroupBox.ForeColor = Color.Silver;
            dbExtensionGroupBox.Name = "dbExtensionGroupBox";
            dbExtensionGroupBox.TabStop = false;
            // 
            // lastTimeTextBox
            // 
            resources.ApplyResources(lastTimeTextBox, "lastTimeTextBox");
            lastTimeTextBox.Name = "lastTimeTextBox";
            // 
            // daysLastLabel
            // 
            resources.ApplyResources(daysLastLabel, "daysLastLabel");
            daysLastLabel.Name = "daysLastLabel";
            // 
            // reloadButton
            // 
            resources.ApplyResources(reloadButton, "reloadButton");
            reloadButton.Name = "reloadButton";
            reloadButton.UseVisualStyleBackColor = false;
            reloadButton.Click += ReloadButton_Click;
            // 
            // lastTimeLabel
            // 
            resources.ApplyResources(lastTimeLabel, "lastTimeLabel");
            lastTimeLabel.Name = "lastTimeLabel";
            // 
            // dbLastLabel
            // 
            resources.ApplyResources(dbLastLabel, "dbLastLabel");
            dbLastLabel.Name = "dbLastLabel";
            // 
            // addVolumeButton
            // 
            resources.ApplyResources(addVolumeButton, "addVolumeButton");
            addVolumeButton.Name = "addVolumeButton";
            addVolumeButton.UseVisualStyleBackColor = false;
            addVolumeButton.Click += AddVolumeButton_Click;
            // 
            // sizeDBVolumeLabel
            // 
            resources.ApplyResources(sizeDBVolumeLabel, "sizeDBVolumeLabel");
            sizeDBVolumeLabel.Name = "sizeDBVolumeLabel";
            // 
            // sizeDBVolumeBox
            // 
            resources.ApplyResources(sizeDBVolumeBox, "sizeDBVolumeBox");
            sizeDBVolumeBox.Name = "sizeDBVolumeBox";
            sizeDBVolumeBox.TextChanged += SizeDBVolumeBox_TextChanged;
            // 
            // warningLabel
            // 
            resources.ApplyResources(warningLabel, "warningLabel");
            warningLabel.ForeColor = Color.FromArgb(237, 128, 43);
            warningLabel.Name = "warningLabel";
            // 
            // infoLabel
            // 
            resources.ApplyResources(infoLabel, "infoLabel");
            infoLabel.Name = "infoLabel";
            // 
            // cacheSizeGroupBox
            // 
            resources.ApplyResources(cacheSizeGroupBox, "cacheSizeGroupBox");
            cacheSizeGroupBox.Controls.Add(infoCacheLabel);
            cacheSizeGroupBox.Controls.Add(setCacheSizeButton);
            cacheSizeGroupBox.Controls.Add(cacheTextBoxLabel);
            cacheSizeGroupBox.Controls.Add(sizeCacheTextBox);
            cacheSizeGroupBox.Controls.Add(tableLayoutPanel1);
            cacheSizeGroupBox.ForeColor = Color.Silver;
            cacheSizeGroupBox.Name = "cacheSizeGroupBox";
            cacheSizeGroupBox.TabStop = false;
            // 
            // infoCacheLabel
            // 
            resources.ApplyResources(infoCacheLabel, "infoCacheLabel");
            infoCacheLabel.ForeColor = Color.FromArgb(237, 128, 43);
            infoCacheLabel.Name = "infoCacheLabel";
            // 
            // setCacheSizeButton
            // 
            resources.ApplyResources(setCacheSizeButton, "setCacheSizeButton");
            setCacheSizeButton.Name = "setCacheSizeButton";
            setCacheSizeButton.UseVisualStyleBackColor = false;
            setCacheSizeButton.Click += SetCacheSizeButton_Click;
            // 
            // cacheTextBoxLabel
            // 
            resources.ApplyResources(cacheTextBoxLabel, "cacheTextBoxLabel");
            cacheTextBoxLabel.Name = "cacheTextBoxLabel";
            // 
            // sizeCacheTextBox
            // 
            resources.ApplyResources(sizeCacheTextBox, "sizeCacheTextBox");
            sizeCacheTextBox.Name = "sizeCacheTextBox";
            sizeCacheTextBox.TextChanged += SizeCacheTextBox_TextChanged;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(currentCacheSizeLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(cacheSizeLabel, 1, 0);
            tableLayoutPanel1.Controls.Add(currentUsedSizeLabel, 0, 1);
            tableLayoutPanel1.Controls.Add(hdSizeLabel, 1, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // currentCacheSizeLabel
            // 
            resources.ApplyResources(currentCacheSizeLabel, "currentCacheSizeLabel");
            currentCacheSizeLabel.Name = "currentCacheSizeLabel";
            // 
            // cacheSizeLabel
            // 
            resources.ApplyResources(cacheSizeLabel, "cacheSizeLabel");
            cacheSizeLabel.Name = "cacheSizeLabel";
            // 
            // currentUsedSizeLabel
            // 
            resources.ApplyResources(currentUsedSizeLabel, "currentUsedSizeLabel");
            currentUsedSizeLabel.Name = "currentUsedSizeLabel";
            // 
            // hdSizeLabel
            // 
            resources.ApplyResources(hdSizeLabel, "hdSizeLabel");
            hdSizeLabel.Name = "hdSizeLabel";
            // 
            // backgroundWorker
            // 
            backgroundWorker.WorkerReportsProgress = true;
            // 
            // MaxDbSetupPage
            // 
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(75, 78, 85);
            Controls.Add(cacheSizeGroupBox);
            Controls.Add(dbExtensionGroupBox);
            Controls.Add(backupRestoreGroupBox);
            ForeColor = Color.Silver;
            Name = "MaxDbSetupPage";
            resources.ApplyResources(this, "$this");
            backupRestoreGroupBox.ResumeLayout(false);
            dbExtensionGroupBox.ResumeLayout(false);
            dbExtensionGroupBox.PerformLayout();
            cacheSizeGroupBox.ResumeLayout(false);
            cacheSizeGroupBox.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Raised after a successful restore. It may have no subscribers, hence the
        /// null-conditional call.
        /// </summary>
        public event MaxDbSetupPageChanged MaxDbSetupPageChangedHandler;
        public delegate void MaxDbSetupPageChanged();
    }
}

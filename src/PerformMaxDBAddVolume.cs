/*
 * Confirms and then adds one more data volume to the SolneDor database by running dbmcli.exe from
 * the folder named by the SolneDorDB variable. OK hides the buttons, shows a marquee and starts
 * the background worker. The worker reads the MAXDATAVOLUMES parameter, names the next DISKD file
 * from the count of existing ones, adds that file as a volume and records it in volume.inf through
 * the injected VolumeInfWriter. Completion closes the form, after which the caller reads Cancel
 * and ErrorDuringAddVolume.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using SolneDor.Base;
using SolneDor.TextResources;

namespace AdministrationTool
{
    public class PerformMaxDBAddVolume : Form
    {
        private static readonly ILogger Log = LoggerFactory.GetLogger(typeof(PerformMaxDBAddVolume));
        /// <summary>
        /// Starts true and becomes false only after the add command exits with 0; a later
        /// exception, such as one from writing volume.inf, sets it back to true.
        /// </summary>
        public bool ErrorDuringAddVolume = true;
        /// <summary>
        /// Set only by the Cancel button, which closes the form without starting the worker.
        /// </summary>
        public bool Cancel;
        public string TempDir = FileUtils.CombinePath(Environment.GetEnvironmentVariable("SolneDorDB"));

        /// <summary>
        /// Volume size as given to the constructor; it is passed to dbmcli as _dbSize * 1024 / 8,
        /// so 2048 becomes 262144.
        /// </summary>
        private long _dbSize;

        private readonly VolumeInfWriter _volumeInfWriter;

        private System.ComponentModel.IContainer components;
        private Label label1;
        private ProgressBar progressBar1;
        private Button okButton;
        private Button cancelButton;
        private System.ComponentModel.BackgroundWorker addVolumeMaxDBBackgroundWorker;

        public PerformMaxDBAddVolume(int size, VolumeInfWriter volumeInfWriter)
        {
            InitializeComponent();
            _dbSize = size;
            Text = Resource1.AdminTool_Add_New_Volume;
            label1.Text = Resource1.AdminTool_Add_New_Volume_Information;
            _volumeInfWriter = volumeInfWriter;
            okButton.Text = Resource1.ButtonOK;
            cancelButton.Text = Resource1.ButtonCancel;
            addVolumeMaxDBBackgroundWorker.DoWork += AddVolumeMaxDBBackgroundWorker_DoWork;
            addVolumeMaxDBBackgroundWorker.RunWorkerCompleted += AddVolumeMaxDBBackgroundWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Runs on the worker thread. With no SolneDorDB variable or no dbmcli.exe, nothing is done
        /// and ErrorDuringAddVolume stays true.
        /// </summary>
        private void AddVolumeMaxDBBackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                string dbPath = Environment.GetEnvironmentVariable("SolneDorDB");
                if (!string.IsNullOrEmpty(dbPath))
                {
                    string dbmcliFile = FileUtils.CombinePath(dbPath, "programs", "pgm", "dbmcli.exe");
                    if (File.Exists(dbmcliFile))
                    {
                        Process process = new Process();
                        process.StartInfo.UseShellExecute = false;
                        process.StartInfo.CreateNoWindow = true;
                        process.StartInfo.FileName = dbmcliFile;
                        process.StartInfo.RedirectStandardOutput = true;

                        string[] diskFiles = Directory.GetFiles(dbPath, "DISKD*");
                        // The next name follows the count of DISKD* files: with three existing
                        // files it is DISKD0004. The name comes from the count, not from the
                        // highest number present.
                        string newDiskFileName = string.Format("DISKD{0:0000}", diskFiles.Length + 1);

                        process.StartInfo.Arguments = "-d SolneDor -u dbm,DBM_PASSWORD_PLACEHOLDER param_directget MAXDATAVOLUMES";
                        process.Start();
                        StringBuilder maxDataVolumesOutput = new StringBuilder();
                        // ReadToEnd returns only when the output stream closes, so all output is
                        // collected before the exit state is checked.
                        do
                        {
                            maxDataVolumesOutput.Append(process.StandardOutput.ReadToEnd());
                        }
                        while (!process.HasExited);

                        int maxDataVolume;
                        try
                        {
                            // The value is taken from the text after the first tab. Output with no
                            // tab, or with a non-number there, ends the work with the error flag
                            // still true.
                            maxDataVolume = Convert.ToInt32(maxDataVolumesOutput.ToString().Split('\t')[1].Trim());
                        }
                        catch
                        {
                            ErrorDuringAddVolume = true;
                            process.Dispose();
                            return;
                        }

                        // At or above the limit, for example 64 files with MAXDATAVOLUMES at 64,
                        // no volume is added.
                        if (diskFiles.Length >= maxDataVolume)
                        {
                            ErrorDuringAddVolume = true;
                            Log.Error("AddVolumeMaxDBBackgroundWorker_DoWork", "Maximum count of volumes reached. Can't add another one.");
                            process.Dispose();
                            return;
                        }

                        // The exit code of the parameter query is checked only after its output
                        // has been parsed. The same Process object is then reused for the add
                        // command with new arguments.
                        if (process.ExitCode == 0)
                        {
                            process.StartInfo.Arguments = string.Format("-d SolneDor -u dbm,DBM_PASSWORD_PLACEHOLDER db_addvolume DATA \"{0}\" F {1}", FileUtils.CombinePath(dbPath, newDiskFileName), _dbSize * 1024 / 8);
                            process.Start();
                            process.WaitForExit();

                            if (process.ExitCode == 0)
                            {
                                Log.Info(MethodBase.GetCurrentMethod().Name, String.Format(" Added a new volume with: {0} {1}", FileUtils.CombinePath(dbPath, newDiskFileName), _dbSize * 1024 / 8));
                                ErrorDuringAddVolume = false;

                                string path = FileUtils.CombinePath(dbPath, "volume.inf");
                                // Entry written to volume.inf: a leading backslash, the new file
                                // name, F and the converted size, for example \DISKD0004 F 262144.
                                string volumeEntry = string.Format("\\{0} F {1}", newDiskFileName, _dbSize * 1024 / 8);
                                _volumeInfWriter.Write(path, volumeEntry);
                                Log.Info(MethodBase.GetCurrentMethod().Name, " volume.inf wrote successfully.");
                            }
                        }
                        else
                        {
                            ErrorDuringAddVolume = true;
                        }

                        process.Close();
                        process.Dispose();
                    }
                }
            }
            catch(Exception ex)
            {
                ErrorDuringAddVolume = true;
                Log.Error("AddVolumeMaxDBBackgroundWorker_DoWork", "Exception occured: " + ex.Message + " " + ex.StackTrace);
            }
        }

        private void AddVolumeMaxDBBackgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread once DoWork returns, whatever the outcome; the result reaches
            // the caller only through ErrorDuringAddVolume.
            Visible = false;
            Close();
        }

        /// <summary>
        /// The buttons are hidden before the worker starts, so it cannot be started twice. With
        /// ControlBox off, the form can then close only when the worker completes.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            okButton.Visible = false;
            cancelButton.Visible = false;
            progressBar1.Visible = true;
            progressBar1.MarqueeAnimationSpeed = 10;
            addVolumeMaxDBBackgroundWorker.RunWorkerAsync();
            label1.Text = Resource1.DB_Performing_AddVolume;
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Cancel = true;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PerformMaxDBAddVolume));
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.addVolumeMaxDBBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = false;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // addVolumeMaxDBBackgroundWorker
            // 
            this.addVolumeMaxDBBackgroundWorker.WorkerReportsProgress = true;
            // 
            // PerformMaxDBAddVolume
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(78)))), ((int)(((byte)(85)))));
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label1);
            this.ForeColor = System.Drawing.Color.Silver;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PerformMaxDBAddVolume";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }
    }
}

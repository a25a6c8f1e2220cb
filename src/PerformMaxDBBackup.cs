/*
 * Confirms with the user, then asks the entity agent of the installation identified by
 * VmsAdministration.InstallationGuid to write a zipped database backup, running that call on a
 * BackgroundWorker. Meanwhile a marquee bar runs, and a one-second UI timer advances an
 * elapsed-seconds counter that is shown in the label. The completion handler stops the timer and
 * closes the form. The outcome stays in the public ErrorDuringBackup and Cancel fields.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using SolneDor.Base;
using SolneDor.BusinessLogic;
using TextResources = SolneDor.TextResources;

namespace AdministrationTool
{
  public class PerformMaxDBBackup : Form
  {
    /// <summary>
    /// Starts as true, so any path that never reaches the success branch reports failure. This
    /// includes the early return when SolneDorDB or dbmcli.exe is missing.
    /// </summary>
    public bool ErrorDuringBackup = true;
    private static readonly ILogger Log = LoggerFactory.GetLogger(typeof (PerformMaxDBBackup));
    /// <summary>
    /// Windows Forms timer, so Tick runs on the UI thread and may set label1 directly.
    /// OkButton_Click starts it, and it is stopped only when the worker completes.
    /// </summary>
    private readonly Timer _runtimeTimer = new Timer();
    /// <summary>
    /// Whole seconds since OK was pressed. It is never reset, because the OK button is hidden after
    /// the first press, so each form runs at most one backup.
    /// </summary>
    private long _runtime;
    public bool Cancel;
    public string TempDir = FileUtils.CombinePath(Environment.GetEnvironmentVariable("SolneDorDB"),
                                                  "backup", "temp");

    public PerformMaxDBBackup()
    {
      this.InitializeComponent();
      this._runtimeTimer.Interval = 1000;
      this._runtimeTimer.Tick += this.RuntimeTimerOnTick;
      this.Text = TextResources.Resource1.AdminTool_BackupDBButton;
      this.label1.Text = TextResources.Resource1.AdminTool_BackupDB_Information;
      this.okButton.Text = TextResources.Resource1.ButtonOK;
      this.cancelButton.Text = TextResources.Resource1.ButtonCancel;
      this.backupMaxDBBackgroundWorker.DoWork += this.BackupMaxDBBackgroundWorker_DoWork;
      this.backupMaxDBBackgroundWorker.RunWorkerCompleted += this.BackupMaxDBBackgroundWorker_RunWorkerCompleted;
    }

    private void RuntimeTimerOnTick(object sender, EventArgs e)
    {
      this._runtime++;
      this.SetLabel();
    }

    /// <summary>
    /// Runs on a worker thread and touches no controls. Every exception is caught and logged here,
    /// so ErrorDuringBackup is the worker's only output.
    /// </summary>
    private void BackupMaxDBBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        string dbPath = Environment.GetEnvironmentVariable("SolneDorDB");

        // dbmcli.exe is only checked for here and is never run by this form. This early return
        // logs nothing.
        if (string.IsNullOrEmpty(dbPath) || !File.Exists(FileUtils.CombinePath(dbPath, "programs", "pgm", "dbmcli.exe")))
        {
          return;
        }

        // Pattern is SeeTec_M_YYYYMMDD.HHMM.zip in local time, zero-padded, from one clock reading.
        // Two backups started in the same minute get the same name.
        DateTime now = DateTime.Now;
        string zipFileName =
          "SeeTec_M_" + now.Year.ToString("0000") + now.Month.ToString("00") +
          now.Day.ToString("00") + "." + now.Hour.ToString("00") + now.Minute.ToString("00") +
          ".zip";
        // 86400 seconds allows the backup up to 24 hours. The archive goes into the backup folder
        // under SolneDorDB.
        Error error = InstallationManager.GetInstance().GetInstallation(VmsAdministration.InstallationGuid).EntityAgent.StartBackup(FileUtils.CombinePath(Environment.GetEnvironmentVariable("SolneDorDB"),
                                       "backup"), zipFileName, true, VmsTimeout.FromSeconds(86400));
        // Any result other than Error.OK is logged with its value and counts as failure.
        if (error != Error.OK)
        {
          Log.Error(nameof(BackupMaxDBBackgroundWorker_DoWork), " Error during backup. Error: " + error);
          this.ErrorDuringBackup = true;
        }
        else
        {
          this.ErrorDuringBackup = false;
        }
      }
      catch (Exception ex)
      {
        Log.Error(nameof(BackupMaxDBBackgroundWorker_DoWork), " Exception occured. " + ex.Message + " " + ex.StackTrace);
        this.ErrorDuringBackup = true;
      }
    }

    /// <summary>
    /// Runs on the UI thread after DoWork returns, whatever the result, so the form closes on
    /// success and on failure alike.
    /// </summary>
    private void BackupMaxDBBackgroundWorker_RunWorkerCompleted(object sender,
                                                                RunWorkerCompletedEventArgs e)
    {
      this._runtimeTimer.Stop();
      this.Visible = false;
      this.Close();
    }

    /// <summary>
    /// Hides both buttons so the backup cannot start twice or be cancelled mid-run. SetLabel runs
    /// before the timer starts, so zero elapsed time shows at once rather than after the first
    /// tick.
    /// </summary>
    private void OkButton_Click(object sender, EventArgs e)
    {
      this.okButton.Visible = false;
      this.cancelButton.Visible = false;
      this.progressBar1.Visible = true;
      this.progressBar1.MarqueeAnimationSpeed = 10;
      this.backupMaxDBBackgroundWorker.RunWorkerAsync();
      this.SetLabel();
      this._runtimeTimer.Start();
    }

    /// <summary>
    /// Passes the elapsed seconds as a TimeSpan to the resource format string. For example, 125
    /// seconds becomes 00:02:05.
    /// </summary>
    private void SetLabel()
    {
      this.label1.Text = string.Format(TextResources.Resource1.DB_Performing_Backup, TimeSpan.FromSeconds(this._runtime));
    }

    /// <summary>
    /// Closes without starting the worker, so ErrorDuringBackup keeps its initial true.
    /// </summary>
    private void CancelButton_Click(object sender, EventArgs e)
    {
      this.Cancel = true;
      this.Close();
    }


    #region Windows Form Designer generated code

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(PerformMaxDBBackup));
      this.label1 = new System.Windows.Forms.Label();
      this.progressBar1 = new System.Windows.Forms.ProgressBar();
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.backupMaxDBBackgroundWorker = new System.ComponentModel.BackgroundWorker();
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
      // backupMaxDBBackgroundWorker
      // 
      this.backupMaxDBBackgroundWorker.WorkerReportsProgress = true;
      // 
      // PerformMaxDBBackup
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      resources.ApplyResources(this, "$this");
      this.BackColor = System.Drawing.Color.FromArgb(75, 78, 85);
      this.ControlBox = false;
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.progressBar1);
      this.Controls.Add(this.label1);
      this.ForeColor = System.Drawing.Color.Silver;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "PerformMaxDBBackup";
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);

    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ProgressBar progressBar1;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.ComponentModel.BackgroundWorker backupMaxDBBackgroundWorker;

    #endregion
  }
}

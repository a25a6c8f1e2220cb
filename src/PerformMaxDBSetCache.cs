/*
 * Confirms with the user, then runs dbmcli once on a BackgroundWorker with param_directput to
 * store a new CACHE_SIZE computed from the size given to the constructor. ErrorDuringSetCache
 * starts true and becomes false only on exit code 0. The completion handler closes the form
 * whatever the outcome. Cancel is set when the dialog is dismissed without running anything.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using SolneDor.Base;
using TextResources = SolneDor.TextResources;

namespace AdministrationTool
{
  public class PerformMaxDBSetCache : Form
  {
    public bool ErrorDuringSetCache = true;
    private static readonly ILogger Log = LoggerFactory.GetLogger(typeof (PerformMaxDBSetCache));
    public bool Cancel;
    public string TempDir = FileUtils.CombinePath(Environment.GetEnvironmentVariable("SolneDorDB"));
    /// <summary>
    /// Size given by the caller; the success log reports it in MB.
    /// </summary>
    private long _cacheSize;

    public PerformMaxDBSetCache(long size)
    {
      this.InitializeComponent();
      this.Text = TextResources.Resource1.AdminTool_Adjust_Cache_Size;
      this.label1.Text = TextResources.Resource1.AdminTool_Adjust_Cache_Information;
      this._cacheSize = size;
      this.okButton.Text = TextResources.Resource1.ButtonOK;
      this.cancelButton.Text = TextResources.Resource1.ButtonCancel;
      this.setCacheMaxDBBackgroundWorker.DoWork += this.SetCacheMaxDBBackgroundWorker_DoWork;
      this.setCacheMaxDBBackgroundWorker.RunWorkerCompleted += this.SetCacheMaxDBBackgroundWorker_RunWorkerCompleted;
    }

    private void SetCacheMaxDBBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        string dbPath = Environment.GetEnvironmentVariable("SolneDorDB");
        // Missing SolneDorDB or dbmcli.exe returns quietly, with no log entry.
        if (string.IsNullOrEmpty(dbPath))
        {
          return;
        }

        string dbmcli = FileUtils.CombinePath(dbPath, "programs", "pgm", "dbmcli.exe");
        if (!File.Exists(dbmcli))
        {
          return;
        }

        // Runs dbmcli directly, with no shell and no console window.
        Process process = new Process
        {
          StartInfo =
          {
            UseShellExecute = false,
            CreateNoWindow = true,
            FileName = dbmcli,
            RedirectStandardOutput = true
          }
        };

        // The value is _cacheSize * 1024 / 8 in long arithmetic with integer division. For
        // example, 512 gives 65536 and 100 gives 12800.
        process.StartInfo.Arguments =
          $"-d SolneDor -u dbm,DBM_PASSWORD_PLACEHOLDER param_directput CACHE_SIZE {this._cacheSize * 1024 / 8}";
        process.Start();
        process.WaitForExit();
        // Only the exit code decides success here.
        if (process.ExitCode == 0)
        {
          this.ErrorDuringSetCache = false;
          Log.Info(
            nameof(SetCacheMaxDBBackgroundWorker_DoWork),
            $" Successfully set new cache size of MaxDB to {this._cacheSize} MB");
        }
        else
        {
          // Any nonzero exit code counts as failure and is logged without the code itself.
          this.ErrorDuringSetCache = true;
          Log.Error(nameof(SetCacheMaxDBBackgroundWorker_DoWork),
                    " Error at setting cache size.");
        }
        process.Close();
        process.Dispose();
      }
      catch (Exception exc)
      {
        Log.Error(nameof(SetCacheMaxDBBackgroundWorker_DoWork),
                  " Exception occured. " + exc.Message + " " + exc.StackTrace);
        this.ErrorDuringSetCache = true;
      }
    }

    /// <summary>
    /// Runs on the UI thread after DoWork returns, success or not, and closes the form.
    /// </summary>
    private void SetCacheMaxDBBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      this.Visible = false;
      this.Close();
    }

    /// <summary>
    /// Hides both buttons so the worker cannot be started twice, then shows the in-progress text.
    /// </summary>
    private void OkButton_Click(object sender, EventArgs e)
    {
      this.okButton.Visible = false;
      this.cancelButton.Visible = false;
      this.progressBar1.Visible = true;
      this.progressBar1.MarqueeAnimationSpeed = 10;
      this.setCacheMaxDBBackgroundWorker.RunWorkerAsync();
      this.label1.Text = TextResources.Resource1.DB_Performing_SetCache;
    }

    /// <summary>
    /// Closes without running dbmcli, so ErrorDuringSetCache stays true.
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
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(PerformMaxDBSetCache));
      this.label1 = new System.Windows.Forms.Label();
      this.progressBar1 = new System.Windows.Forms.ProgressBar();
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.setCacheMaxDBBackgroundWorker = new System.ComponentModel.BackgroundWorker();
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
      this.okButton.BackColor = System.Drawing.Color.FromArgb(60,64,69);
      resources.ApplyResources(this.okButton, "okButton");
      this.okButton.Name = "okButton";
      this.okButton.UseVisualStyleBackColor = true;
      this.okButton.Click += new System.EventHandler(this.OkButton_Click);
      // 
      // cancelButton
      // 
      this.cancelButton.BackColor = System.Drawing.Color.FromArgb(60, 64, 69);
      resources.ApplyResources(this.cancelButton, "cancelButton");
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.UseVisualStyleBackColor = true;
      this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
      // 
      // setCacheMaxDBBackgroundWorker
      // 
      this.setCacheMaxDBBackgroundWorker.WorkerReportsProgress = true;
      // 
      // PerformMaxDBSetCache
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.BackColor = System.Drawing.Color.FromArgb(75,78,85);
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
      this.Name = "PerformMaxDBSetCache";
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);

    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ProgressBar progressBar1;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.ComponentModel.BackgroundWorker setCacheMaxDBBackgroundWorker;
    #endregion
  }
}

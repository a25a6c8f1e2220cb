/*
 * Restores the database from a chosen backup file on a BackgroundWorker after the user confirms. A
 * .zip file is unpacked into a temp folder under SolneDorDB: a split archive's entries are
 * concatenated into one file, while other archives have each entry written separately. The first
 * file found in that folder is then fed to a fixed sequence of dbmcli runs: register it as a
 * medium, recover from it through a command file, delete the medium, set log overwrite, bring the
 * database online, and clear syncID in three tables. Each run must succeed before the next one
 * starts; a failing run disposes the process, deletes the temp folder and returns. The completion
 * handler only closes the form, and the result is left in ErrorDuringRestore.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SolneDor.Base;
using SolneDor.TextResources;
using ICSharpCode.SharpZipLib.Zip;
using SolneDor.BusinessLogic;

namespace AdministrationTool
{
  public class PerformMaxDBRestore : Form
  {
    /// <summary>
    /// Starts true and becomes false only after every dbmcli run through the syncID updates has
    /// succeeded. Every early return either leaves it true or sets it true.
    /// </summary>
    public bool ErrorDuringRestore = true;
    private static ILogger Log = LoggerFactory.GetLogger(typeof (PerformMaxDBRestore));
    public bool Cancel;
    /// <summary>
    /// Shared by the unzip step, the recover step and the cleanup. It is deleted after success and
    /// after any dbmcli failure, but an exception leaves it in place.
    /// </summary>
    public string TempDir = FileUtils.CombinePath(Environment.GetEnvironmentVariable("SolneDorDB"),
                                                  "backup", "temp");
    private string _restoreFile;

    public PerformMaxDBRestore(string restoreFile)
    {
      this.InitializeComponent();
      this._restoreFile = restoreFile;
      this.Text = Resource1.AdminTool_RestoreButton;
      this.label1.Text = Resource1.AdminTool_RestoreDB_Information;
      this.okButton.Text = Resource1.ButtonOK;
      this.cancelButton.Text = Resource1.ButtonCancel;
      this.restoreMaxDBBackgroundWorker.DoWork += this.RestoreMaxDBBackgroundWorker_DoWork;
      this.restoreMaxDBBackgroundWorker.RunWorkerCompleted +=
        this.RestoreMaxDBBackgroundWorker_RunWorkerCompleted;
    }

    private void RestoreMaxDBBackgroundWorker_RunWorkerCompleted(object sender,
                                                                 RunWorkerCompletedEventArgs
                                                                   e)
    {
      this.Visible = false;
      this.Close();
    }

    /// <summary>
    /// Runs on a worker thread. Any exception lands in the catch at the end, which closes the open
    /// streams and marks the restore as failed.
    /// </summary>
    private void RestoreMaxDBBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      bool firstEntryChecked = false;
      bool isSplittedZipFile = false;
      FileStream newFile = null;
      ZipInputStream zipStream = null;
      // 64 KB copy buffer, reused for every entry.
      byte[] data = new byte[65536];
      int bytesRead;

      #region unzip
      try
      {
        string dbPath = Environment.GetEnvironmentVariable("SolneDorDB");

        if (string.IsNullOrEmpty(dbPath))
        {
          Log.Error(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                  "Path to database is null or empty.");
          return;
        }

        string dbmcli = FileUtils.CombinePath(dbPath, "programs", "pgm", "dbmcli.exe");

        if (!File.Exists(dbmcli))
        {
          Log.Error(nameof(RestoreMaxDBBackgroundWorker_DoWork), "dmcli.exe not found.");
          return;
        }

        if (!File.Exists(this._restoreFile))
        {
          Log.Error(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                    "Backup file not found.");
          return;
        }

        // Created when absent so that both the extracted files and recover.param have a place to
        // go.
        if (!Directory.Exists(this.TempDir))
        {
          Log.Info(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                   "Creating temporary folder.");
          Directory.CreateDirectory(this.TempDir);
        }

        // The extension test ignores case, so BACKUP.ZIP is unpacked too. A file without .zip is
        // not copied anywhere; the steps below then restore from whatever files already sit in the
        // temp folder.
        if (this._restoreFile.EndsWith(".zip", true, Thread.CurrentThread.CurrentCulture))
        {
          Log.Info(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                   "Backup file found: " + this._restoreFile);
          zipStream = new ZipInputStream(new FileStream(this._restoreFile, FileMode.Open));
          ZipEntry entry = zipStream.GetNextEntry();
          // GetNextEntry returns null after the last entry. An archive with no entries skips the
          // loop and adds nothing to the temp folder.
          while (entry != null)
          {
            // Only the first entry's extra data is inspected.
            if (!firstEntryChecked)
            {
              Log.Info(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                       "Checking archive if it is a split archive.");
              firstEntryChecked = true;

              // Extra data shorter than four bytes means the archive is unpacked as ordinary
              // files. Otherwise byte 1 below 3 ends the restore as failed, and byte 3 equal to 1
              // selects split handling.
              if (entry.ExtraData != null && entry.ExtraData.Length >= 4)
              {
                if (entry.ExtraData[1] < 3)
                {
                  Log.Error(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                           "entry.ExtraData[1] must be < 3. Actual value: " +
                           entry.ExtraData[1].ToString());
                  this.ErrorDuringRestore = true;
                  zipStream.Close();
                  return;
                }

                if (entry.ExtraData[3] == 1)
                {
                  Log.Info(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                           "Split archive detected.");
                  isSplittedZipFile = true;
                  FileInfo info = new FileInfo(this._restoreFile);
                  // Drops the last four characters, which are the .zip already checked above. For
                  // example, backup.zip becomes a file named backup in the temp folder.
                  var name = info.Name.Substring(0, info.Name.Length - 4);
                  // Every entry of a split archive is concatenated into this one file. A file
                  // already present with that name, such as one left by a failed run, is replaced.
                  newFile = new FileStream(FileUtils.CombinePath(this.TempDir, name),
                                           FileMode.Create);
                }
              }
            }
            #region Splitted zip attachment
            // For a split archive every entry, the first one included, is appended in archive
            // order to the one newFile opened above. Read returns 0 at the end of the current
            // entry, not at the end of the archive.
            if (isSplittedZipFile)
            {
              Log.Info(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                       "Unzipping split archive.");
              while ((bytesRead = zipStream.Read(data, 0, data.Length)) > 0)
              {
                newFile.Write(data, 0, bytesRead);
              }
            }
            #endregion
            #region Normal zip backup file
            else
            {
              Log.Info(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                       "Unzipping archive.");
              // GetEntryPath rejects names that resolve outside the temp folder, and
              // FileMode.Create overwrites a file of the same name. An entry inside a subfolder
              // that does not exist yet makes this constructor throw, which ends the restore in
              // the catch.
              newFile = new FileStream(this.GetEntryPath(entry.Name),
                                       FileMode.Create);
              while ((bytesRead = zipStream.Read(data, 0, data.Length)) > 0)
              {
                newFile.Write(data, 0, bytesRead);
              }

              newFile.Flush();
              newFile.Close();
            }
            #endregion
            entry = zipStream.GetNextEntry();
          }

          // The split output file stays open across all entries and is closed only here, after the
          // loop.
          if (isSplittedZipFile)
          {
            newFile.Flush();
            newFile.Close();
          }

          zipStream.Close();

          Log.Info(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                   "Successfully unzipped backup file.");
        }


        #endregion

        #region run maxdb recover
        #region set backup medium
        //get backup files from temp folder
        var backupFiles = Directory.GetFiles(this.TempDir, "*", SearchOption.TopDirectoryOnly);

        //create recover param file

        StreamWriter recoverParamFile = File.CreateText(FileUtils.CombinePath(this.TempDir, "recover.param"));
        // The folder is listed before recover.param is created, so on a clean folder the param
        // file is not among backupFiles. These lines are the dbmcli commands that the recover step
        // below runs in one session through -i, ending with activation from medium completeF.
        recoverParamFile.WriteLine("db_offline");
        recoverParamFile.WriteLine("db_admin");
        recoverParamFile.WriteLine("db_connect");
        recoverParamFile.WriteLine("db_activate recover completeF data");
        recoverParamFile.Flush();
        recoverParamFile.Close();

        //start Database Manager and add backup medium
        Process process = new Process();
        process.StartInfo.UseShellExecute = false;
        process.StartInfo.CreateNoWindow = true;
        process.StartInfo.FileName = dbmcli;
        // Takes the first file the listing returned. An empty temp folder makes this index throw,
        // and the catch marks the restore as failed. With several files, which one is picked
        // depends on the order Directory.GetFiles returns.
        var backupFilePath = backupFiles[0];
        // Registers that file as medium completeF, the name used later by recover.param and by
        // medium_delete.
        process.StartInfo.Arguments = "-d SolneDor -u dbm,DBM_PASSWORD_PLACEHOLDER medium_put completeF \"" +
                                      backupFilePath + "\"" + " FILE DATA 0 8 YES";

        // This one Process object is restarted for every dbmcli call. Its StartInfo keeps the
        // settings made above, and only Arguments changes between calls.
        process.Start();
        process.WaitForExit();

        if (process.ExitCode == 0)
        {
          Log.Info(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                   " Successfully set medium for backup.");
        }
        else
        {
          // HidePassword masks both credentials before the argument string reaches the log.
          Log.Error(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                    "Following error occurred: " + process.ExitCode +
                    " with arguments: " + this.HidePassword(process.StartInfo.Arguments));
          this.ErrorDuringRestore = true;
          this.CloseProcessAndDeleteTempDir(process);
          return;
        }

        #endregion


        #region recover maxDB

        // -i runs the commands from recover.param. That file was flushed and closed above, before
        // any dbmcli call.
        process.StartInfo.Arguments = "-d SolneDor -u dbm,DBM_PASSWORD_PLACEHOLDER -uUTL -i \"" +
          FileUtils.CombinePath(TempDir, "recover.param") + "\"";
        process.Start();
        process.WaitForExit();

        if (process.ExitCode == 0)
        {
          Log.Info(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                   " Successfully restore backup to MaxDB.");
        }
        else
        {
          Log.Error(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                    "Error while restoring backup to MaxDB. Following error occurred: " +
                    process.ExitCode + " with arguments: " +
                    this.HidePassword(process.StartInfo.Arguments));
          this.CloseProcessAndDeleteTempDir(process);
          this.ErrorDuringRestore = true;
          return;
        }
        #endregion

        #region delete medium


        // A failure from here on returns without setting ErrorDuringRestore, which is still true
        // from its initial value, so the restore is reported as failed.
        process.StartInfo.Arguments = "-d SolneDor -u dbm,DBM_PASSWORD_PLACEHOLDER medium_delete completeF";

        process.Start();
        process.WaitForExit();

        if (process.ExitCode == 0)
        {
          Log.Info(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                   " Successfully delete medium for MaxDB.");
        }
        else
        {
          Log.Error(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                    "Error while deleting medium for MaxDB. Following error occurred: " +
                    process.ExitCode + " with arguments: " +
                    this.HidePassword(process.StartInfo.Arguments));
          this.CloseProcessAndDeleteTempDir(process);
          return;
        }
        #endregion

        #region set Log rights
        // Runs only after recovery and medium removal have both succeeded.
        process.StartInfo.Arguments = "-d SolneDor -u dbm,DBM_PASSWORD_PLACEHOLDER util_execute SET LOG AUTO OVERWRITE ON";
        process.Start();
        process.WaitForExit();

        if (process.ExitCode == 0)
        {
          //fine
        }
        else
        {
          Log.Error(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                    "Following error occured: " + process.ExitCode + " with arguments: " +
                    this.HidePassword(process.StartInfo.Arguments));
          this.CloseProcessAndDeleteTempDir(process);
          return;
        }
        #endregion

        #region Mark the database as online
        process.StartInfo.Arguments = "-d SolneDor -u dbm,DBM_PASSWORD_PLACEHOLDER db_online";
        process.Start();
        process.WaitForExit();

        if (process.ExitCode == 0)
        {
          //fine
        }
        else
        {
          Log.Error(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                    "Error setting MaxDB to online. Following error occurred: " +
                    process.ExitCode + " with arguments: " +
                    this.HidePassword(process.StartInfo.Arguments));
          this.CloseProcessAndDeleteTempDir(process);
          return;
        }

        Log.Info(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                 " Successfully set MaxDB to online.");
        #endregion

        #region set sync id of s_entity to null

        // Set once and kept for the remaining three calls. ReadToEnd comes before WaitForExit, so
        // a full output pipe cannot block the child while this thread waits for it to exit.
        process.StartInfo.RedirectStandardOutput = true;

        process.StartInfo.Arguments =
          "-d SolneDor -u dbm,DBM_PASSWORD_PLACEHOLDER -uSQL dba,DBA_PASSWORD_PLACEHOLDER sql_execute update s_entity set syncID=null";
        process.Start();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();

        // The step fails only when the exit code is nonzero and the output contains none of the
        // listed texts. For example, exit code 1 with output containing 100,Row not found passes,
        // and so does a database without the syncID column.
        if (process.ExitCode != 0 && !output.Contains("OK") &&
            !output.Contains("100,Row not found") &&
            !output.Contains("-4005,Unknown column name:SYNCID"))
        {
          Log.Error(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                    " Couldn't set syncID in s_entity to NULL. Following error occurred: " +
                    process.ExitCode);
          this.CloseProcessAndDeleteTempDir(process);
          return;
        }

        //set syncID of s_blob to null

        process.StartInfo.Arguments =
          "-d SolneDor -u dbm,DBM_PASSWORD_PLACEHOLDER -uSQL dba,DBA_PASSWORD_PLACEHOLDER sql_execute update s_blob set syncID=null";
        process.Start();
        output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();

        if (process.ExitCode != 0 && !output.Contains("OK") &&
            !output.Contains("100,Row not found") &&
            !output.Contains("-4005,Unknown column name:SYNCID"))
        {
          Log.Error(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                    " Couldn't set syncID in s_blob to NULL. Following error occurred: " +
                    process.ExitCode);
          this.CloseProcessAndDeleteTempDir(process);
          return;
        }


        #endregion

        #region set syncID of s_password to null

        process.StartInfo.Arguments =
          "-d SolneDor -u dbm,DBM_PASSWORD_PLACEHOLDER -uSQL dba,DBA_PASSWORD_PLACEHOLDER sql_execute update s_password set syncID=null";
        process.Start();
        output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();

        // Besides the texts accepted for the other two tables, this check also accepts a database
        // that has no s_password table.
        if (process.ExitCode != 0 && !output.Contains("OK") &&
            !output.Contains("100,Row not found") &&
            !output.Contains("-4005,Unknown column name:SYNCID") &&
            !output.Contains("-4004,Unknown table name:S_PASSWORD"))
        {
          Log.Error(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                    " Couldn't set syncID in s_password to NULL. Following error occurred: " +
                    process.ExitCode);
          this.CloseProcessAndDeleteTempDir(process);
          return;
        }


        #endregion

        Log.Info(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                 " Successfully set syncIDs to NULL.");

        // Disposed here on the success path; the failure branches dispose it through
        // CloseProcessAndDeleteTempDir.
        process.Close();
        process.Dispose();
        // Set before the temp folder is deleted. An exception from Directory.Delete still sets it
        // back to true in the catch.
        this.ErrorDuringRestore = false;
        #endregion

        #region delete temporary folder
        if (Directory.Exists(this.TempDir))
        {
          Log.Info(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                   "Deleting temporary folder.");
          Directory.Delete(this.TempDir, true);
        }
        #endregion
      }

      catch (Exception exc)
      {
        // Either stream may still be null if the exception came before it was opened, and ?. skips
        // those.
        newFile?.Close();
        zipStream?.Close();
        this.ErrorDuringRestore = true;
        Log.Error(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                  " Exception occured. " + exc.Message + " " + exc.StackTrace);
      }
    }

    /// <summary>
    /// Returns the combined path unchanged once its full form is known to lie under the temp
    /// folder. The base gets exactly one trailing separator, so a sibling folder such as temp2
    /// cannot pass the prefix test against temp. An entry named ../x resolves to the parent folder
    /// and throws. The comparison ignores case.
    /// </summary>
    private string GetEntryPath(string entryName)
    {
      string entryPath = FileUtils.CombinePath(this.TempDir, entryName);
      string baseDir = Path.GetFullPath(this.TempDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) +
                       Path.DirectorySeparatorChar;
      string fullPath = Path.GetFullPath(entryPath);
      if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
      {
        throw new InvalidDataException("Archive entry lies outside the temporary folder: " + entryName);
      }

      return entryPath;
    }

    /// <summary>
    /// Called by every dbmcli failure branch. It disposes the shared Process and removes the temp
    /// folder, including the extracted files and recover.param, but leaves ErrorDuringRestore to
    /// the caller.
    /// </summary>
    private void CloseProcessAndDeleteTempDir(Process process)
    {
      process.Close();
      process.Dispose();
      if (Directory.Exists(this.TempDir))
      {
        Log.Info(nameof(RestoreMaxDBBackgroundWorker_DoWork),
                 "Deleting temporary folder.");
        Directory.Delete(this.TempDir, true);
      }
    }

      /// <summary>
      /// Hides both buttons so the restore cannot start twice, then starts the worker. The label
      /// gets fixed text, with no elapsed-time counter.
      /// </summary>
      private void OkButton_Click(object sender, EventArgs e)
      {
          this.okButton.Visible = false;
          this.cancelButton.Visible = false;
          this.progressBar1.Visible = true;
          this.progressBar1.MarqueeAnimationSpeed = 10;
          this.restoreMaxDBBackgroundWorker.RunWorkerAsync();
          this.label1.Text = Resource1.DB_Performing_Restore;
      }

      /// <summary>
      /// Closes without starting the worker, so ErrorDuringRestore keeps its initial true.
      /// </summary>
      private void CancelButton_Click(object sender, EventArgs e)
      {
          this.Cancel = true;
          this.Close();
      }

      /// <summary>
      /// Null passes through as null. Otherwise both credential tokens are replaced with five
      /// asterisks wherever they occur.
      /// </summary>
      private string HidePassword(String arguments)
      {
          if (arguments == null)
          {
              return null;
          }

          return arguments.Replace("DBA_PASSWORD_PLACEHOLDER", "*****").Replace("DBM_PASSWORD_PLACEHOLDER", "*****");
      }

      #region Windows Form Designer generated code

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      protected override void
        Dispose(bool disposing)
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
          var resources = new System.ComponentModel.ComponentResourceManager(typeof(PerformMaxDBRestore));
          this.restoreMaxDBBackgroundWorker = new System.ComponentModel.BackgroundWorker();
          this.progressBar1 = new System.Windows.Forms.ProgressBar();
          this.okButton = new System.Windows.Forms.Button();
          this.cancelButton = new System.Windows.Forms.Button();
          this.label1 = new System.Windows.Forms.Label();
          this.SuspendLayout();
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
          // label1
          // 
          resources.ApplyResources(this.label1, "label1");
          this.label1.Name = "label1";
          // 
          // PerformMaxDBRestore
          // 
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
          this.BackColor = System.Drawing.Color.FromArgb(75,78,85);
          resources.ApplyResources(this, "$this");
          this.ControlBox = false;
          this.Controls.Add(this.cancelButton);
          this.Controls.Add(this.okButton);
          this.Controls.Add(this.progressBar1);
          this.Controls.Add(this.label1);
          this.ForeColor =System.Drawing.Color.Silver;
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
          this.MaximizeBox = false;
          this.MinimizeBox = false;
          this.Name = "PerformMaxDBRestore";
          this.ShowIcon = false;
          this.ShowInTaskbar = false;
          this.ResumeLayout(false);

      }

      #endregion

      private System.ComponentModel.IContainer components;
      private System.ComponentModel.BackgroundWorker restoreMaxDBBackgroundWorker;
      private System.Windows.Forms.ProgressBar progressBar1;
      private System.Windows.Forms.Button okButton;
      private System.Windows.Forms.Button cancelButton;
      private System.Windows.Forms.Label label1;
  }
}

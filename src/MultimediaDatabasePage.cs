/*
 * Edits the list of storage zones for the multimedia database and the network credentials used
 * with it. The public Zones list is the model: SetZones loads a copy of a caller's list, the Add,
 * Edit and Remove handlers change it, and each change redraws the list view and raises
 * MultimediaDatabasePageChangedHandler with the state of the authorization check box. Before a
 * zone is added or resized, the free space on the fixed drive holding its folder is compared with
 * the requested limit. Edit and Remove act on the single selected row, found by matching its first
 * column against zone paths. The row selection decides which buttons are enabled.
 */
using AdministrationTool.Configuration;

using SolneDor.Base;
using SolneDor.BusinessLogic;
using SolneDor.TextResources;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace AdministrationTool
{
    public class MultimediaDatabasePage : UserControl
    {
        private IContainer components;
        private GroupBox zonesGroupBox;
        private Button removeZoneButton;
        private Button addZoneButton;
        private FolderBrowserDialog folderBrowserDialog1;
        private Button editZoneButton;
        private GroupBox userGroupBox;
        public CheckBox userPasswordCheckBox;
        public TextBox passwordTextBox;
        private Label passwordLabel;
        public TextBox userTextBox;
        private Label userLabel;
        public Button checkUserButton;
        private ListView zoneListView;
        private ColumnHeader pathColumnHeader;
        private ColumnHeader sizeColumnHeader;
        private Label label1;
        private Label label2;
        /// <summary>
        /// Working set of zones, matched to list rows by Path. Paths are compared with
        /// string.Equals, so the match is case-sensitive, and two paths that differ only in case
        /// count as different zones.
        /// </summary>
        public List<Zone> Zones = new List<Zone>();

        /// <summary>
        /// Raised after every zone change and every credential edit, carrying
        /// userPasswordCheckBox.Checked; a subscriber is not told which field changed.
        /// </summary>
        public event MultimediaDatabasePageChanged MultimediaDatabasePageChangedHandler;

        /// <summary>
        /// InitializeComponent must run first: the Resource1 texts set here replace the text the
        /// designer resources applied to each control.
        /// </summary>
        public MultimediaDatabasePage()
        {
            InitializeComponent();
            zonesGroupBox.Text = Resource1.AdminTool_Zones;
            editZoneButton.Text = Resource1.Edit_Zone;
            addZoneButton.Text = Resource1.Add_Zone;
            removeZoneButton.Text = Resource1.AdminTool_Remove_Zone;
            userGroupBox.Text = Resource1.AdminTool_Network_Authorization;
            label1.Text = Resource1.AdminTool_Network_Authorization_Information;
            label2.Text = Resource1.AdminTool_Network_Authorization_Hint;
            userPasswordCheckBox.Text = Resource1.AdminTool_Require_Authorization;
            checkUserButton.Text = Resource1.AdminTool_Check;
            pathColumnHeader.Text = Resource1.AdminTool_Path;
            sizeColumnHeader.Text = Resource1.AdminTool_Size_GB;
            userLabel.Text = Resource1.UserWithColon;
            passwordLabel.Text = Resource1.PasswordWithColon;
            
            // Edit and Remove both read SelectedItems[0], so they stay off until
            // ZoneListView_SelectedIndexChanged sees a selection.
            editZoneButton.Enabled = false;
            removeZoneButton.Enabled = false;
        }

        /// <summary>
        /// Fills Zones with new Zone objects holding the same MaxSize, Path and Type, so this page
        /// never shares the caller's instances. It then rebuilds the list view the same way
        /// UpdateZoneGroupBox does.
        /// </summary>
        public void SetZones(List<Zone> zones)
        {
            Zones.Clear();
            foreach (Zone z in zones)
            {
                Zone zone = new Zone();
                zone.MaxSize = z.MaxSize;
                zone.Path = z.Path;
                zone.Type = z.Type;
                Zones.Add(zone);
            }
            zoneListView.Items.Clear();
            editZoneButton.Enabled = false;
            removeZoneButton.Enabled = false;
            foreach (Zone z in Zones)
            {
                string size;
                // -1 marks an automatic size limit and is shown as the localized Automatic text
                // instead of a number.
                if (z.MaxSize == -1)
                {
                    size = Resource1.Automatic;
                }
                else
                {
                    // Bytes become whole gigabytes by integer division, which drops any fraction:
                    // 5368709120 shows as 5, and 1610612736 (1.5 GiB) shows as 1.
                    size = (z.MaxSize / 1024 / 1024 / 1024).ToString();
                }
                zoneListView.Items.Add(new ListViewItem(new string[] {z.Path, size}));
            }
            // With a single zone Remove stays off; ZoneListView_SelectedIndexChanged also enables
            // it only while more than one zone exists, so the last zone cannot be removed from
            // this page.
            if (zones.Count == 1)
            {
                removeZoneButton.Enabled = false;
            }
        }

        /// <summary>
        /// Redraws the list view from Zones after an add, edit or remove. Clearing the items also
        /// drops the selection, so Edit and Remove stay disabled until the user picks a row again.
        /// </summary>
        private void UpdateZoneGroupBox()
        {
            zoneListView.Items.Clear();
            editZoneButton.Enabled = false;
            removeZoneButton.Enabled = false;
            foreach (Zone z in Zones)
            {
                string size;
                if (z.MaxSize == -1)
                {
                    size = Resource1.Automatic;
                }
                else
                {
                    size = (z.MaxSize / 1024 / 1024 / 1024).ToString();
                }
                zoneListView.Items.Add(new ListViewItem(new string[] {z.Path, size}));
            }
            if(Zones.Count == 0)
            {
                zoneListView.Items.Clear();
            }
        }

        /// <summary>
        /// Returns false only when the first ready fixed drive whose root prefixes the zone's full
        /// path has less free space than MaxSize. A MaxSize of -1 always passes, because free space
        /// is never below -1. A path on no matching drive, such as a network share, also passes.
        /// Any exception shows a warning to check the size manually and returns true.
        /// </summary>
        private bool CheckZoneSizes(Zone zoneToBeAdded)
        {
            bool enoughSpace = true;
            try
            {
                DirectoryInfo zoneDirectoryInfo;
                // Paths starting with ../data are measured against the installation directory, so
                // the drive of the installed program is the one checked.
                if (zoneToBeAdded.Path.StartsWith("../data"))
                {
                    zoneDirectoryInfo = new DirectoryInfo(Path.GetFullPath(EnvironmentUtils.GetInstallationDirectory()));
                }
                else
                {
                    zoneDirectoryInfo = new DirectoryInfo(Path.GetFullPath(zoneToBeAdded.Path));
                }
                DriveInfo[] drives = DriveInfo.GetDrives();
                foreach (DriveInfo drive in drives)
                {
                    // The prefix test is case-insensitive: C:\Zones\A, lowercased, starts with
                    // c:\, the lowercased drive name. Only ready fixed drives can match, and the
                    // loop stops at the first one that does.
                    if (zoneDirectoryInfo.FullName.ToLower().StartsWith(drive.Name.ToLower()) && drive.IsReady && drive.DriveType == DriveType.Fixed)
                    {
                        if (drive.AvailableFreeSpace < zoneToBeAdded.MaxSize)
                        {
                            enoughSpace = false;
                        }
                        break;
                    }
                }
            }
            catch
            {
                MessageBox.Show(Resource1.Zone_Dialog_Warning_Check_Size_Manually, Resource1.Common_Caption_Warn, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return enoughSpace;
        }

        /// <summary>
        /// Space check for an edited zone. With the path unchanged, it sums the files already
        /// stored there and requires free space only for the growth: old limit 10 GiB, new limit 20
        /// GiB and 8 GiB stored needs 12 GiB free. With a changed path, the new folder is checked
        /// like a new zone and imageLost is always set, so the caller asks the user before
        /// applying.
        /// </summary>
        private bool CheckZoneSizeOfExistingZone(Zone zoneToBeAdded, Zone zoneToBeChanged, out bool imageLost)
        {
            bool enoughSpace = true;
            imageLost = false;
            // Exact, case-sensitive comparison, so only an identical path string takes the
            // measuring branch.
            if (zoneToBeAdded.Path.Equals(zoneToBeChanged.Path))
            {
                WaitDialog waitDialog = new WaitDialog();
                try
                {
                    bool changingDataZone = false;
                    DirectoryInfo zoneDirectoryInfo;
                    if (zoneToBeAdded.Path.StartsWith("../data"))
                    {
                        zoneDirectoryInfo = new DirectoryInfo(Path.GetFullPath(EnvironmentUtils.GetInstallationDirectory()));
                        changingDataZone = true;
                    }
                    else
                    {
                        zoneDirectoryInfo = new DirectoryInfo(Path.GetFullPath(zoneToBeAdded.Path));
                    }
                    // If the folder does not exist, nothing is measured and the method returns
                    // true with imageLost false.
                    if (zoneDirectoryInfo.Exists)
                    {
                        waitDialog.StartPosition = FormStartPosition.CenterParent;
                        waitDialog.Show(this);
                        string[] list;
                        if (changingDataZone)
                        {
                            // For the data zone, the stored files are read from re\md\mds\data
                            // under the installation directory and not from the zone path itself.
                            list = Directory.GetFiles(FileUtils.CombinePath(EnvironmentUtils.GetInstallationDirectory(), "re\\md\\mds\\data"), "*.*", SearchOption.AllDirectories);
                        }
                        else
                        {
                            list = Directory.GetFiles(zoneToBeChanged.Path, "*.*", SearchOption.AllDirectories);
                        }
                        long size = 0;
                        foreach (string file in list)
                        {
                            // Pumps the message loop between files, so the wait dialog keeps
                            // painting while a large tree is walked on the UI thread.
                            Application.DoEvents();
                            FileInfo fileInfo = new FileInfo(file);
                            size += fileInfo.Length;
                        }
                        // Keeps the wait dialog up for about 2.5 seconds more (1250 passes of 2
                        // ms, plus message handling) after summing, even for an empty folder.
                        for (int i =0;i < 1250;i++)
                        {
                            Thread.Sleep(2);
                            Application.DoEvents();
                        }
                        waitDialog.Hide();
                        waitDialog.Close();
                        DriveInfo[] drives = DriveInfo.GetDrives();
                        foreach (DriveInfo drive in drives)
                        {
                            // Unlike CheckZoneSizes, this loop stops at the first drive whose name
                            // prefixes the path even when that drive is not ready or not fixed; no
                            // check then runs and the result stays true.
                            if (zoneDirectoryInfo.FullName.ToLower().StartsWith(drive.Name.ToLower()))
                            {
                                if (drive.IsReady && drive.DriveType == DriveType.Fixed)
                                {
                                    // Growing past the old limit, or leaving automatic (-1), takes
                                    // this branch: a 5 GiB limit on an automatic zone with 2 GiB
                                    // stored needs 3 GiB free.
                                    if (zoneToBeAdded.MaxSize > zoneToBeChanged.MaxSize)
                                    {
                                        if (drive.AvailableFreeSpace < (zoneToBeAdded.MaxSize - size))
                                        {
                                            enoughSpace = false;
                                        }
                                    }
                                    else if (zoneToBeAdded.MaxSize > size)
                                    {
                                        // Reached when the new limit does not exceed the old one
                                        // but is still above the stored data: old 10 GiB, new 6
                                        // GiB and 4 GiB stored requires 2 GiB free.
                                        if (drive.AvailableFreeSpace < (zoneToBeAdded.MaxSize - size))
                                        {
                                            enoughSpace = false;
                                        }
                                    }
                                    else if (zoneToBeAdded.MaxSize != -1)
                                    {
                                        // The new limit is at or below the stored data, so there
                                        // is no space check; the caller warns that recordings will
                                        // be lost instead. Automatic size (-1) loses nothing.
                                        imageLost = true;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
                catch
                {
                    // On any failure, such as an unreadable file, the user is warned to check the
                    // size manually, enoughSpace stays true and imageLost keeps the value set so
                    // far. The finally block disposes the wait dialog whether or not it was shown.
                    MessageBox.Show(Resource1.Zone_Dialog_Warning_Check_Size_Manually, Resource1.Common_Caption_Warn, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                finally
                {
                    waitDialog.Dispose();
                }
            }
            else
            {
                // A changed path is checked as a new zone, and imageLost is reported true in every
                // case, so the caller asks for confirmation.
                enoughSpace = CheckZoneSizes(zoneToBeAdded);
                imageLost = true;
            }

            return enoughSpace;
        }

        /// <summary>
        /// Opens the zone dialog modally and, on OK, adds a standard zone if the path is new and
        /// the space check passes. On a duplicate path or lack of space it reopens itself by a
        /// recursive call, so each retry nests one more call, and the outer dialog is disposed only
        /// after the inner calls return.
        /// </summary>
        private void AddZoneButton_Click(object sender, EventArgs e)
        {
            
            AddZoneDialog zoneDialog = new AddZoneDialog();
            zoneDialog.StartPosition = FormStartPosition.CenterParent;
            zoneDialog.Text = Resource1.Add_Zone;
            zoneDialog.ShowDialog();
            if (zoneDialog.Ok)
            {
                bool zoneOnPath = false;
                foreach (Zone zone in Zones)
                {
                    // Exact string match against existing paths; the same folder typed with
                    // different case or with a trailing separator is not caught here.
                    if (zone.Path.Equals(zoneDialog.pathTextBox.Text))
                    {
                        zoneOnPath = true;
                        break;
                    }
                }
                if (!zoneOnPath)
                {
                    Zone newZone = new Zone();
                    newZone.Path = zoneDialog.pathTextBox.Text;
                    if (zoneDialog.sizeAutomaticCheckBox.Checked)
                    {
                        newZone.MaxSize = -1;
                    }
                    else
                    {
                        // Gigabytes typed in the dialog become bytes: 10 gives 10737418240. Text
                        // that is not an integer makes Convert.ToInt64 throw, and this method does
                        // not catch it.
                        newZone.MaxSize = Convert.ToInt64(zoneDialog.sizeTextBox.Text) * 1024 * 1024 * 1024;
                    }
                    if (CheckZoneSizes(newZone))
                    {
                        newZone.Type = "standard";
                        Zones.Add(newZone);
                        UpdateZoneGroupBox();

                        if (MultimediaDatabasePageChangedHandler != null)
                        {
                            MultimediaDatabasePageChangedHandler(userPasswordCheckBox.Checked);
                        }
                    }
                    else
                    {
                        MessageBox.Show(Resource1.Zone_Dialog_Disc_Space, Resource1.Common_Caption_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        AddZoneButton_Click(null, null);
                    }
                }
                else
                {
                    // OK reopens the add dialog for another try; Cancel ends without adding.
                    if (MessageBox.Show(Resource1.Zone_Dialog_Warning_Already_Exists, Resource1.Common_Caption_Warn, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
                    {
                        AddZoneButton_Click(null, null);
                    }
                }
            }
            zoneDialog.Dispose();
        }

        /// <summary>
        /// Edits the zone whose path matches the selected row. The retry calls below run before the
        /// list is redrawn, so the selection and SelectedItems[0] are still valid for them. If no
        /// zone matches the row, nothing happens.
        /// </summary>
        private void EditZoneButton_Click(object sender, EventArgs e)
        {
            Zone selectedZone = null;
            foreach(Zone z in Zones)
            {
                if(z.Path.Equals(zoneListView.SelectedItems[0].Text))
                {
                    selectedZone = z;
                    break;
                }
            }
            if (selectedZone != null)
            {
                AddZoneDialog zoneDialog = new AddZoneDialog();
                zoneDialog.StartPosition = FormStartPosition.CenterParent;
                zoneDialog.pathTextBox.Text = selectedZone.Path;
                zoneDialog.Text = Resource1.Edit_Zone;
                if (selectedZone.MaxSize == -1)
                {
                    zoneDialog.sizeAutomaticCheckBox.Checked = true;
                }
                else
                {
                    // The integer division runs before the value becomes a double, so a 1.5 GiB
                    // limit is prefilled as 1 and, if saved unchanged, becomes 1 GiB.
                    double size = selectedZone.MaxSize / 1024 / 1024 / 1024;
                    zoneDialog.sizeTextBox.Text = size.ToString();
                }
                zoneDialog.ShowDialog();
                if (zoneDialog.Ok)
                {
                    Zone editedZone = new Zone();
                    editedZone.Path = zoneDialog.pathTextBox.Text;
                    if (zoneDialog.sizeAutomaticCheckBox.Checked)
                    {
                        editedZone.MaxSize = -1;
                    }
                    else
                    {
                        editedZone.MaxSize = Convert.ToInt64(zoneDialog.sizeTextBox.Text) * 1024 * 1024 * 1024;
                    }
                    // Type is reset to standard whatever the original zone held.
                    editedZone.Type = "standard";
                    bool imageLost;
                    // The selected zone is replaced only when no other zone has the path and the
                    // space check passes. Where recordings may be lost, the user must also answer
                    // Yes.
                    if (Zones.Exists(z => z != selectedZone && z.Path.Equals(editedZone.Path)))
                    {
                        if (MessageBox.Show(Resource1.Zone_Dialog_Warning_Already_Exists, Resource1.Common_Caption_Warn, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
                        {
                            // OK retries with the same selected row; Cancel drops the change.
                            EditZoneButton_Click(null, null);
                        }
                    }
                    else if (CheckZoneSizeOfExistingZone(editedZone, selectedZone, out imageLost))
                    {
                        if (imageLost)
                        {
                            // Yes applies the change; No leaves Zones as it was.
                            if (MessageBox.Show(Resource1.Zone_Dialog_Warning_Lost_Of_Recording, Resource1.Common_Caption_Warn, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                            {
                                // The edited zone is appended to the end of Zones, so after the
                                // redraw it moves to the last row.
                                Zones.Remove(selectedZone);
                                Zones.Add(editedZone);
                                UpdateZoneGroupBox();
                                if (MultimediaDatabasePageChangedHandler != null)
                                {
                                    MultimediaDatabasePageChangedHandler(userPasswordCheckBox.Checked);
                                }
                            }
                        }
                        else
                        {
                            Zones.Remove(selectedZone);
                            Zones.Add(editedZone);
                            UpdateZoneGroupBox();
                            if (MultimediaDatabasePageChangedHandler != null)
                            {
                                MultimediaDatabasePageChangedHandler(userPasswordCheckBox.Checked);
                            }
                        }
                    }
                    else
                    {
                        // Not enough space: after the error, the edit dialog opens again with the
                        // stored zone's values, not the values just typed.
                        MessageBox.Show(Resource1.Zone_Dialog_Disc_Space, Resource1.Common_Caption_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        EditZoneButton_Click(null, null);
                    }
                }
                zoneDialog.Dispose();
            }
        }

        /// <summary>
        /// Removes the zone matching the selected row after a Yes answer. If no zone matches,
        /// Remove(null) finds nothing and Zones is unchanged, but the list is still redrawn and the
        /// event still raised.
        /// </summary>
        private void RemoveZoneButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Resource1.Delete_Zone, Resource1.Common_Caption_Question, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Zone selectedZone = null;
                foreach (Zone z in Zones)
                {
                    if (z.Path.Equals(zoneListView.SelectedItems[0].Text))
                    {
                        selectedZone = z;
                        break;
                    }
                }
                Zones.Remove(selectedZone);
                UpdateZoneGroupBox();

                if (MultimediaDatabasePageChangedHandler != null)
                {
                    MultimediaDatabasePageChangedHandler(userPasswordCheckBox.Checked);
                }
            }
            // Redrawing has already cleared the selection and disabled Remove; this check keeps
            // Remove off with one zone left, even after a No answer.
            if (Zones.Count == 1)
            {
                removeZoneButton.Enabled = false;
            }
        }

        /// <summary>
        /// Enables the user, password and Check controls only while authorization is required. The
        /// event is raised in both cases: after enabling when checked, and before disabling when
        /// unchecked.
        /// </summary>
        private void UserPasswordCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (userPasswordCheckBox.Checked)
            {
                userTextBox.Enabled = true;
                passwordTextBox.Enabled = true;
                checkUserButton.Enabled = true;

                if (MultimediaDatabasePageChangedHandler != null)
                {
                    MultimediaDatabasePageChangedHandler(userPasswordCheckBox.Checked);
                }
            }
            else
            {
                if (MultimediaDatabasePageChangedHandler != null)
                {
                    MultimediaDatabasePageChangedHandler(userPasswordCheckBox.Checked);
                }
                userTextBox.Enabled = false;
                passwordTextBox.Enabled = false;
                checkUserButton.Enabled = false;
            }
        }

        /// <summary>
        /// Handles TextChanged of both the user box and the password box, so any keystroke in
        /// either one raises the page-changed event.
        /// </summary>
        private void UserTextBox_TextChanged(object sender, EventArgs e)
        {
            if (MultimediaDatabasePageChangedHandler != null)
            {
                MultimediaDatabasePageChangedHandler(userPasswordCheckBox.Checked);
            }
        }

        /// <summary>
        /// The result of NasHandling.ValidateUsernameAndPassword on the current texts picks the
        /// info message or the error message; nothing on the page changes.
        /// </summary>
        private void CheckUserButton_Click(object sender, EventArgs e)
        {
            if (NasHandling.ValidateUsernameAndPassword(userTextBox.Text, passwordTextBox.Text))
            {
                MessageBox.Show(Resource1.User_Exists, Resource1.Common_Caption_Info, MessageBoxButtons.OK);
            }
            else
            {
                MessageBox.Show(Resource1.User_Not_Exists, Resource1.Common_Caption_Error, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Signature of the page-changed event; the argument is the state of the authorization
        /// check box when the event is raised.
        /// </summary>
        public delegate void MultimediaDatabasePageChanged(bool userCredentials);

        /// <summary>
        /// MultiSelect is off, so at most one row is selected. Edit needs any selection; Remove
        /// also needs more than one zone, so the last zone always stays.
        /// </summary>
        private void ZoneListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (zoneListView.SelectedItems.Count > 0)
            {
                editZoneButton.Enabled = true;
                if (Zones.Count > 1)
                {
                    removeZoneButton.Enabled = true;
                }
            }
            else
            {
                editZoneButton.Enabled = false;
                removeZoneButton.Enabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: applies the localized resources to each control, sets colors and the
        /// list view columns, and wires the button, check box, text box and selection handlers used
        /// above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultimediaDatabasePage));
            this.zonesGroupBox = new System.Windows.Forms.GroupBox();
            this.zoneListView = new System.Windows.Forms.ListView();
            this.pathColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.sizeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.addZoneButton = new System.Windows.Forms.Button();
            this.editZoneButton = new System.Windows.Forms.Button();
            this.removeZoneButton = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.userGroupBox = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.checkUserButton = new System.Windows.Forms.Button();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.userTextBox = new System.Windows.Forms.TextBox();
            this.userLabel = new System.Windows.Forms.Label();
            this.userPasswordCheckBox = new System.Windows.Forms.CheckBox();
            this.zonesGroupBox.SuspendLayout();
            this.userGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // zonesGroupBox
            // 
            resources.ApplyResources(this.zonesGroupBox, "zonesGroupBox");
            this.zonesGroupBox.Controls.Add(this.zoneListView);
            this.zonesGroupBox.Controls.Add(this.addZoneButton);
            this.zonesGroupBox.Controls.Add(this.editZoneButton);
            this.zonesGroupBox.Controls.Add(this.removeZoneButton);
            this.zonesGroupBox.ForeColor = System.Drawing.Color.Silver;
            this.zonesGroupBox.Name = "zonesGroupBox";
            this.zonesGroupBox.TabStop = false;
            // 
            // zoneListView
            // 
            resources.ApplyResources(this.zoneListView, "zoneListView");
            this.zoneListView.AutoArrange = false;
            this.zoneListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.pathColumnHeader,
            this.sizeColumnHeader});
            this.zoneListView.FullRowSelect = true;
            this.zoneListView.GridLines = true;
            this.zoneListView.MultiSelect = false;
            this.zoneListView.Name = "zoneListView";
            this.zoneListView.UseCompatibleStateImageBehavior = false;
            this.zoneListView.View = System.Windows.Forms.View.Details;
            this.zoneListView.SelectedIndexChanged += new System.EventHandler(this.ZoneListView_SelectedIndexChanged);
            // 
            // pathColumnHeader
            // 
            resources.ApplyResources(this.pathColumnHeader, "pathColumnHeader");
            // 
            // sizeColumnHeader
            // 
            resources.ApplyResources(this.sizeColumnHeader, "sizeColumnHeader");
            // 
            // addZoneButton
            // 
            resources.ApplyResources(this.addZoneButton, "addZoneButton");
            this.addZoneButton.Name = "addZoneButton";
            this.addZoneButton.UseVisualStyleBackColor = false;
            this.addZoneButton.Click += new System.EventHandler(this.AddZoneButton_Click);
            // 
            // editZoneButton
            // 
            resources.ApplyResources(this.editZoneButton, "editZoneButton");
            this.editZoneButton.Name = "editZoneButton";
            this.editZoneButton.UseVisualStyleBackColor = false;
            this.editZoneButton.Click += new System.EventHandler(this.EditZoneButton_Click);
            // 
            // removeZoneButton
            // 
            resources.ApplyResources(this.removeZoneButton, "removeZoneButton");
            this.removeZoneButton.Name = "removeZoneButton";
            this.removeZoneButton.UseVisualStyleBackColor = false;
            this.removeZoneButton.Click += new System.EventHandler(this.RemoveZoneButton_Click);
            // 
            // userGroupBox
            // 
            resources.ApplyResources(this.userGroupBox, "userGroupBox");
            this.userGroupBox.Controls.Add(this.label2);
            this.userGroupBox.Controls.Add(this.label1);
            this.userGroupBox.Controls.Add(this.checkUserButton);
            this.userGroupBox.Controls.Add(this.passwordTextBox);
            this.userGroupBox.Controls.Add(this.passwordLabel);
            this.userGroupBox.Controls.Add(this.userTextBox);
            this.userGroupBox.Controls.Add(this.userLabel);
            this.userGroupBox.Controls.Add(this.userPasswordCheckBox);
            this.userGroupBox.ForeColor = System.Drawing.Color.Silver;
            this.userGroupBox.Name = "userGroupBox";
            this.userGroupBox.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(128)))), ((int)(((byte)(43)))));
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.AutoEllipsis = true;
            this.label1.Name = "label1";
            // 
            // checkUserButton
            // 
            resources.ApplyResources(this.checkUserButton, "checkUserButton");
            this.checkUserButton.Name = "checkUserButton";
            this.checkUserButton.UseVisualStyleBackColor = false;
            this.checkUserButton.Click += new System.EventHandler(this.CheckUserButton_Click);
            // 
            // passwordTextBox
            // 
            resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.passwordTextBox.TextChanged += new System.EventHandler(this.UserTextBox_TextChanged);
            // 
            // passwordLabel
            // 
            resources.ApplyResources(this.passwordLabel, "passwordLabel");
            this.passwordLabel.Name = "passwordLabel";
            // 
            // userTextBox
            // 
            resources.ApplyResources(this.userTextBox, "userTextBox");
            this.userTextBox.Name = "userTextBox";
            this.userTextBox.TextChanged += new System.EventHandler(this.UserTextBox_TextChanged);
            // 
            // userLabel
            // 
            resources.ApplyResources(this.userLabel, "userLabel");
            this.userLabel.Name = "userLabel";
            // 
            // userPasswordCheckBox
            // 
            resources.ApplyResources(this.userPasswordCheckBox, "userPasswordCheckBox");
            this.userPasswordCheckBox.Name = "userPasswordCheckBox";
            this.userPasswordCheckBox.UseVisualStyleBackColor = true;
            this.userPasswordCheckBox.CheckedChanged += new System.EventHandler(this.UserPasswordCheckBox_CheckedChanged);
            // 
            // MultimediaDatabasePage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(78)))), ((int)(((byte)(85)))));
            this.Controls.Add(this.userGroupBox);
            this.Controls.Add(this.zonesGroupBox);
            this.ForeColor = System.Drawing.Color.Silver;
            this.Name = "MultimediaDatabasePage";
            this.zonesGroupBox.ResumeLayout(false);
            this.userGroupBox.ResumeLayout(false);
            this.userGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}

/*
 * A modal form that collects a folder and a gigabyte size. The caller checks Ok and then reads
 * pathTextBox, sizeTextBox and sizeAutomaticCheckBox directly. Browse fills the path from a folder
 * picker, the check box turns the size box off, and OK validates the input before it closes the
 * form.
 */
namespace AdministrationTool
{
    using SolneDor.TextResources;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Asks for a recording zone: its folder and its size in whole gigabytes, or automatic.
    /// </summary>
    public class AddZoneDialog : Form
    {
        #region Fields

        public TextBox pathTextBox;
        public CheckBox sizeAutomaticCheckBox;
        public TextBox sizeTextBox;
        private Label pathLabel;
        private Label sizeLabel;
        private Button browseButton;
        private Button okButton;
        private Button cancelButton;

        #endregion

        #region Constructor

        public AddZoneDialog()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// True only after OK with a path and, unless automatic, a whole number of gigabytes.
        /// </summary>
        public bool Ok { get; private set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Invalid input turns its box red and keeps the dialog open.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            long size;
            bool pathValid = !string.IsNullOrWhiteSpace(this.pathTextBox.Text);
            // When Automatic is checked the size box is not looked at. Otherwise "10" passes,
            // while "0", "-5", "1.5" or an empty box fail, because only positive whole numbers
            // within the long range parse.
            bool sizeValid = this.sizeAutomaticCheckBox.Checked || (long.TryParse(this.sizeTextBox.Text, out size) && size > 0);
            // Both boxes are recoloured on every click, so a box corrected since the last try
            // loses its red.
            this.pathTextBox.BackColor = pathValid ? Color.Empty : Color.Red;
            this.sizeTextBox.BackColor = sizeValid ? Color.Empty : Color.Red;
            if (pathValid && sizeValid)
            {
                this.Ok = true;
                // The OK button has no DialogResult of its own, so the dialog closes only here;
                // with invalid input it stays open.
                this.DialogResult = DialogResult.OK;
            }
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            // The picker opens at the path already typed.
            using (var folderDialog = new FolderBrowserDialog { SelectedPath = this.pathTextBox.Text })
            {
                if (folderDialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.pathTextBox.Text = folderDialog.SelectedPath;
                }
            }
        }

        private void InitializeComponent()
        {
            this.pathLabel = new Label { Location = new Point(12, 15), Size = new Size(90, 20), Text = Resource1.AdminTool_Path };
            this.pathTextBox = new TextBox { Location = new Point(105, 12), Size = new Size(250, 20), Name = "pathTextBox" };
            this.browseButton = new Button { Location = new Point(365, 10), Size = new Size(75, 23), Text = Resource1.AdminTool_Browse, FlatStyle = FlatStyle.Flat };
            this.sizeLabel = new Label { Location = new Point(12, 47), Size = new Size(90, 20), Text = Resource1.AdminTool_Size_GB };
            this.sizeTextBox = new TextBox { Location = new Point(105, 44), Size = new Size(80, 20), Name = "sizeTextBox" };
            this.sizeAutomaticCheckBox = new CheckBox { Location = new Point(200, 44), Size = new Size(155, 20), Text = Resource1.Automatic, Name = "sizeAutomaticCheckBox" };
            this.okButton = new Button { Location = new Point(140, 85), Size = new Size(75, 23), Text = Resource1.ButtonOK, FlatStyle = FlatStyle.Flat, Name = "okButton" };
            this.cancelButton = new Button { Location = new Point(235, 85), Size = new Size(75, 23), Text = Resource1.ButtonCancel, FlatStyle = FlatStyle.Flat, DialogResult = DialogResult.Cancel };
            this.browseButton.Click += this.BrowseButton_Click;
            this.okButton.Click += this.OkButton_Click;
            this.sizeAutomaticCheckBox.CheckedChanged += (sender, e) => this.sizeTextBox.Enabled = !this.sizeAutomaticCheckBox.Checked;

            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.BackColor = Color.FromArgb(60, 64, 69);
            this.ForeColor = Color.Silver;
            this.ClientSize = new Size(452, 122);
            this.Controls.AddRange(new Control[] { this.pathLabel, this.pathTextBox, this.browseButton, this.sizeLabel, this.sizeTextBox, this.sizeAutomaticCheckBox, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddZoneDialog";
            this.ShowInTaskbar = false;
        }

        #endregion
    }
}

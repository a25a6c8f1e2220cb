/*
 * A modal password form. The caller presets the check boxes through the properties, shows the
 * form, and afterwards reads Pass and Pass2. OK and Cancel close the form without any validation.
 * Checking happens only in CheckInput, which the form never calls itself. The second pair of boxes
 * is enabled only while the second-password box is checked.
 */
namespace AdministrationTool
{
    using SolneDor.TextResources;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Asks for a new password, typed twice, and optionally for a second password.
    /// </summary>
    public class ChangePasswordDialog : Form
    {
        #region Fields

        private TextBox passTextBox;
        private TextBox passRetypeTextBox;
        private TextBox pass2TextBox;
        private TextBox pass2RetypeTextBox;
        private CheckBox securePassCheckBox;
        private CheckBox secondPassCheckBox;

        #endregion

        #region Constructor

        public ChangePasswordDialog()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Properties

        public string Pass => this.passTextBox.Text;

        public string Pass2 => this.pass2TextBox.Text;

        public bool NeedSecurePass
        {
            get { return this.securePassCheckBox.Checked; }
            set { this.securePassCheckBox.Checked = value; }
        }

        /// <summary>
        /// Disabling the box keeps its checked state, so a preset requirement can be locked on or
        /// off.
        /// </summary>
        public bool EnableSecurePass
        {
            get { return this.securePassCheckBox.Enabled; }
            set { this.securePassCheckBox.Enabled = value; }
        }

        public bool NeedSecondPass
        {
            get { return this.secondPassCheckBox.Checked; }
            set { this.secondPassCheckBox.Checked = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Checks the password, and the second one when it is set too. The message tells the
        /// first failure.
        /// </summary>
        public bool CheckInput(out string message)
        {
            message = null;
            // Checks run in this order: empty, then mismatch, then strength; the first failing
            // group sets the message. Whitespace alone counts as empty. The second pair counts
            // only while NeedSecondPass is set, so its boxes are ignored otherwise, even when
            // filled.
            if (string.IsNullOrWhiteSpace(this.Pass) || (this.NeedSecondPass && string.IsNullOrWhiteSpace(this.Pass2)))
            {
                message = "The password must not be empty.";
            }
            else if (this.Pass != this.passRetypeTextBox.Text || (this.NeedSecondPass && this.Pass2 != this.pass2RetypeTextBox.Text))
            {
                message = Resource1.Common_PasswordsNotEqual;
            }
            else if (this.NeedSecurePass && (!IsSecure(this.Pass) || (this.NeedSecondPass && !IsSecure(this.Pass2))))
            {
                message = "The password needs at least 8 characters with an upper case letter, a lower case letter and a digit.";
            }

            return message == null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// At least 8 characters with an upper case letter, a lower case letter and a digit. The
        /// password is trimmed, as it is when stored.
        /// </summary>
        private static bool IsSecure(string password)
        {
            password = password.Trim();
            // " Abcdefg1 " trims to 8 characters with an upper case letter, a lower case letter
            // and a digit, so it passes; "abcdefg1" has no upper case letter and fails.
            return password.Length >= 8 && password.Any(char.IsUpper) && password.Any(char.IsLower) && password.Any(char.IsDigit);
        }

        /// <summary>
        /// Both second-password boxes start disabled and follow the second-password check box
        /// through the CheckedChanged handler wired here.
        /// </summary>
        private void InitializeComponent()
        {
            var passLabel = new Label { Location = new Point(12, 15), Size = new Size(130, 20), Text = Resource1.PasswordWithColon };
            var passRetypeLabel = new Label { Location = new Point(12, 45), Size = new Size(130, 20), Text = "Retype password:" };
            var pass2Label = new Label { Location = new Point(12, 105), Size = new Size(130, 20), Text = Resource1.PasswordWithColon };
            var pass2RetypeLabel = new Label { Location = new Point(12, 135), Size = new Size(130, 20), Text = "Retype password:" };
            this.passTextBox = new TextBox { Location = new Point(145, 12), Size = new Size(200, 20), UseSystemPasswordChar = true, Name = "passTextBox" };
            this.passRetypeTextBox = new TextBox { Location = new Point(145, 42), Size = new Size(200, 20), UseSystemPasswordChar = true, Name = "passRetypeTextBox" };
            this.secondPassCheckBox = new CheckBox { Location = new Point(12, 75), Size = new Size(333, 20), Text = Resource1.AdminTool_Second_Password, Name = "secondPassCheckBox" };
            this.pass2TextBox = new TextBox { Location = new Point(145, 102), Size = new Size(200, 20), UseSystemPasswordChar = true, Enabled = false, Name = "pass2TextBox" };
            this.pass2RetypeTextBox = new TextBox { Location = new Point(145, 132), Size = new Size(200, 20), UseSystemPasswordChar = true, Enabled = false, Name = "pass2RetypeTextBox" };
            this.securePassCheckBox = new CheckBox { Location = new Point(12, 165), Size = new Size(333, 20), Text = "Secure password required", Name = "securePassCheckBox" };
            this.secondPassCheckBox.CheckedChanged += (sender, e) => this.pass2TextBox.Enabled = this.pass2RetypeTextBox.Enabled = this.secondPassCheckBox.Checked;
            var okButton = new Button { Location = new Point(90, 200), Size = new Size(75, 23), Text = Resource1.ButtonOK, FlatStyle = FlatStyle.Flat, DialogResult = DialogResult.OK };
            var cancelButton = new Button { Location = new Point(190, 200), Size = new Size(75, 23), Text = Resource1.ButtonCancel, FlatStyle = FlatStyle.Flat, DialogResult = DialogResult.Cancel };

            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.BackColor = Color.FromArgb(60, 64, 69);
            this.ForeColor = Color.Silver;
            this.ClientSize = new Size(357, 235);
            this.Controls.AddRange(new Control[]
            {
                passLabel, this.passTextBox, passRetypeLabel, this.passRetypeTextBox, this.secondPassCheckBox, pass2Label,
                this.pass2TextBox, pass2RetypeLabel, this.pass2RetypeTextBox, this.securePassCheckBox, okButton, cancelButton
            });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangePasswordDialog";
            this.ShowInTaskbar = false;
            this.Text = "Change Password";
        }

        #endregion
    }
}

/*
 * Dialog for choosing a new backup password. OK runs CheckInput on both boxes, and only on success
 * stores the password and closes with DialogResult.OK. A failed check shows a warning through the
 * injected message box service and leaves the dialog open. CheckInput takes plain strings, so it
 * can be called without the form's controls.
 */
using System;
using System.Windows.Forms;
using SolneDor.TextResources;

namespace AdministrationTool
{
    public partial class SetBackupPasswordDialog : Form
    {
        private readonly IMessageBoxService _messageBoxService;

        public SetBackupPasswordDialog() : this(new DefaultMessageBoxService())
        {
            // Builds the controls after the chained constructor has set the message box service.
            InitializeComponent();
        }

        public string Password { get; private set; } = string.Empty;

        public SetBackupPasswordDialog(IMessageBoxService messageBoxService)
        {
            _messageBoxService = messageBoxService;
        }

        private void _ok_Click(object sender, EventArgs e)
        {
            if (CheckInput(_password.Text, _passwordRetype.Text))
            {
                Password = _password.Text;
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Checks run in order: empty, contains a double quote, then mismatch with the retyped
        /// text. The first failure shows one warning and returns false; for example, ("ab\"", "x")
        /// gets only the quote warning. Equals compares ordinally, so case differences count as a
        /// mismatch.
        /// </summary>
        public bool CheckInput(string password, string passwordRetype)
        {
            if (string.IsNullOrEmpty(password))
            {
                _messageBoxService.ShowMessageBox(
                    Resource1.RE_BackupPassEmpty,
                    Resource1.Common_Caption_Warn,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return false;
            }
            if (password.Contains("\""))
            {
                _messageBoxService.ShowMessageBox(
                    Resource1.PasswordCheck_Validation_InvalidPassword,
                    Resource1.Common_Caption_Warn,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return false;
            }
            if (!password.Equals(passwordRetype))
            {
                _messageBoxService.ShowMessageBox(
                    Resource1.Common_PasswordsNotEqual,
                    Resource1.Common_Caption_Warn,
                    MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);

                return false;
            }

            return true;
        }
    }
}

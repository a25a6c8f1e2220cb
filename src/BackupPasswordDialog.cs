/*
 * Modal dialog that returns the typed backup password through Password once OK is pressed;
 * pressing Cancel leaves Password as an empty string.
 */
using System;
using System.Windows.Forms;

namespace AdministrationTool
{
    public partial class BackupPasswordDialog : Form
    {
        public BackupPasswordDialog()
        {
            InitializeComponent();
        }

        public string Password { get; private set; } = string.Empty;

        private void _ok_Click(object sender, EventArgs e)
        {
            Password = _password.Text;
            DialogResult = DialogResult.OK;
        }
    }
}

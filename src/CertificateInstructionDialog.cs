/*
 * A fixed dialog with one message, centred on its parent; its OK button, or Enter, closes it with
 * OK.
 */
namespace AdministrationTool
{
    using SolneDor.TextResources;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Tells that the certificate is installed and that the services must be restarted to use it.
    /// </summary>
    public class CertificateInstructionDialog : Form
    {
        public CertificateInstructionDialog()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            var okButton = new Button { Location = new Point(162, 70), Size = new Size(75, 23), Text = Resource1.ButtonOK, FlatStyle = FlatStyle.Flat, DialogResult = DialogResult.OK };
            this.Controls.Add(new Label { Location = new Point(12, 12), Size = new Size(376, 48), Text = "The certificate has been installed. Restart the services to use it." });
            this.Controls.Add(okButton);
            this.AcceptButton = okButton;
            this.BackColor = Color.FromArgb(60, 64, 69);
            this.ForeColor = Color.Silver;
            this.ClientSize = new Size(400, 105);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CertificateInstructionDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Resource1.AdminTool_Customer_Sepecific_Certificate;
        }
    }
}

/*
 * A fixed form with one centred label and no control box, so it offers no close button of its own.
 */
namespace AdministrationTool
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Small "please wait" form, shown modeless while the files of a zone are measured.
    /// </summary>
    public class WaitDialog : Form
    {
        public WaitDialog()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Controls.Add(new Label { Location = new Point(12, 12), Size = new Size(236, 36), Text = "Please wait...", TextAlign = ContentAlignment.MiddleCenter });
            this.BackColor = Color.FromArgb(60, 64, 69);
            this.ForeColor = Color.Silver;
            this.ClientSize = new Size(260, 60);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "WaitDialog";
            this.ShowInTaskbar = false;
        }
    }
}

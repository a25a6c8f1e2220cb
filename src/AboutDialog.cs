/*
 * A fixed dark dialog showing the name and version read from the assembly that holds AboutDialog;
 * its only button, or Enter, closes it with OK.
 */
namespace AdministrationTool
{
    using SolneDor.TextResources;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Shows the program name and the assembly version.
    /// </summary>
    public class AboutDialog : Form
    {
        public AboutDialog()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            AssemblyName assembly = typeof(AboutDialog).Assembly.GetName();
            var okButton = new Button { Location = new Point(112, 70), Size = new Size(75, 23), Text = Resource1.ButtonOK, FlatStyle = FlatStyle.Flat, DialogResult = DialogResult.OK };
            this.Controls.Add(new Label { Location = new Point(12, 12), Size = new Size(276, 48), Text = assembly.Name + "\nVersion " + assembly.Version, Name = "infoLabel" });
            this.Controls.Add(okButton);
            this.AcceptButton = okButton;
            this.BackColor = Color.FromArgb(60, 64, 69);
            this.ForeColor = Color.Silver;
            this.ClientSize = new Size(300, 105);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDialog";
            this.Text = "About " + assembly.Name;
        }
    }
}

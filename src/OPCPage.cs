/*
 * A user control with one OPC port box. Each edit goes through CheckPort, which
 * MainCoreCommunicationPage also uses, and only a valid port raises the page's event.
 */
namespace AdministrationTool
{
    using SolneDor.TextResources;
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// Page for the OPC port. Every valid change raises OPCServiceSetupPageChangedHandler, with the
    /// port check of the other pages.
    /// </summary>
    public class OPCPage : UserControl
    {
        #region Fields

        public TextBox opcPortTextBox;
        private Label portLabel;
        private Label warningPortLabel;
        private GroupBox groupBox;

        #endregion

        #region Delegates

        public delegate void OPCServiceSetupPageChanged();

        #endregion

        #region Events

        public event OPCServiceSetupPageChanged OPCServiceSetupPageChangedHandler;

        #endregion

        #region Constructor

        public OPCPage()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The port check of the other pages: a whole number from 1 to 65535, else the box turns red
        /// and the warning shows.
        /// </summary>
        internal static bool CheckPort(TextBox portTextBox, Label warningPortLabel)
        {
            double port;
            // The text is parsed as a double with integer style in the current culture. "502"
            // passes, while "0", "70000", "1.5" or letters fail; surrounding whitespace and a
            // leading sign are allowed, so " +80" passes.
            bool valid = double.TryParse(portTextBox.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out port)
                && port >= 1 && port <= 65535;
            portTextBox.BackColor = valid ? Color.Empty : Color.Red;
            // The warning follows the latest check and hides again once the port is valid.
            warningPortLabel.Visible = !valid;
            return valid;
        }

        private void OpcPortTextBox_TextChanged(object sender, EventArgs e)
        {
            if (CheckPort(this.opcPortTextBox, this.warningPortLabel))
            {
                this.OPCServiceSetupPageChangedHandler?.Invoke();
            }
        }

        private void InitializeComponent()
        {
            this.portLabel = new Label { Location = new Point(16, 30), Size = new Size(100, 20), Text = Resource1.PortWithColon };
            this.opcPortTextBox = new TextBox { Location = new Point(120, 27), Size = new Size(80, 20), Name = "opcPortTextBox" };
            this.warningPortLabel = new Label
            {
                Location = new Point(210, 30), Size = new Size(300, 20), Text = Resource1.Warning_Port,
                ForeColor = Color.FromArgb(237, 128, 43), Visible = false
            };
            this.opcPortTextBox.TextChanged += this.OpcPortTextBox_TextChanged;

            this.groupBox = new GroupBox { Location = new Point(12, 12), Size = new Size(530, 65), Text = Resource1.OPC_Service, ForeColor = Color.Silver };
            this.groupBox.Controls.AddRange(new Control[] { this.portLabel, this.opcPortTextBox, this.warningPortLabel });

            this.BackColor = Color.FromArgb(75, 78, 85);
            this.ForeColor = Color.Silver;
            this.Name = "OPCPage";
            this.Size = new Size(560, 100);
            this.Controls.Add(this.groupBox);
        }

        #endregion
    }
}

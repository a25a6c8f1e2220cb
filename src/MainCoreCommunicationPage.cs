/*
 * A user control that edits a host name and a port and tells its owner through the event after
 * each edit that passes validation. The owner fills it through SetHostnameAndPort, which runs the
 * same TextChanged checks as typing, and reads the public text boxes.
 */
namespace AdministrationTool
{
    using SolneDor.TextResources;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Page for the central server host name and port. Every valid change raises
    /// MainCoreCommunicationPageChangedHandler, with the checks of GeneralSetupPage.
    /// </summary>
    public class MainCoreCommunicationPage : UserControl
    {
        #region Fields

        public TextBox hostnameTextBox;
        public TextBox portTextBox;
        private Label hostnameLabel;
        private Label portLabel;
        private Label warningPortLabel;
        private GroupBox groupBox;

        #endregion

        #region Delegates

        public delegate void MainCoreCommunicationPageChanged();

        #endregion

        #region Events

        public event MainCoreCommunicationPageChanged MainCoreCommunicationPageChangedHandler;

        #endregion

        #region Constructor

        public MainCoreCommunicationPage()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Setting Text fires the TextChanged handlers, so both values are validated. A null port
        /// leaves the box empty and red.
        /// </summary>
        public void SetHostnameAndPort(string host, int? port)
        {
            this.hostnameTextBox.Text = host;
            this.portTextBox.Text = port?.ToString();
        }

        #endregion

        #region Private Methods

        private void HostnameTextBox_TextChanged(object sender, EventArgs e)
        {
            // An empty host turns the box red and raises nothing; text made only of whitespace is
            // accepted here.
            if (string.IsNullOrEmpty(this.hostnameTextBox.Text))
            {
                this.hostnameTextBox.BackColor = Color.Red;
                return;
            }

            this.hostnameTextBox.BackColor = Color.Empty;
            // Host and port are checked separately, so a valid host edit raises the event even
            // while the port box is red.
            this.MainCoreCommunicationPageChangedHandler?.Invoke();
        }

        private void PortTextBox_TextChanged(object sender, EventArgs e)
        {
            // The port rules and the warning label come from OPCPage.CheckPort; an invalid port
            // raises no event.
            if (OPCPage.CheckPort(this.portTextBox, this.warningPortLabel))
            {
                this.MainCoreCommunicationPageChangedHandler?.Invoke();
            }
        }

        private void InitializeComponent()
        {
            this.hostnameLabel = new Label { Location = new Point(16, 30), Size = new Size(100, 20), Text = Resource1.ServerWithColon };
            this.hostnameTextBox = new TextBox { Location = new Point(120, 27), Size = new Size(200, 20), Name = "hostnameTextBox" };
            this.portLabel = new Label { Location = new Point(16, 60), Size = new Size(100, 20), Text = Resource1.PortWithColon };
            this.portTextBox = new TextBox { Location = new Point(120, 57), Size = new Size(80, 20), Name = "portTextBox" };
            this.warningPortLabel = new Label
            {
                Location = new Point(210, 60), Size = new Size(300, 20), Text = Resource1.AdminTool_WarningPortLabel,
                ForeColor = Color.FromArgb(237, 128, 43), Visible = false
            };
            this.hostnameTextBox.TextChanged += this.HostnameTextBox_TextChanged;
            this.portTextBox.TextChanged += this.PortTextBox_TextChanged;

            this.groupBox = new GroupBox { Location = new Point(12, 12), Size = new Size(530, 95), Text = Resource1.AdminTool_CSM, ForeColor = Color.Silver };
            this.groupBox.Controls.AddRange(new Control[] { this.hostnameLabel, this.hostnameTextBox, this.portLabel, this.portTextBox, this.warningPortLabel });

            this.BackColor = Color.FromArgb(75, 78, 85);
            this.ForeColor = Color.Silver;
            this.Name = "MainCoreCommunicationPage";
            this.Size = new Size(560, 130);
            this.Controls.Add(this.groupBox);
        }

        #endregion
    }
}

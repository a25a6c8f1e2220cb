/*
 * Collects connection settings: a hostname and port in one group box, and a choice among supplied
 * IP addresses in another. SetIPAddresses and SetHostnameAndPort fill these controls by setting
 * their selection or text, which runs the same change handlers as user input. A non-empty
 * hostname, a port from 1 to 65535 or a drop-down selection change raises
 * GeneralSetupPageChangedHandler. Invalid entries are only marked red and raise nothing.
 */
namespace AdministrationTool
{
    using SolneDor.TextResources;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class GeneralSetupPage : UserControl
    {
        #region Fields

        private IContainer components;
        public TextBox hostnameTextBox;
        private Label portLabel;
        private Label hostnameLabel;
        private ComboBox comboBox1;
        /// <summary>
        /// Read-only; its text is filled only from the drop-down selection.
        /// </summary>
        public TextBox IPHostnameTextBox;
        private Label label2;
        private Label hostnameCommunicationlabel;
        public TextBox portTextBox;
        private Label warningPortLabel;
        public GroupBox serverCommunicationsgroupBox;
        public GroupBox entityManagerGroupBox;

        #endregion

        #region Delegates

        public delegate void GeneralSetupPageChanged();

        #endregion

        #region Events

        /// <summary>
        /// Raised with no arguments, so listeners read the public boxes to get the new values.
        /// </summary>
        public event GeneralSetupPageChanged GeneralSetupPageChangedHandler;

        #endregion

        #region Constructor

        public GeneralSetupPage()
        {
            this.InitializeComponent();

            this.hostnameLabel.Text = Resource1.ServerWithColon;
            this.hostnameCommunicationlabel.Text = Resource1.ServerWithColon;
            this.portLabel.Text = Resource1.PortWithColon;
            this.serverCommunicationsgroupBox.Text = Resource1.AdminTool_ServerCommunicationsGroupBox;
            this.entityManagerGroupBox.Text = Resource1.AdminTool_EntityManagerGroupBox;
            this.label2.Text = Resource1.AdminTool_ServerCommunicationsLabel;
            this.warningPortLabel.Text = Resource1.AdminTool_WarningPortLabel;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Appends to any items already in the drop-down, so a repeated call adds the addresses
        /// again. When the list is not empty the first entry is selected. If that changes the
        /// selection, ComboBox1_SelectedValueChanged copies the entry into IPHostnameTextBox and
        /// raises the event. A null list throws at the foreach.
        /// </summary>
        public void SetIPAddresses(List<string> IPAddressList)
        {
            foreach (var ip in IPAddressList)
            {
                this.comboBox1.Items.Add(ip);
            }

            if (IPAddressList.Count > 0)
            {
                this.comboBox1.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Each assignment runs that box's TextChanged handler when the text differs, so a port
        /// such as 0 or 70000 shows the warning at once.
        /// </summary>
        public void SetHostnameAndPort(string host, int port)
        {
            if (string.IsNullOrEmpty(host))
            {
                // if no local hostname is given use localhost
                this.hostnameTextBox.Text = "localhost";
            }
            else
            {
                this.hostnameTextBox.Text = host;
            }

            this.portTextBox.Text = port.ToString();
        }

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        private void ComboBox1_SelectedValueChanged(object sender, EventArgs e)
        {
            // The event below is raised even when sender is not a ComboBox.
            ComboBox combo = sender as ComboBox;
            if (combo != null)
            {
                // Convert.ToString turns a null SelectedItem, as when nothing is selected, into an
                // empty string instead of throwing.
                this.IPHostnameTextBox.Text = Convert.ToString(combo.SelectedItem);
            }

            // propagate event
            this.GeneralSetupPageChangedHandler?.Invoke();

        }

        private void HostnameTextBox_TextChanged(object sender, EventArgs e)
        {
            // Only emptiness is checked, so a hostname of spaces passes; unlike the port box,
            // there is no warning label, just the red background.
            if (string.IsNullOrEmpty(this.hostnameTextBox.Text))
            {
                this.hostnameTextBox.BackColor = Color.Red;
                return;
            }

            this.hostnameTextBox.BackColor = Color.Empty;

            // propagate event
            this.GeneralSetupPageChangedHandler?.Invoke();

        }

        private void PortTextBox_TextChanged(object sender, EventArgs e)
        {
            // Whole-number text from 1 to 65535 is accepted: '443' passes, while '0', '443.0' or
            // '' fail.
            double port;
            if (!double.TryParse(
                this.portTextBox.Text,
                System.Globalization.NumberStyles.Integer,
                System.Globalization.CultureInfo.CurrentCulture,
                out port))
            {
                this.portTextBox.BackColor = Color.Red;
                this.warningPortLabel.Visible = true;
                return;
            }

            if (port > 65535 || port < 1)
            {
                // port out of range
                this.portTextBox.BackColor = Color.Red;
                this.warningPortLabel.Visible = true;
                return;
            }

            this.portTextBox.BackColor = Color.Empty;
            this.warningPortLabel.Visible = false;

            // propagate event
            this.GeneralSetupPageChangedHandler?.Invoke();

        }

        /// <summary>
        /// Builds two group boxes, one with the hostname and port boxes and their labels, one with
        /// the drop-down and the read-only box. The port box, hostname box and drop-down are wired
        /// to their handlers here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GeneralSetupPage));
            this.entityManagerGroupBox = new GroupBox();
            this.warningPortLabel = new Label();
            this.portTextBox = new TextBox();
            this.hostnameTextBox = new TextBox();
            this.portLabel = new Label();
            this.hostnameLabel = new Label();
            this.comboBox1 = new ComboBox();
            this.IPHostnameTextBox = new TextBox();
            this.serverCommunicationsgroupBox = new GroupBox();
            this.label2 = new Label();
            this.hostnameCommunicationlabel = new Label();
            this.entityManagerGroupBox.SuspendLayout();
            this.serverCommunicationsgroupBox.SuspendLayout();
            this.SuspendLayout();

            // entityManagerGroupBox
            resources.ApplyResources(this.entityManagerGroupBox, "entityManagerGroupBox");
            this.entityManagerGroupBox.Controls.Add(this.warningPortLabel);
            this.entityManagerGroupBox.Controls.Add(this.portTextBox);
            this.entityManagerGroupBox.Controls.Add(this.hostnameTextBox);
            this.entityManagerGroupBox.Controls.Add(this.portLabel);
            this.entityManagerGroupBox.Controls.Add(this.hostnameLabel);
            this.entityManagerGroupBox.ForeColor = Color.Silver;
            this.entityManagerGroupBox.Name = "entityManagerGroupBox";
            this.entityManagerGroupBox.TabStop = false;

            // warningPortLabel
            resources.ApplyResources(this.warningPortLabel, "warningPortLabel");
            this.warningPortLabel.ForeColor = Color.FromArgb(237, 128, 43);
            this.warningPortLabel.Name = "warningPortLabel";

            // portTextBox
            resources.ApplyResources(this.portTextBox, "portTextBox");
            this.portTextBox.Name = "portTextBox";
            this.portTextBox.TextChanged += new EventHandler(this.PortTextBox_TextChanged);

            // hostnameTextBox
            resources.ApplyResources(this.hostnameTextBox, "hostnameTextBox");
            this.hostnameTextBox.Name = "hostnameTextBox";
            this.hostnameTextBox.TextChanged += new EventHandler(this.HostnameTextBox_TextChanged);

            // portLabel
            resources.ApplyResources(this.portLabel, "portLabel");
            this.portLabel.Name = "portLabel";

            // hostnameLabel
            resources.ApplyResources(this.hostnameLabel, "hostnameLabel");
            this.hostnameLabel.Name = "hostnameLabel";

            // comboBox1
            this.comboBox1.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.SelectedValueChanged += new EventHandler(this.ComboBox1_SelectedValueChanged);

            // IPHostnameTextBox
            resources.ApplyResources(this.IPHostnameTextBox, "IPHostnameTextBox");
            this.IPHostnameTextBox.Name = "IPHostnameTextBox";
            this.IPHostnameTextBox.ReadOnly = true;

            // serverCommunicationsgroupBox
            resources.ApplyResources(this.serverCommunicationsgroupBox, "serverCommunicationsgroupBox");
            this.serverCommunicationsgroupBox.Controls.Add(this.label2);
            this.serverCommunicationsgroupBox.Controls.Add(this.hostnameCommunicationlabel);
            this.serverCommunicationsgroupBox.Controls.Add(this.IPHostnameTextBox);
            this.serverCommunicationsgroupBox.Controls.Add(this.comboBox1);
            this.serverCommunicationsgroupBox.ForeColor = Color.Silver;
            this.serverCommunicationsgroupBox.Name = "serverCommunicationsgroupBox";
            this.serverCommunicationsgroupBox.TabStop = false;

            // label2
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";

            // hostnameCommunicationlabel
            resources.ApplyResources(this.hostnameCommunicationlabel, "hostnameCommunicationlabel");
            this.hostnameCommunicationlabel.Name = "hostnameCommunicationlabel";

            // GeneralSetupPage
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackColor = Color.FromArgb(75, 78, 85);
            this.Controls.Add(this.serverCommunicationsgroupBox);
            this.Controls.Add(this.entityManagerGroupBox);
            this.ForeColor = Color.Silver;
            this.Name = "GeneralSetupPage";
            this.entityManagerGroupBox.ResumeLayout(false);
            this.entityManagerGroupBox.PerformLayout();
            this.serverCommunicationsgroupBox.ResumeLayout(false);
            this.serverCommunicationsgroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}

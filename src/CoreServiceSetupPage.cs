/*
 * Lets a user enter three port numbers, one per group box, and checks each entry as it is typed.
 * Each text box's TextChanged handler parses the text. When the value is not a whole number from 1
 * to 65535, the handler turns the box red and shows that box's warning label. Otherwise it clears
 * the mark and raises CoreServiceSetupPageChangedHandler. The three text boxes are public, so
 * other code can set or read their text directly.
 */
namespace AdministrationTool
{
    using SolneDor.TextResources;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class CoreServiceSetupPage : UserControl
    {
        #region Fields

        private IContainer components;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private Label eventPortLabel;
        private Label authPortLabel;
        private Label alarmPortLabel;
        private Label warningLabelEvent;
        private Label warningLabelAuth;
        private Label warningLabelAlarm;
        /// <summary>
        /// Public so the hosting code can fill and read the port values; setting Text from outside
        /// runs the same validation handler as typing, provided the text changes.
        /// </summary>
        public TextBox eventManagerPortTextBox;
        public TextBox authorizationManagerTextBox;
        public TextBox alarmManagerPortTextBox;

        #endregion

        #region Delegates

        public delegate void CoreServiceSetupPageChanged();

        #endregion

        #region Events

        /// <summary>
        /// Raised only after a port passes validation and with no arguments, so listeners must read
        /// the text boxes themselves to learn which value changed.
        /// </summary>
        public event CoreServiceSetupPageChanged CoreServiceSetupPageChangedHandler;

        #endregion

        #region Constructor

        public CoreServiceSetupPage()
        {
            // InitializeComponent must run first because it creates the labels filled below; these
            // resource texts replace whatever ApplyResources put on them.
            this.InitializeComponent();
            this.alarmPortLabel.Text = Resource1.PortWithColon;
            this.authPortLabel.Text = Resource1.PortWithColon;
            this.eventPortLabel.Text = Resource1.PortWithColon;
            this.warningLabelAlarm.Text = Resource1.Warning_Port;
            this.warningLabelAuth.Text = Resource1.Warning_Port;
            this.warningLabelEvent.Text = Resource1.Warning_Port;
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

        private void EventManagerPortTextBox_TextChanged(object sender, EventArgs e)
        {
            // NumberStyles.Integer accepts surrounding whitespace and a leading sign but no
            // decimal point or group separator, and empty text fails: '8080' and ' 8080 ' pass,
            // '80.5' and '' turn the box red here.
            double port;
            if (!double.TryParse(
                this.eventManagerPortTextBox.Text,
                System.Globalization.NumberStyles.Integer,
                System.Globalization.CultureInfo.CurrentCulture,
                out port))
            {
                this.eventManagerPortTextBox.BackColor = Color.Red;
                this.warningLabelEvent.Visible = true;
                return;
            }

            // Text that parses can still fail on range: '0' and '-1' are below 1, and '70000' is
            // above 65535.
            if (port > 65535 || port < 1)
            {
                // port out of range
                this.eventManagerPortTextBox.BackColor = Color.Red;
                this.warningLabelEvent.Visible = true;
                return;
            }

            // Color.Empty restores the control's default background instead of setting a fixed
            // colour.
            this.eventManagerPortTextBox.BackColor = Color.Empty;
            this.warningLabelEvent.Visible = false;

            // No notification is sent while the entry is invalid; listeners hear only about values
            // inside the range.
            this.CoreServiceSetupPageChangedHandler?.Invoke();
        }

        /// <summary>
        /// Same checks as the event-port handler, applied to the second text box and its own
        /// warning label.
        /// </summary>
        private void AuthorizationManagerTextBox_TextChanged(object sender, EventArgs e)
        {
            double port;
            if (!double.TryParse(
                this.authorizationManagerTextBox.Text,
                System.Globalization.NumberStyles.Integer,
                System.Globalization.CultureInfo.CurrentCulture,
                out port))
            {
                this.authorizationManagerTextBox.BackColor = Color.Red;
                this.warningLabelAuth.Visible = true;
                return;
            }

            if (port > 65535 || port < 1)
            {
                // port out of range
                this.authorizationManagerTextBox.BackColor = Color.Red;
                this.warningLabelAuth.Visible = true;
                return;
            }

            this.authorizationManagerTextBox.BackColor = Color.Empty;
            this.warningLabelAuth.Visible = false;

            this.CoreServiceSetupPageChangedHandler?.Invoke();
        }

        /// <summary>
        /// Same checks again, for the third text box and its warning label.
        /// </summary>
        private void AlarmManagerPortTextBox_TextChanged(object sender, EventArgs e)
        {
            double port;
            if (!double.TryParse(
                this.alarmManagerPortTextBox.Text,
                System.Globalization.NumberStyles.Integer,
                System.Globalization.CultureInfo.CurrentCulture,
                out port))
            {
                this.alarmManagerPortTextBox.BackColor = Color.Red;
                this.warningLabelAlarm.Visible = true;
                return;
            }

            if (port > 65535 || port < 1)
            {
                // port out of range
                this.alarmManagerPortTextBox.BackColor = Color.Red;
                this.warningLabelAlarm.Visible = true;
                return;
            }

            this.alarmManagerPortTextBox.BackColor = Color.Empty;
            this.warningLabelAlarm.Visible = false;

            this.CoreServiceSetupPageChangedHandler?.Invoke();
        }

        /// <summary>
        /// Builds three group boxes, each holding a port label, a text box and a warning label, and
        /// wires each text box to its TextChanged handler. Sizes and positions come from the
        /// resource file. Layout is suspended while controls are added and resumed at the end, so
        /// the controls are not laid out over and over during setup.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CoreServiceSetupPage));
            this.groupBox1 = new GroupBox();
            this.warningLabelEvent = new Label();
            this.eventManagerPortTextBox = new TextBox();
            this.eventPortLabel = new Label();
            this.groupBox2 = new GroupBox();
            this.warningLabelAuth = new Label();
            this.authorizationManagerTextBox = new TextBox();
            this.authPortLabel = new Label();
            this.groupBox3 = new GroupBox();
            this.warningLabelAlarm = new Label();
            this.alarmManagerPortTextBox = new TextBox();
            this.alarmPortLabel = new Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();

            // groupBox1
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.warningLabelEvent);
            this.groupBox1.Controls.Add(this.eventManagerPortTextBox);
            this.groupBox1.Controls.Add(this.eventPortLabel);
            this.groupBox1.ForeColor = Color.Silver;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;

            // warningLabelEvent
            resources.ApplyResources(this.warningLabelEvent, "warningLabelEvent");
            this.warningLabelEvent.ForeColor = Color.FromArgb(237, 128, 43);
            this.warningLabelEvent.Name = "warningLabelEvent";

            // eventManagerPortTextBox
            resources.ApplyResources(this.eventManagerPortTextBox, "eventManagerPortTextBox");
            this.eventManagerPortTextBox.Name = "eventManagerPortTextBox";
            this.eventManagerPortTextBox.TextChanged += new EventHandler(this.EventManagerPortTextBox_TextChanged);

            // eventPortLabel
            resources.ApplyResources(this.eventPortLabel, "eventPortLabel");
            this.eventPortLabel.Name = "eventPortLabel";

            // groupBox2
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.warningLabelAuth);
            this.groupBox2.Controls.Add(this.authorizationManagerTextBox);
            this.groupBox2.Controls.Add(this.authPortLabel);
            this.groupBox2.ForeColor = Color.Silver;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;

            // warningLabelAuth
            resources.ApplyResources(this.warningLabelAuth, "warningLabelAuth");
            this.warningLabelAuth.ForeColor = Color.FromArgb(237, 128, 43);
            this.warningLabelAuth.Name = "warningLabelAuth";

            // authorizationManagerTextBox
            resources.ApplyResources(this.authorizationManagerTextBox, "authorizationManagerTextBox");
            this.authorizationManagerTextBox.Name = "authorizationManagerTextBox";
            this.authorizationManagerTextBox.TextChanged += new EventHandler(this.AuthorizationManagerTextBox_TextChanged);

            // authPortLabel
            resources.ApplyResources(this.authPortLabel, "authPortLabel");
            this.authPortLabel.Name = "authPortLabel";

            // groupBox3
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.warningLabelAlarm);
            this.groupBox3.Controls.Add(this.alarmManagerPortTextBox);
            this.groupBox3.Controls.Add(this.alarmPortLabel);
            this.groupBox3.ForeColor = Color.Silver;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;

            // warningLabelAlarm
            resources.ApplyResources(this.warningLabelAlarm, "warningLabelAlarm");
            this.warningLabelAlarm.ForeColor = Color.FromArgb(237, 128, 43);
            this.warningLabelAlarm.Name = "warningLabelAlarm";

            // alarmManagerPortTextBox
            resources.ApplyResources(this.alarmManagerPortTextBox, "alarmManagerPortTextBox");
            this.alarmManagerPortTextBox.Name = "alarmManagerPortTextBox";
            this.alarmManagerPortTextBox.TextChanged += new EventHandler(this.AlarmManagerPortTextBox_TextChanged);

            // alarmPortLabel
            resources.ApplyResources(this.alarmPortLabel, "alarmPortLabel");
            this.alarmPortLabel.Name = "alarmPortLabel";

            // CoreServiceSetupPage
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackColor = Color.FromArgb(75, 78, 85);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.ForeColor = Color.Silver;
            this.Name = "CoreServiceSetupPage";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}

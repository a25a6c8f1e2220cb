/*
 * Shows a message and a description with one OK button. InitializeComponent builds the controls
 * and takes their layout from resources, the constructor then fills in the texts, and CreateParams
 * alters the window style when the handle is created.
 */
namespace AdministrationTool
{
    public class WarningDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label _labelDescription;
        private System.Windows.Forms.Button _button1;
        private System.Windows.Forms.Label _labelMessage;
        private System.ComponentModel.Container _components;

        public WarningDialog(string message, string description)
        {
            // Must run first, because the label and button fields are null until it creates them.
            InitializeComponent();

            _button1.Text = SolneDor.TextResources.Resource1.ButtonOK;
            _labelDescription.Text = description;
            _labelMessage.Text = message;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null))
            {
                _components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WarningDialog));
            this._labelDescription = new System.Windows.Forms.Label();
            this._button1 = new System.Windows.Forms.Button();
            this._labelMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _labelDescription
            // 
            resources.ApplyResources(this._labelDescription, "_labelDescription");
            this._labelDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._labelDescription.Name = "_labelDescription";
            // 
            // _button1
            // 
            resources.ApplyResources(this._button1, "_button1");
            this._button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._button1.Name = "_button1";
            this._button1.UseVisualStyleBackColor = false;
            // 
            // _labelMessage
            // 
            resources.ApplyResources(this._labelMessage, "_labelMessage");
            this._labelMessage.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._labelMessage.Name = "_labelMessage";
            // 
            // WarningDialog
            // 
            this.AcceptButton = this._button1;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(64)))), ((int)(((byte)(69)))));
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._labelMessage);
            this.Controls.Add(this._button1);
            this.Controls.Add(this._labelDescription);
            this.ForeColor = System.Drawing.Color.Silver;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "WarningDialog";
            this.ResumeLayout(false);
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                System.Windows.Forms.CreateParams cp = base.CreateParams;
                // Clears these style bits from the base class's parameters each time the window
                // handle is created.
                cp.Style &= ~0x00C00000;
                return cp;
            }
        }
    }
}

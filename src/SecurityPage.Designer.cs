namespace AdministrationTool
{
    partial class SecurityPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecurityPage));
            this.NetworkPasswordGroupBox = new System.Windows.Forms.GroupBox();
            this.NetworkPasswordTextBox = new System.Windows.Forms.TextBox();
            this.NetworkPasswordLabel = new System.Windows.Forms.Label();
            this.CustomerSpecificCertificateGroupBox = new System.Windows.Forms.GroupBox();
            this.ExportPasswordLabel = new System.Windows.Forms.Label();
            this.ExportPasswordTextBox = new System.Windows.Forms.TextBox();
            this.InstallCertificateButton = new System.Windows.Forms.Button();
            this.BrowseButton = new System.Windows.Forms.Button();
            this.CertificatePathTextBox = new System.Windows.Forms.TextBox();
            this.CertificateLabel = new System.Windows.Forms.Label();
            this.NetworkPasswordGroupBox.SuspendLayout();
            this.CustomerSpecificCertificateGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // NetworkPasswordGroupBox
            // 
            resources.ApplyResources(this.NetworkPasswordGroupBox, "NetworkPasswordGroupBox");
            this.NetworkPasswordGroupBox.Controls.Add(this.NetworkPasswordTextBox);
            this.NetworkPasswordGroupBox.Controls.Add(this.NetworkPasswordLabel);
            this.NetworkPasswordGroupBox.ForeColor = System.Drawing.Color.Silver;
            this.NetworkPasswordGroupBox.Name = "NetworkPasswordGroupBox";
            this.NetworkPasswordGroupBox.TabStop = false;
            // 
            // NetworkPasswordTextBox
            // 
            resources.ApplyResources(this.NetworkPasswordTextBox, "NetworkPasswordTextBox");
            this.NetworkPasswordTextBox.Name = "NetworkPasswordTextBox";
            this.NetworkPasswordTextBox.TextChanged += new System.EventHandler(this.NetworkPasswordTextBox_TextChanged);
            // 
            // NetworkPasswordLabel
            // 
            resources.ApplyResources(this.NetworkPasswordLabel, "NetworkPasswordLabel");
            this.NetworkPasswordLabel.Name = "NetworkPasswordLabel";
            // 
            // CustomerSpecificCertificateGroupBox
            // 
            resources.ApplyResources(this.CustomerSpecificCertificateGroupBox, "CustomerSpecificCertificateGroupBox");
            this.CustomerSpecificCertificateGroupBox.Controls.Add(this.ExportPasswordLabel);
            this.CustomerSpecificCertificateGroupBox.Controls.Add(this.ExportPasswordTextBox);
            this.CustomerSpecificCertificateGroupBox.Controls.Add(this.InstallCertificateButton);
            this.CustomerSpecificCertificateGroupBox.Controls.Add(this.BrowseButton);
            this.CustomerSpecificCertificateGroupBox.Controls.Add(this.CertificatePathTextBox);
            this.CustomerSpecificCertificateGroupBox.Controls.Add(this.CertificateLabel);
            this.CustomerSpecificCertificateGroupBox.ForeColor = System.Drawing.Color.Silver;
            this.CustomerSpecificCertificateGroupBox.Name = "CustomerSpecificCertificateGroupBox";
            this.CustomerSpecificCertificateGroupBox.TabStop = false;
            // 
            // ExportPasswordLabel
            // 
            resources.ApplyResources(this.ExportPasswordLabel, "ExportPasswordLabel");
            this.ExportPasswordLabel.Name = "ExportPasswordLabel";
            // 
            // ExportPasswordTextBox
            // 
            resources.ApplyResources(this.ExportPasswordTextBox, "ExportPasswordTextBox");
            this.ExportPasswordTextBox.Name = "ExportPasswordTextBox";
            this.ExportPasswordTextBox.TextChanged += new System.EventHandler(this.EnableOrDisableInstallCertificateButton);
            // 
            // InstallCertificateButton
            // 
            resources.ApplyResources(this.InstallCertificateButton, "InstallCertificateButton");
            this.InstallCertificateButton.Name = "InstallCertificateButton";
            this.InstallCertificateButton.UseVisualStyleBackColor = false;
            this.InstallCertificateButton.Click += new System.EventHandler(this.InstallCertificateButton_Click);
            // 
            // BrowseButton
            // 
            resources.ApplyResources(this.BrowseButton, "BrowseButton");
            this.BrowseButton.Name = "BrowseButton";
            this.BrowseButton.UseVisualStyleBackColor = false;
            this.BrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // CertificatePathTextBox
            // 
            resources.ApplyResources(this.CertificatePathTextBox, "CertificatePathTextBox");
            this.CertificatePathTextBox.Name = "CertificatePathTextBox";
            this.CertificatePathTextBox.TextChanged += new System.EventHandler(this.EnableOrDisableInstallCertificateButton);
            // 
            // CertificateLabel
            // 
            resources.ApplyResources(this.CertificateLabel, "CertificateLabel");
            this.CertificateLabel.Name = "CertificateLabel";
            // 
            // SecurityPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(78)))), ((int)(((byte)(85)))));
            this.Controls.Add(this.CustomerSpecificCertificateGroupBox);
            this.Controls.Add(this.NetworkPasswordGroupBox);
            this.ForeColor = System.Drawing.Color.Silver;
            this.Name = "SecurityPage";
            this.NetworkPasswordGroupBox.ResumeLayout(false);
            this.NetworkPasswordGroupBox.PerformLayout();
            this.CustomerSpecificCertificateGroupBox.ResumeLayout(false);
            this.CustomerSpecificCertificateGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.GroupBox NetworkPasswordGroupBox;
        private System.Windows.Forms.Label NetworkPasswordLabel;
        public System.Windows.Forms.TextBox NetworkPasswordTextBox;
        public System.Windows.Forms.GroupBox CustomerSpecificCertificateGroupBox;
        public System.Windows.Forms.TextBox CertificatePathTextBox;
        private System.Windows.Forms.Label CertificateLabel;
        private System.Windows.Forms.Button BrowseButton;
        private System.Windows.Forms.Button InstallCertificateButton;
        public System.Windows.Forms.TextBox ExportPasswordTextBox;
        private System.Windows.Forms.Label ExportPasswordLabel;
    }
}

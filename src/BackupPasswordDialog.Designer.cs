namespace AdministrationTool
{
    partial class BackupPasswordDialog
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button _ok;
        private System.Windows.Forms.Button _cancel;
        private System.Windows.Forms.TextBox _password;
        private System.Windows.Forms.Label _label4;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._ok = new System.Windows.Forms.Button();
            this._cancel = new System.Windows.Forms.Button();
            this._password = new System.Windows.Forms.TextBox();
            this._label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _ok
            // 
            this._ok.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._ok.ForeColor = System.Drawing.Color.Silver;
            this._ok.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._ok.Location = new System.Drawing.Point(108, 88);
            this._ok.Name = "_ok";
            this._ok.Size = new System.Drawing.Size(75, 23);
            this._ok.TabIndex = 8;
            this._ok.Text = "OK";
            this._ok.Click += new System.EventHandler(this._ok_Click);
            // 
            // _cancel
            // 
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._cancel.ForeColor = System.Drawing.Color.Silver;
            this._cancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._cancel.Location = new System.Drawing.Point(244, 88);
            this._cancel.Name = "_cancel";
            this._cancel.Size = new System.Drawing.Size(75, 23);
            this._cancel.TabIndex = 9;
            this._cancel.Text = "Cancel";
            // 
            // _password
            // 
            this._password.Location = new System.Drawing.Point(12, 50);
            this._password.Name = "_password";
            this._password.Size = new System.Drawing.Size(404, 20);
            this._password.TabIndex = 11;
            this._password.UseSystemPasswordChar = true;
            // 
            // _label4
            // 
            this._label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._label4.ForeColor = System.Drawing.Color.Silver;
            this._label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._label4.Location = new System.Drawing.Point(12, 9);
            this._label4.Name = "_label4";
            this._label4.Size = new System.Drawing.Size(404, 32);
            this._label4.TabIndex = 15;
            this._label4.Text = "Enter Backup password";
            // 
            // BackupPasswordDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(64)))), ((int)(((byte)(69)))));
            this.ClientSize = new System.Drawing.Size(427, 138);
            this.Controls.Add(this._label4);
            this.Controls.Add(this._password);
            this.Controls.Add(this._cancel);
            this.Controls.Add(this._ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BackupPasswordDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Enter Backup Password";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

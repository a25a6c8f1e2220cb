namespace AdministrationTool
{
    partial class SetBackupPasswordDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button _ok;
        private System.Windows.Forms.Button _cancel;
        private System.Windows.Forms.TextBox _passwordRetype;
        private System.Windows.Forms.TextBox _password;
        private System.Windows.Forms.Label _label2;
        private System.Windows.Forms.Label _label1;
        private System.Windows.Forms.Label _label3;
        private System.Windows.Forms.Label _label4;

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._ok = new System.Windows.Forms.Button();
            this._cancel = new System.Windows.Forms.Button();
            this._passwordRetype = new System.Windows.Forms.TextBox();
            this._password = new System.Windows.Forms.TextBox();
            this._label2 = new System.Windows.Forms.Label();
            this._label1 = new System.Windows.Forms.Label();
            this._label3 = new System.Windows.Forms.Label();
            this._label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _ok
            // 
            this._ok.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._ok.ForeColor = System.Drawing.Color.Silver;
            this._ok.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._ok.Location = new System.Drawing.Point(139, 228);
            this._ok.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._ok.Name = "_ok";
            this._ok.Size = new System.Drawing.Size(100, 28);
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
            this._cancel.Location = new System.Drawing.Point(320, 228);
            this._cancel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._cancel.Name = "_cancel";
            this._cancel.Size = new System.Drawing.Size(100, 28);
            this._cancel.TabIndex = 9;
            this._cancel.Text = "Cancel";
            // 
            // _passwordRetype
            // 
            this._passwordRetype.Location = new System.Drawing.Point(16, 149);
            this._passwordRetype.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._passwordRetype.Name = "_passwordRetype";
            this._passwordRetype.Size = new System.Drawing.Size(537, 22);
            this._passwordRetype.TabIndex = 12;
            this._passwordRetype.UseSystemPasswordChar = true;
            // 
            // _password
            // 
            this._password.Location = new System.Drawing.Point(16, 80);
            this._password.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._password.Name = "_password";
            this._password.Size = new System.Drawing.Size(537, 22);
            this._password.TabIndex = 11;
            this._password.UseSystemPasswordChar = true;
            // 
            // _label2
            // 
            this._label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._label2.ForeColor = System.Drawing.Color.Silver;
            this._label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._label2.Location = new System.Drawing.Point(16, 119);
            this._label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._label2.Name = "_label2";
            this._label2.Size = new System.Drawing.Size(539, 28);
            this._label2.TabIndex = 13;
            this._label2.Text = "Enter new password again";
            // 
            // _label1
            // 
            this._label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._label1.ForeColor = System.Drawing.Color.Silver;
            this._label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._label1.Location = new System.Drawing.Point(16, 50);
            this._label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._label1.Name = "_label1";
            this._label1.Size = new System.Drawing.Size(245, 28);
            this._label1.TabIndex = 14;
            this._label1.Text = "New password";
            // 
            // _label3
            // 
            this._label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._label3.ForeColor = System.Drawing.Color.Silver;
            this._label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._label3.Location = new System.Drawing.Point(16, 185);
            this._label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._label3.Name = "_label3";
            this._label3.Size = new System.Drawing.Size(539, 31);
            this._label3.TabIndex = 14;
            this._label3.Text = "Important. This password is important for restoring backups in the future. Store i" +
                "t safely.";
            // 
            // _label4
            // 
            this._label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._label4.ForeColor = System.Drawing.Color.Silver;
            this._label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._label4.Location = new System.Drawing.Point(16, 11);
            this._label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._label4.Name = "_label4";
            this._label4.Size = new System.Drawing.Size(539, 39);
            this._label4.TabIndex = 15;
            this._label4.Text = "Enter new backup password, and then enter it again for confirmation.";
            // 
            // SetBackupPasswordDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(64)))), ((int)(((byte)(69)))));
            this.ClientSize = new System.Drawing.Size(565, 270);
            this.Controls.Add(this._label4);
            this.Controls.Add(this._passwordRetype);
            this.Controls.Add(this._password);
            this.Controls.Add(this._label2);
            this.Controls.Add(this._label1);
            this.Controls.Add(this._label3);
            this.Controls.Add(this._cancel);
            this.Controls.Add(this._ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetBackupPasswordDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Change Backup Password";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

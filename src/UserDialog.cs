/*
 * Modal form without a title bar that asks for a user name and a password entered twice, exposing
 * the typed values through User, Pass and Pass2. OK and Cancel close it with the matching
 * DialogResult, and Enter and Esc trigger them. OK is enabled only while the first password box
 * holds text; the form itself does not compare the two passwords.
 */
using System;
using System.Windows.Forms;
using TextResources = SolneDor.TextResources;

namespace AdministrationTool
{
	public class UserDialog : Form
	{
		private System.Windows.Forms.Label _label1;
		private System.Windows.Forms.Label _label2;
		private System.Windows.Forms.Label _label3;
		private System.Windows.Forms.Button _button1;
		private System.Windows.Forms.Button _button2;
		private System.Windows.Forms.TextBox _textBoxName;
		private System.Windows.Forms.TextBox _textBoxPass;
		private System.Windows.Forms.TextBox _textBoxPass2;
		private System.Windows.Forms.Label _label4;
		private System.ComponentModel.Container _components;

		public UserDialog()
		{
			InitializeComponent();

			// Replaces the designer resource texts with localized strings; InitializeComponent
			// must run first so the controls exist.
			_label1.Text = TextResources.Resource1.UserWithColon;
		    _label2.Text = TextResources.Resource1.PasswordWithColon;
            _button1.Text = TextResources.Resource1.ButtonOK;
            _button2.Text = TextResources.Resource1.ButtonCancel;
			_label3.Text = TextResources.Resource1.AdminTool_Second_Password;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_components != null)
				{
					_components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserDialog));
            this._label1 = new System.Windows.Forms.Label();
            this._label2 = new System.Windows.Forms.Label();
            this._label3 = new System.Windows.Forms.Label();
            this._textBoxName = new System.Windows.Forms.TextBox();
            this._textBoxPass = new System.Windows.Forms.TextBox();
            this._textBoxPass2 = new System.Windows.Forms.TextBox();
            this._button1 = new System.Windows.Forms.Button();
            this._button2 = new System.Windows.Forms.Button();
            this._label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _label1
            // 
            this._label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this._label1, "_label1");
            this._label1.Name = "_label1";
            // 
            // _label2
            // 
            resources.ApplyResources(this._label2, "_label2");
            this._label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._label2.Name = "_label2";
            // 
            // _label3
            // 
            resources.ApplyResources(this._label3, "_label3");
            this._label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._label3.Name = "_label3";
            // 
            // _textBoxName
            // 
            resources.ApplyResources(this._textBoxName, "_textBoxName");
            this._textBoxName.Name = "_textBoxName";
            // 
            // _textBoxPass
            // 
            resources.ApplyResources(this._textBoxPass, "_textBoxPass");
            this._textBoxPass.Name = "_textBoxPass";
            this._textBoxPass.UseSystemPasswordChar = true;
            this._textBoxPass.TextChanged += new System.EventHandler(this.TextBoxPass_TextChanged);
            // 
            // _textBoxPass2
            // 
            resources.ApplyResources(this._textBoxPass2, "_textBoxPass2");
            this._textBoxPass2.Name = "_textBoxPass2";
            this._textBoxPass2.UseSystemPasswordChar = true;
            // 
            // _button1
            // 
            resources.ApplyResources(this._button1, "_button1");
            this._button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._button1.Name = "_button1";
            this._button1.UseVisualStyleBackColor = false;
            // 
            // _button2
            // 
            resources.ApplyResources(this._button2, "_button2");
            this._button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._button2.Name = "_button2";
            // 
            // _label4
            // 
            resources.ApplyResources(this._label4, "_label4");
            this._label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._label4.Name = "_label4";
            // 
            // UserDialog
            // 
            this.AcceptButton = this._button1;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(64)))), ((int)(((byte)(69)))));
            this.CancelButton = this._button2;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._label4);
            this.Controls.Add(this._button2);
            this.Controls.Add(this._button1);
            this.Controls.Add(this._textBoxPass2);
            this.Controls.Add(this._textBoxPass);
            this.Controls.Add(this._textBoxName);
            this.Controls.Add(this._label3);
            this.Controls.Add(this._label2);
            this.Controls.Add(this._label1);
            this.ForeColor = System.Drawing.Color.Silver;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "UserDialog";
            this.Load += new System.EventHandler(this.UserDialog_Load);
            this.VisibleChanged += new System.EventHandler(this.UserDialog_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        private void TextBoxPass_TextChanged(Object sender, EventArgs e)
        {
            // Runs only when the text changes, so OK's state before the first edit comes from the
            // designer resources.
            _button1.Enabled = !String.IsNullOrEmpty(_textBoxPass.Text);
        }

        private void UserDialog_VisibleChanged(Object sender, EventArgs e)
        {
            // When the form is shown with a prefilled password, focusing and selecting it lets
            // typing replace it.
            if (Visible && !String.IsNullOrEmpty(_textBoxPass.Text))
            {
                _textBoxPass.Focus();
                _textBoxPass.SelectAll();
            }
        }

        public string User
        {
            get { return _textBoxName.Text; }
            set
            {
                if (_textBoxName.Text == value)
                    return;
                // If a name was already present, the text is simply replaced and the tab order is
                // left as it was.
                if (!String.IsNullOrEmpty(_textBoxName.Text))
                {
                    // yes we cannot change the name; leave focus in Password field
                    _textBoxName.Text = value;
                    return;
                }

                _textBoxName.Text = value;
                // For a first non-empty name, the name box moves to the end of the tab order.
                // Every other control's TabIndex drops by one, and the name box takes
                // Controls.Count - 1, which is 8 with the nine controls added in
                // InitializeComponent, so the filled name box is reached last.
                if (!String.IsNullOrEmpty(value) && (_textBoxName.TabIndex != Controls.Count - 1))
                {
                    foreach (Control control in Controls)
                    {
                        if (control != _textBoxName)
                            control.TabIndex--;
                    }
                    _textBoxName.TabIndex = Controls.Count - 1;
                }

            }
        }

		public string Pass
        {
            get { return _textBoxPass.Text; }
			set { _textBoxPass.Text = value; }
		}

		public string Pass2
        {
            get { return _textBoxPass2.Text; }
			set { _textBoxPass2.Text = value; }
		}

        private void UserDialog_Load(Object sender, EventArgs e)
        {

        }

        protected override CreateParams CreateParams
        {
            get
            {
                // Clearing the caption bits removes the title bar while keeping the fixed dialog
                // frame; Esc through CancelButton still closes the form.
                CreateParams cp = base.CreateParams;
                cp.Style &= ~0x00C00000; // WS_CAPTION
                return cp;
            }
        }
	}
}

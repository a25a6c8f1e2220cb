/*
 * A combo-box dialog whose Culture property maps between its three list entries and CultureInfo.
 * Set Culture before showing the dialog to preselect an entry, and read it after OK.
 */
namespace AdministrationTool
{
    using SolneDor.TextResources;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// Lets the user choose the program language: Windows default, English or Deutsch.
    /// </summary>
    public class LanguageDialog : Form
    {
        #region Fields

        private ComboBox languageComboBox;

        private CultureInfo _presetCulture;

        /// <summary>
        /// Stays -1 until Culture is set, so without a preset no entry matches it and the switch
        /// decides.
        /// </summary>
        private int _presetIndex = -1;

        #endregion

        #region Constructor

        public LanguageDialog()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null stands for the Windows default. A culture of another language selects it too; while
        /// the entry it selected stays chosen, the culture set is given back unchanged.
        /// </summary>
        public CultureInfo Culture
        {
            get
            {
                // Setting en-GB selects English (index 1); reading Culture while English is still
                // chosen gives back en-GB, not en-US.
                if (this.languageComboBox.SelectedIndex == this._presetIndex)
                {
                    return this._presetCulture;
                }

                switch (this.languageComboBox.SelectedIndex)
                {
                    case 1: return new CultureInfo("en-US");
                    case 2: return new CultureInfo("de-DE");
                    default: return null;
                }
            }
            set
            {
                string language = value?.TwoLetterISOLanguageName;
                this._presetCulture = value;
                // Null, or any language other than en and de, maps to Windows default. For
                // example, fr-FR selects entry 0 but is given back as fr-FR while that entry stays
                // chosen.
                this._presetIndex = language == "en" ? 1 : language == "de" ? 2 : 0;
                this.languageComboBox.SelectedIndex = this._presetIndex;
            }
        }

        #endregion

        #region Private Methods

        private void InitializeComponent()
        {
            this.languageComboBox = new ComboBox { Location = new Point(12, 12), Size = new Size(236, 21), DropDownStyle = ComboBoxStyle.DropDownList, Name = "languageComboBox" };
            this.languageComboBox.Items.AddRange(new object[] { "Windows default", "English", "Deutsch" });
            this.languageComboBox.SelectedIndex = 0;
            var okButton = new Button { Location = new Point(45, 50), Size = new Size(75, 23), Text = Resource1.ButtonOK, FlatStyle = FlatStyle.Flat, DialogResult = DialogResult.OK };
            var cancelButton = new Button { Location = new Point(140, 50), Size = new Size(75, 23), Text = Resource1.ButtonCancel, FlatStyle = FlatStyle.Flat, DialogResult = DialogResult.Cancel };

            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.BackColor = Color.FromArgb(60, 64, 69);
            this.ForeColor = Color.Silver;
            this.ClientSize = new Size(260, 85);
            this.Controls.AddRange(new Control[] { this.languageComboBox, okButton, cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LanguageDialog";
            this.ShowInTaskbar = false;
            this.Text = Resource1.Menu_Change_Language;
        }

        #endregion
    }
}

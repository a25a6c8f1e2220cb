namespace AdministrationTool
{
    using System.Windows.Forms;

    /// <summary>
    /// Shows the message boxes through MessageBox.Show.
    /// </summary>
    public class DefaultMessageBoxService : IMessageBoxService
    {
        public DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}

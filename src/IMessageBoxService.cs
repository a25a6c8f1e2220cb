using System.Windows.Forms;

namespace AdministrationTool
{
    /// <summary>
    /// Defines an object that is able to show a modal message box to the user.
    /// </summary>
    public interface IMessageBoxService
    {
        /// <summary>
        /// Displays a modal message box with buttons and icon as specified.
        /// </summary>
        /// <param name="text">The text to display.</param>
        /// <param name="caption">The caption of the message box.</param>
        /// <param name="buttons">Specifies the buttons.</param>
        /// <param name="icon">Specifies the icon.</param>
        /// <returns>The result.</returns>
        DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
    }
}//end namespace

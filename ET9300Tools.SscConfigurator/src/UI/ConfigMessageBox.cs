using System.Windows.Forms;

namespace ET9300Tools.SscConfigurator.UI
{
    /// <summary>
    /// Message box of the configurator, with the window title of the tool
    /// </summary>
    internal static class ConfigMessageBox
    {
        private const string Caption = "SSC Configurator";

        /// <summary>
        /// Shows the text with an OK button and the error icon
        /// </summary>
        internal static DialogResult ShowDialog(string text)
        {
            return ShowDialog(text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        internal static DialogResult ShowDialog(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, Caption, buttons, icon);
        }
    }
}

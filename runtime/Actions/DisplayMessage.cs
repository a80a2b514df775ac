using System.Windows.Forms;

namespace WinAutomation.Actions.Runtime.DisplayActions
{
    /// <summary>
    /// The Display Message action.
    /// </summary>
    public static class DisplayMessage
    {
        /// <summary>
        /// Shows the message in a message box and waits until it is closed.
        /// </summary>
        public static void Execute(string title, string message)
        {
            MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}

using System.Windows.Forms;

namespace DbSharp
{
    /// <summary>
    /// A tool panel docked in the main window; closing it only hides it and tells the main menu.
    /// </summary>
    public class FloatDockPanel : Form
    {
        public FloatDockPanel()
        {
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
                UncheckedMainMenu();
            }
        }

        /// <summary>
        /// Clears the panel's check in the main menu.
        /// </summary>
        protected virtual void UncheckedMainMenu()
        {
        }
    }
}

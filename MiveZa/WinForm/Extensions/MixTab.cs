using System.Windows.Forms;

namespace MiveZa.WinForm.Extensions
{
    /// <summary>
    /// A tab page filled by one control.
    /// </summary>
    public class MixTab : TabPage
    {
        public MixTab(Control control)
        {
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
        }
    }
}

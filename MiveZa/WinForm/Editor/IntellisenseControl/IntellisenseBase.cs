using System.Windows.Forms;

namespace MiveZa.WinForm.Editor.IntellisenseControl
{
    /// <summary>
    /// Base of code completion on a CodeEditor: hands the text area's keys to DoKeyDown and DoKeyUp,
    /// and while the list is open gives it its keys instead of the text.
    /// </summary>
    public class IntellisenseBase
    {
        protected CodeEditor editor;
        protected IntellisenseBox intellisenseBox;

        public virtual CodeEditor Editor
        {
            set
            {
                editor = value;
                if (value != null)
                {
                    value.TextArea.KeyDown += TextArea_KeyDown;
                    value.TextArea.KeyUp += (sender, e) => DoKeyUp(sender, e);
                }
            }
        }

        /// <summary>
        /// Letters, digits and Backspace: the keys that change the word being typed. Modifier bits are
        /// masked off, as Mono's KeyEventArgs.KeyValue keeps them (a Shift+letter would fail).
        /// </summary>
        public static bool IsChracterOrNumberKey(int keyValue)
        {
            keyValue &= (int)Keys.KeyCode;
            return keyValue == (int)Keys.Back
                || (keyValue >= (int)Keys.D0 && keyValue <= (int)Keys.D9)
                || (keyValue >= (int)Keys.A && keyValue <= (int)Keys.Z)
                || (keyValue >= (int)Keys.NumPad0 && keyValue <= (int)Keys.NumPad9);
        }

        protected virtual void DoKeyDown(object sender, KeyEventArgs e)
        {
        }

        protected virtual void DoKeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Up, Down, Home, End, Enter and Tab go to the open list: the text does not see them, and they
        /// come to DoKeyUp only.
        /// </summary>
        private void TextArea_KeyDown(object sender, KeyEventArgs e)
        {
            if (intellisenseBox != null && intellisenseBox.Visible)
            {
                switch (e.KeyCode)
                {
                    case Keys.Up:
                    case Keys.Down:
                    case Keys.Home:
                    case Keys.End:
                    case Keys.Enter:
                    case Keys.Tab:
                        e.SuppressKeyPress = true;
                        return;
                }
            }

            DoKeyDown(sender, e);
        }
    }
}

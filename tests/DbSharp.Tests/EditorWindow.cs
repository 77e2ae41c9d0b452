using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using MiveZa.WinForm.Editor;
using Xunit;

namespace DbSharp.Tests
{
    /// <summary>
    /// Tests that type on the X display's keyboard: they run alone, as the keyboard goes to one window.
    /// </summary>
    [CollectionDefinition("X keyboard", DisableParallelization = true)]
    public class XKeyboardCollection
    {
    }

    /// <summary>
    /// A shown window holding a CodeEditor, typed on through the X display's keyboard (XTest) while a
    /// message loop runs, so each key reaches the editor as a user's does: PreviewKeyDown, KeyDown,
    /// KeyPress and KeyUp.
    /// </summary>
    public sealed class EditorWindow : IDisposable
    {
        private readonly Form form = new Form { ClientSize = new Size(640, 400) };
        private readonly IntPtr display;
        /// <summary>
        /// Keys sent whose KeyUp the editor has not yet raised.
        /// </summary>
        private int unreleased;

        public EditorWindow()
        {
            Editor = new CodeEditor { Dock = DockStyle.Fill };
            Editor.TextArea.KeyUp += (sender, e) => unreleased--;
            form.Controls.Add(Editor);
            form.Show();
            Editor.TextArea.Focus();
            display = XOpenDisplay(IntPtr.Zero);
            XSetInputFocus(display, form.Handle, 2, IntPtr.Zero);
            Pump();
        }

        public CodeEditor Editor { get; }

        /// <summary>
        /// Types printable characters, with Shift where the keyboard needs it.
        /// </summary>
        public void Type(string text)
        {
            foreach (char c in text)
            {
                IntPtr keysym = (IntPtr)c;
                uint keycode = XKeysymToKeycode(display, keysym);
                bool shift = XKeycodeToKeysym(display, keycode, 0) != keysym;
                Tap(keycode, shift ? "Shift_L" : null);
            }

            Pump();
        }

        /// <summary>
        /// Presses keys by their X names, such as "Home", "Down" or "Escape"; "Shift+" or "Control+"
        /// holds that modifier.
        /// </summary>
        public void Press(params string[] keys)
        {
            foreach (string key in keys)
            {
                string[] parts = key.Split('+');
                Tap(XKeysymToKeycode(display, XStringToKeysym(parts[parts.Length - 1])), parts.Length > 1 ? parts[0] + "_L" : null);
            }

            Pump();
        }

        public void Dispose()
        {
            form.Dispose();
            XCloseDisplay(display);
        }

        private void Tap(uint keycode, string modifier)
        {
            uint modifierCode = modifier == null ? 0u : XKeysymToKeycode(display, XStringToKeysym(modifier));
            if (modifier != null)
            {
                XTestFakeKeyEvent(display, modifierCode, true, IntPtr.Zero);
            }

            XTestFakeKeyEvent(display, keycode, true, IntPtr.Zero);
            XTestFakeKeyEvent(display, keycode, false, IntPtr.Zero);
            unreleased += modifier == null ? 1 : 2;
            if (modifier != null)
            {
                XTestFakeKeyEvent(display, modifierCode, false, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Runs a message loop (DoEvents would skip PreviewKeyDown) until the editor has raised KeyUp
        /// for every key sent, and throws what a handler threw.
        /// </summary>
        private void Pump()
        {
            XSync(display, false);
            ApplicationContext context = new ApplicationContext();
            Exception error = null;
            ThreadExceptionEventHandler onError = (sender, e) => error = error ?? e.Exception;
            DateTime deadline = DateTime.Now.AddSeconds(10);
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 20 })
            {
                timer.Tick += (sender, e) =>
                {
                    if (unreleased <= 0 || DateTime.Now > deadline)
                    {
                        context.ExitThread();
                    }
                };
                timer.Start();
                Application.ThreadException += onError;
                Application.Run(context);
                Application.ThreadException -= onError;
            }

            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }

            Assert.True(unreleased <= 0, "The editor did not get every key.");
        }

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);

        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern int XSync(IntPtr display, bool discard);

        [DllImport("libX11.so.6")]
        private static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XStringToKeysym(string name);

        [DllImport("libX11.so.6")]
        private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XKeycodeToKeysym(IntPtr display, uint keycode, int index);

        [DllImport("libXtst.so.6")]
        private static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool isPress, IntPtr delay);
    }
}

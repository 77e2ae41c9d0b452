using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace DbSharp.Tests
{
    /// <summary>
    /// Drives the program's windows as a user would: pumps its messages and answers its modal dialogs.
    /// </summary>
    public static class Ui
    {
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static Ui()
        {
            var thread = new Thread(() =>
            {
                foreach (var action in work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>Runs the action on the one thread that owns every window, as the program's own thread does.</summary>
        public static void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static void Pump(Func<bool> until, int timeoutMs = 20000)
        {
            var watch = Stopwatch.StartNew();
            while (!until())
            {
                if (watch.ElapsedMilliseconds > timeoutMs)
                    throw new TimeoutException();
                Application.DoEvents();
                Application.RaiseIdle(EventArgs.Empty);
                Thread.Sleep(5);
            }
        }

        /// <summary>Acts on the next modal form that matches, once it shows.</summary>
        public static void OnDialog<T>(Action<T> act, Func<T, bool> match = null) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 30 };
            timer.Tick += delegate
            {
                var form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible && f.Modal && (match == null || match(f)));
                if (form == null)
                    return;
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        /// <summary>Answers the next message box and returns what it said.</summary>
        public static Func<string> AnswerMessageBox(DialogResult answer)
        {
            string text = null;
            OnDialog<Form>(f =>
            {
                text = string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)) + " " + f.Text;
                f.DialogResult = answer;
            }, f => f.GetType().Name == "MessageBoxForm");
            return () => text;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>Clicks the item of a menu or tool bar, at any depth, whose name or text is given, once it is enabled.</summary>
        public static void Click(ToolStrip menu, string nameOrText)
        {
            IEnumerable<ToolStripItem> All(ToolStripItemCollection items) =>
                items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripMenuItem m ? All(m.DropDownItems) : new ToolStripItem[0]));
            var item = All(menu.Items).Single(i => i.Name == nameOrText || i.Text == nameOrText);
            Pump(() => item.Enabled);
            item.PerformClick();
        }
    }
}

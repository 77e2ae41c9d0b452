/*
 * Starts the app: enables visual styles, then runs the message loop on MainForm.Instance until
 * that form closes.
 */
using System;
using System.Windows.Forms;

namespace DbSharp
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(MainForm.Instance);
        }        
    }
}

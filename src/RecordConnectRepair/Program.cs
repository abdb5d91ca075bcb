using System;
using System.Windows.Forms;

namespace RecordConnectRepair
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The form is shown modally with no message loop started, so the program ends as soon
            // as the dialog closes.
            new MainForm().ShowDialog();

        }
    }
}

using System;
using System.Windows.Forms;

namespace Packing
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Visual styles and text rendering must be set before any form is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The process ends when this main form closes.
            Application.Run(new Form1());
        }
    }
}

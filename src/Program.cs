/*
 * Turns the first command-line argument into a mode number for Form1: 1 for "install", 2 for
 * "uninstall", 3 for "restart", and 4 for an argument whose Right(4), upper-cased, is "GFIL". In
 * mode 4 that argument is also passed on as the file. A named mutex allows only one running
 * instance; a second start shows a message and exits. The first instance shows the splash screen,
 * runs Form1 and releases the mutex when the form closes.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace tManager
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Stays 0 when there are no arguments or the first one is not recognized. The
            // comparisons with Equals are case-sensitive.
            byte   mode = 0;
            string file = "";
            if (args.Length > 0)
            {
                if (args[0].Equals("uninstall"))
                    mode = 2;
                else if (args[0].Equals("install"))
                    mode = 1;
                else if (args[0].Equals("restart"))
                    mode = 3;
                else if (args[0].Right(4).ToUpper() == "GFIL")
                {
                    mode = 4;
                    file = args[0].TrimEnd();
                }
            }
            // The mutex is named after the product name. createdNew is false when another process
            // already holds it.
            Mutex mutex = new Mutex(true, System.Windows.Forms.Application.ProductName, out bool createdNew);
            if (createdNew)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Splashscreen splashScreen = new Splashscreen();
                splashScreen.Show();
                Form1 form = new Form1(mode,file);
                // The handler is attached before Application.Run, so unhandled exceptions on the
                // UI thread go to the form.
                Application.ThreadException +=
                new ThreadExceptionEventHandler(form.UnhandledThreadExceptionHandler);
                Application.Run(form);
                mutex.ReleaseMutex();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("texManager has already been started...", "Info", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }
    }
}

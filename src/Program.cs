/*
 * Starts the program by reading log4net settings from the application configuration, then runs the
 * main window with a logger until that window closes.
 */
using System;
using System.Windows.Forms;
using log4net;
using log4net.Config;

namespace PodcastDiscovery
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            XmlConfigurator.Configure();
            ILog log = LogManager.GetLogger(typeof(Program));
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain(log));
        }
    }
}

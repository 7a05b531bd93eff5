/*
 * Starts the configurator: sets visual styles and text rendering before any window exists, builds
 * the main window from the command-line arguments, and runs its message loop.
 */
#region Using

using System;
using System.Windows.Forms;

#endregion

namespace ET9300Tools.SscConfigurator
{
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);

      UI.SscToolMainWindow MainWindow = new UI.SscToolMainWindow(args);

      Application.Run(MainWindow);
    }
  }
}

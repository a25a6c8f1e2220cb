/*
 * Entry point that enables visual styles and runs VmsAdministration as the main form on an STA
 * thread.
 */
using System;
using System.Windows.Forms;

namespace AdministrationTool
{
  public static class Program
  {
    [STAThread]
    public static void Main()
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new VmsAdministration());
    }

  }
}

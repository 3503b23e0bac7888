/*
 * Runs AutoUpdateFrm as the main window, with visual styles on and GDI text rendering as the
 * default.
 */
using System;
using System.Windows.Forms;

namespace LT55AutoUpdate
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new AutoUpdateFrm());
        }
    }
}

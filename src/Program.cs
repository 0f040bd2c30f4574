/*
 * Entry point: turns on visual styles and runs FCS_Main on an STA thread until the window closes.
 */
using System;
using System.Windows.Forms;

namespace FahrwerksControllerSetup
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FCS_Main());
        }
    }
}

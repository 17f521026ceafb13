/*
 * Runs FrmDoorSill as the main window; closing it ends the program.
 */
using System;
using System.Windows.Forms;

namespace PunchAndWeld
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FrmDoorSill());
        }
    }
}

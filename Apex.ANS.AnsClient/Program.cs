/*
 * Runs frmConfig as the main window; the program ends when it closes.
 */
using System;
using System.Windows.Forms;

namespace Apex.ANS.AnsClient
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new frmConfig());
        }
    }
}

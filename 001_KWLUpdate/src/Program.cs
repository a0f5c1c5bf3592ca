/*
 * Entry point: enables visual styles, then runs Form1 until it closes.
 */
using System;
using System.Windows.Forms;

namespace KWL_Update
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Form1());
        }
    }
}

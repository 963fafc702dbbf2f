using System;
using System.Windows.Forms;

namespace Pelberia
{
    static class Program
    {
        /// <summary>
        /// The main entry point: opens Form1.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new Form1());
        }
    }
}

/*
 * Starts the application by running ApplicationForm on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace BIMReview
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new ApplicationForm());
        }
    }
}

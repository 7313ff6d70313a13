using System;
using Brimemex.Application.Forms;
using Brimemex.Authentication;
using Brimemex.Core.Entities;

namespace Brimemex
{
    static class Program
    {
        /// <summary>
        /// Signs the user in, then opens the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.Run(new AuthenticationForm());
            if (Session.User?.IsAuthenticated == true)
                System.Windows.Forms.Application.Run(new ApplicationForm());
        }
    }
}

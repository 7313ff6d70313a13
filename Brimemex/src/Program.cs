using System;
using Brimemex.Application.Forms;
using Brimemex.Authentication;
using Brimemex.Core.Entities;

namespace Brimemex
{
    static class Program
    {
        /// <summary>
        /// Signs the user in, then opens the main window; with arguments, runs the machine
        /// interface relay headless instead (for example "--dry-run", or one file's path).
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.Run(new AuthenticationForm());
            if (Session.User?.IsAuthenticated != true)
                return 1;
            if (args.Length > 0)
                return MachineInterface.Processing.RelayRunner.Run(args);
            System.Windows.Forms.Application.Run(new ApplicationForm());
            return 0;
        }
    }
}

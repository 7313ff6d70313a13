/*
 * Keeps one MenuItem and one SubMenuItem in public static fields that any code in the process
 * shares and may overwrite.
 */
using Brimemex;
using Brimemex.Authentication;
using Brimemex.Controls;
using Brimemex.Core.Classes;
using Brimemex.Core.Controls;
using Brimemex.Core.Entities;
using System;
using MenuItem = Brimemex.Core.Entities.MenuItem;
using Object = System.Object;
using SubMenuItem = Brimemex.Controls.SubMenuItem;
using System.Windows.Forms;
using Brimemex.Application.Classes;

namespace Brimemex.Classes
{
    public static class Session
    {
        /// <summary>
        /// Stays null until some caller assigns it.
        /// </summary>
        public static MenuItem MenuItem;
        public static SubMenuItem SubMenuItem;
    }
}

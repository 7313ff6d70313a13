using Brimemex;
using Brimemex.Authentication;
using Brimemex.Controls;
using Brimemex.Core.Classes;
using Brimemex.Core.Controls;
using Brimemex.Core.Entities;
using Brimemex.Forms;
using System;
using MenuItem = Brimemex.Controls.MenuItem;
using Message = Brimemex.Core.Entities.Message;
using Object = System.Object;
using SubMenuItem = Brimemex.Controls.SubMenuItem;
using System.Windows.Forms;
using Scheduler = Brimemex.Andrology.Entities.Schedule;
using MenuStrip = Brimemex.Controls.MenuStrip;
using Brimemex.Core.Events;
using Services = Brimemex.Application.Services;
using Brimemex.Core.Entities.Enums;
using Brimemex.Application.Classes;

namespace Brimemex.Classes
{
    public static class Session
    {
        public static MenuItem MenuItem;
        public static SubMenuItem SubMenuItem;
    }
}

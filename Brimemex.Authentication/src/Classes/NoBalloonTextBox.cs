/*
 * A TextBox that drops the balloon-tip window message before the base handler, so no balloon
 * appears.
 */
using System.Windows.Forms;

namespace Brimemex.Authentication.Classes
{
    public class NoBalloonTextBox : TextBox
    {
        private const int EM_SHOWBALLOONTIP = 0x1503;

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == EM_SHOWBALLOONTIP) return;
            base.WndProc(ref m);
        }
    }
}

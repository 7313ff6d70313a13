using System;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using System.Drawing.Drawing2D;
using Brimemex.Core.Entities;
using Brimemex.Classes;
using Type = System.Type;

namespace Brimemex.Controls
{
    /// <summary>
	/// Specifies the type of window that a form or UserControl represents.
	/// </summary>
	public enum Types : byte
    {
        Form,
        Control
    }
}

/*
 * Declares a single member, DrawMenuStructure, which a host implements to draw its menu structure
 * on request.
 */
using System.Windows.Forms;

namespace Brimemex.Core.Controls
{
    public interface IMenuHost
    {
       void DrawMenuStructure();               
    }
}

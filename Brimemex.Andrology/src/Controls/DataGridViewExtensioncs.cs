/*
 * Adds a DoubleBuffered extension that sets the non-public DoubleBuffered property of a
 * DataGridView through reflection, turning double buffering on or off.
 */
using System.Reflection;
using System.Windows.Forms;

namespace Brimemex.Andrology.Controls

{
    public static class DataGridViewExtensioncs
    {
        public static void DoubleBuffered(this DataGridView dgv, bool setting)
        {
            dgv.GetType().GetProperty("DoubleBuffered", 
                BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(dgv, setting, null);
        }
    }
}

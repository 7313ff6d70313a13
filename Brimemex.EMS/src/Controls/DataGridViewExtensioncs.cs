/*
 * Adds an extension method that sets a DataGridView's non-public DoubleBuffered property through
 * reflection.
 */
using System.Windows.Forms;

namespace Brimemex.EMS.Controls
{
    public static class DataGridViewExtensioncs
    {
        public static void DoubleBuffered(this DataGridView dgv, bool setting)
        {
            dgv.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(dgv, setting, null);
        }
    }
}

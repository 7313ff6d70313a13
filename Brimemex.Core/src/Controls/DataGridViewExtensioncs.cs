/*
 * Extension that sets a DataGridView's non-public DoubleBuffered property through reflection,
 * because the grid does not expose it publicly.
 */
using System.Reflection;
using System.Windows.Forms;

namespace Brimemex.Core.Controls
{
    public static class DataGridViewExtensioncs
    {
        public static void DoubleBuffered(this DataGridView dgv, bool setting)
        {
            PropertyInfo property = dgv.GetType().GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            property.SetValue(dgv, setting, null);
        }
    }
}

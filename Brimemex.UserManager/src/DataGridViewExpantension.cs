/*
 * Gives any DataGridView an extension method that turns its non-public DoubleBuffered property on
 * or off through reflection.
 */
namespace Brimemex.UserManager.Controls
{
    using System.Windows.Forms;

    public static class DataGridViewExpantension
    {
        public static void DoubleBuffered(this DataGridView dgv, bool setting)
        {
            dgv.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(dgv, setting, null);
        }
    }
}

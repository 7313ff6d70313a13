/*
 * Adds a grid extension that switches double buffering on or off through reflection.
 */
using System;
using System.Windows.Forms;
using System.Reflection;


namespace Brimemex.ReportViewer.Controls
{
    public static class DataGridViewExtensioncs
    {
        public static void DoubleBuffered(this DataGridView dgv, bool setting)
        {
            Type dgvType = dgv.GetType();
            // DoubleBuffered is protected on Control, hence NonPublic.
            PropertyInfo pi = dgvType.GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            pi.SetValue(dgv, setting, null);
        }
    }    
    
}

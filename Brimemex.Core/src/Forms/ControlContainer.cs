using System;
using System.Drawing;
using System.Windows.Forms;

namespace Brimemex.Core.Forms
{
    /// <summary>
    /// Plain window that hosts one control filling it, for showing a user control on its own.
    /// </summary>
    public class ControlContainer : Form
    {
        private System.ComponentModel.IContainer components;

        public ControlContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces whatever the window hosted with the control, docked to fill, and sets the
        /// title. The window keeps its size.
        /// </summary>
        public void SetControl(Control control, string title)
        {
            this.SuspendLayout();
            this.Controls.Clear();
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                this.Controls.Add(control);
            }
            this.Text = title ?? "";
            this.ResumeLayout(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(1000, 700);
            this.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.Name = "ControlContainer";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "";
            this.ResumeLayout(false);
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace Brimemex.Core.Forms
{
    /// <summary>
    /// Small borderless "busy" window with one line of text. Callers Show it, update it with
    /// SetText while they work, and Close it.
    /// </summary>
    public class ActivityIndicator : Form
    {
        private System.ComponentModel.IContainer components;
        private Label lblText;

        public ActivityIndicator()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Repaints at once, so the text shows even while the caller keeps the UI thread busy.
        /// </summary>
        public void SetText(string text)
        {
            this.lblText.Text = text ?? "";
            this.lblText.Refresh();
        }

        /// <summary>
        /// Shows the window and paints it before returning.
        /// </summary>
        public new void Show()
        {
            base.Show();
            this.Refresh();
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
            this.lblText = new Label();
            this.SuspendLayout();

            this.lblText.BackColor = Color.White;
            this.lblText.Dock = DockStyle.Fill;
            this.lblText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblText.ForeColor = Color.FromArgb(64, 64, 64);
            this.lblText.Name = "lblText";
            this.lblText.Padding = new Padding(12);
            this.lblText.TabIndex = 0;
            this.lblText.Text = "Please wait...";
            this.lblText.TextAlign = ContentAlignment.MiddleCenter;

            // No border of its own: the one-pixel padding shows the grey back colour as a frame.
            this.BackColor = Color.Gray;
            this.ClientSize = new Size(320, 100);
            this.ControlBox = false;
            this.Controls.Add(this.lblText);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "ActivityIndicator";
            this.Padding = new Padding(1);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}

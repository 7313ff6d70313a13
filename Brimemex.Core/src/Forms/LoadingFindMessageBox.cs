/*
 * Fixed tool window with no title text, centred on screen and kept off the taskbar. It shows only
 * a "Loading..." label that fills its client area and has no logic beyond building that layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Brimemex.Core.Forms
{
    /// <summary>
    /// Small "loading" notice. Its one user, Tools.ReactivateTemplates.cs, only imports it with using static and
    /// takes no member or nested type from it.
    /// </summary>
    public class LoadingFindMessageBox : Form
    {
        private System.ComponentModel.IContainer components;
        private Label lblMessage;

        public LoadingFindMessageBox()
        {
            InitializeComponent();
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
            this.lblMessage = new Label();
            this.SuspendLayout();

            this.lblMessage.Dock = DockStyle.Fill;
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "Loading...";
            this.lblMessage.TextAlign = ContentAlignment.MiddleCenter;

            this.ClientSize = new Size(300, 90);
            this.Controls.Add(this.lblMessage);
            this.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "LoadingFindMessageBox";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "";
            this.ResumeLayout(false);
        }
    }
}

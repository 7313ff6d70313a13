namespace Brimemex.Application.Forms
{
    partial class ApplicationForm
    {
        private System.ComponentModel.IContainer components = null;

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
            this.panMenu = new System.Windows.Forms.FlowLayoutPanel();
            this.panControl = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panMenu
            // 
            this.panMenu.AutoScroll = true;
            this.panMenu.BackColor = System.Drawing.Color.FromArgb(19, 23, 24);
            this.panMenu.Dock = System.Windows.Forms.DockStyle.Left;
            this.panMenu.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.panMenu.Name = "panMenu";
            this.panMenu.Size = new System.Drawing.Size(260, 800);
            this.panMenu.WrapContents = false;
            // 
            // panControl
            // 
            this.panControl.BackColor = System.Drawing.Color.White;
            this.panControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panControl.Name = "panControl";
            // 
            // ApplicationForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1280, 800);
            this.Controls.Add(this.panControl);
            this.Controls.Add(this.panMenu);
            this.Name = "ApplicationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Brimemex";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.FlowLayoutPanel panMenu;
        private System.Windows.Forms.Panel panControl;
    }
}

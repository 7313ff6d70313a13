namespace Brimemex.UserManager.Controls
{
    partial class ContactPage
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
            this.pgContact = new Brimemex.Core.Controls.PropertyGrid();
            this.pgNotification = new Brimemex.Core.Controls.PropertyGrid();
            this.SuspendLayout();
            // 
            // pgContact
            // 
            this.pgContact.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgContact.Name = "pgContact";
            this.pgContact.TabIndex = 0;
            // 
            // pgNotification
            // 
            this.pgNotification.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pgNotification.Name = "pgNotification";
            this.pgNotification.Size = new System.Drawing.Size(800, 130);
            this.pgNotification.TabIndex = 1;
            // 
            // ContactPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pgContact);
            this.Controls.Add(this.pgNotification);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.Name = "ContactPage";
            this.Size = new System.Drawing.Size(800, 420);
            this.ResumeLayout(false);
        }

        private Core.Controls.PropertyGrid pgContact;
        private Core.Controls.PropertyGrid pgNotification;
    }
}

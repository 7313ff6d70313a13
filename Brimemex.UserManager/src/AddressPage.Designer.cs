namespace Brimemex.UserManager.Controls
{
    partial class AddressPage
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
            this.pgAddress = new Brimemex.Core.Controls.PropertyGrid();
            this.SuspendLayout();
            // 
            // pgAddress
            // 
            this.pgAddress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgAddress.Name = "pgAddress";
            this.pgAddress.TabIndex = 0;
            // 
            // AddressPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pgAddress);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.Name = "AddressPage";
            this.Size = new System.Drawing.Size(800, 420);
            this.ResumeLayout(false);
        }

        private Core.Controls.PropertyGrid pgAddress;
    }
}

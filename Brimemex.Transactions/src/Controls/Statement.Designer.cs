namespace Brimemex.Transactions.Controls
{
    partial class Statement
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblDuplicateHoursCheck = new System.Windows.Forms.Label();
            this.tbDuplicateHoursCheck = new System.Windows.Forms.TextBox();
            this.lblAdditionalEmailAddress = new System.Windows.Forms.Label();
            this.tbAdditionalEmailAddress = new System.Windows.Forms.TextBox();
            this.lblBalanceBroughtForwardDays = new System.Windows.Forms.Label();
            this.tbBalanceBroughtForwardDays = new System.Windows.Forms.TextBox();
            this.cbSuppressDuplicateEmails = new System.Windows.Forms.CheckBox();
            this.cbSendNewsletter = new System.Windows.Forms.CheckBox();
            this.cbIncludeInvoice = new System.Windows.Forms.CheckBox();
            this.dtpInvoice = new System.Windows.Forms.DateTimePicker();
            this.btnSendStatements = new System.Windows.Forms.Button();
            this.lblLoading = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblDuplicateHoursCheck
            // 
            this.lblDuplicateHoursCheck.AutoSize = true;
            this.lblDuplicateHoursCheck.Location = new System.Drawing.Point(20, 23);
            this.lblDuplicateHoursCheck.Text = "Duplicate Hours Check";
            // 
            // tbDuplicateHoursCheck
            // 
            this.tbDuplicateHoursCheck.Location = new System.Drawing.Point(220, 20);
            this.tbDuplicateHoursCheck.Size = new System.Drawing.Size(80, 20);
            this.tbDuplicateHoursCheck.Text = "24";
            // 
            // lblAdditionalEmailAddress
            // 
            this.lblAdditionalEmailAddress.AutoSize = true;
            this.lblAdditionalEmailAddress.Location = new System.Drawing.Point(20, 53);
            this.lblAdditionalEmailAddress.Text = "Additional Email Address";
            // 
            // tbAdditionalEmailAddress
            // 
            this.tbAdditionalEmailAddress.Location = new System.Drawing.Point(220, 50);
            this.tbAdditionalEmailAddress.Size = new System.Drawing.Size(250, 20);
            // 
            // lblBalanceBroughtForwardDays
            // 
            this.lblBalanceBroughtForwardDays.AutoSize = true;
            this.lblBalanceBroughtForwardDays.Location = new System.Drawing.Point(20, 83);
            this.lblBalanceBroughtForwardDays.Text = "Balance Brought Forward Days";
            // 
            // tbBalanceBroughtForwardDays
            // 
            this.tbBalanceBroughtForwardDays.Location = new System.Drawing.Point(220, 80);
            this.tbBalanceBroughtForwardDays.Size = new System.Drawing.Size(80, 20);
            this.tbBalanceBroughtForwardDays.Text = "120";
            // 
            // cbSuppressDuplicateEmails
            // 
            this.cbSuppressDuplicateEmails.AutoSize = true;
            this.cbSuppressDuplicateEmails.Checked = true;
            this.cbSuppressDuplicateEmails.Location = new System.Drawing.Point(20, 113);
            this.cbSuppressDuplicateEmails.Text = "Suppress Duplicate Emails";
            // 
            // cbSendNewsletter
            // 
            this.cbSendNewsletter.AutoSize = true;
            this.cbSendNewsletter.Location = new System.Drawing.Point(20, 143);
            this.cbSendNewsletter.Text = "Send Newsletter";
            // 
            // cbIncludeInvoice
            // 
            this.cbIncludeInvoice.AutoSize = true;
            this.cbIncludeInvoice.Location = new System.Drawing.Point(20, 173);
            this.cbIncludeInvoice.Text = "Include Invoice of";
            // 
            // dtpInvoice
            // 
            this.dtpInvoice.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpInvoice.Location = new System.Drawing.Point(220, 170);
            this.dtpInvoice.Size = new System.Drawing.Size(120, 20);
            // 
            // btnSendStatements
            // 
            this.btnSendStatements.Location = new System.Drawing.Point(20, 210);
            this.btnSendStatements.Size = new System.Drawing.Size(160, 30);
            this.btnSendStatements.Text = "Send Statements";
            this.btnSendStatements.Click += new System.EventHandler(this.btnSendStatements_Click_1);
            // 
            // lblLoading
            // 
            this.lblLoading.AutoSize = true;
            this.lblLoading.Location = new System.Drawing.Point(20, 255);
            this.lblLoading.Text = "";
            // 
            // Statement
            // 
            this.Controls.Add(this.lblDuplicateHoursCheck);
            this.Controls.Add(this.tbDuplicateHoursCheck);
            this.Controls.Add(this.lblAdditionalEmailAddress);
            this.Controls.Add(this.tbAdditionalEmailAddress);
            this.Controls.Add(this.lblBalanceBroughtForwardDays);
            this.Controls.Add(this.tbBalanceBroughtForwardDays);
            this.Controls.Add(this.cbSuppressDuplicateEmails);
            this.Controls.Add(this.cbSendNewsletter);
            this.Controls.Add(this.cbIncludeInvoice);
            this.Controls.Add(this.dtpInvoice);
            this.Controls.Add(this.btnSendStatements);
            this.Controls.Add(this.lblLoading);
            this.Name = "Statement";
            this.Size = new System.Drawing.Size(600, 300);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblDuplicateHoursCheck;
        private System.Windows.Forms.TextBox tbDuplicateHoursCheck;
        private System.Windows.Forms.Label lblAdditionalEmailAddress;
        private System.Windows.Forms.TextBox tbAdditionalEmailAddress;
        private System.Windows.Forms.Label lblBalanceBroughtForwardDays;
        private System.Windows.Forms.TextBox tbBalanceBroughtForwardDays;
        private System.Windows.Forms.CheckBox cbSuppressDuplicateEmails;
        private System.Windows.Forms.CheckBox cbSendNewsletter;
        private System.Windows.Forms.CheckBox cbIncludeInvoice;
        private System.Windows.Forms.DateTimePicker dtpInvoice;
        private System.Windows.Forms.Button btnSendStatements;
        private System.Windows.Forms.Label lblLoading;
    }
}

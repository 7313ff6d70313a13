namespace Brimemex.Transactions.Controls
{
    partial class TransactionsList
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
            this.components = new System.ComponentModel.Container();
            this.panSearch = new System.Windows.Forms.Panel();
            this.tbSearch = new Brimemex.Core.Forms.MyTextBox();
            this.ibPageRight = new FontAwesomeIcons.IconButton();
            this.lblLoading = new System.Windows.Forms.Label();
            this.lblColumnName = new System.Windows.Forms.Label();
            this.invoicesDataGridView = new System.Windows.Forms.DataGridView();
            this.View = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvSummary = new System.Windows.Forms.DataGridView();
            this.cmsSearch = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.companyNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clientNumberToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.invoiceNumberToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recipientEmailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsRowOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.invoicesDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSummary)).BeginInit();
            this.panSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // panSearch
            // 
            this.panSearch.Controls.Add(this.tbSearch);
            this.panSearch.Controls.Add(this.ibPageRight);
            this.panSearch.Controls.Add(this.lblLoading);
            this.panSearch.Controls.Add(this.lblColumnName);
            this.panSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.panSearch.Height = 60;
            this.panSearch.Click += new System.EventHandler(this.panSearch_Click);
            // 
            // tbSearch
            // 
            this.tbSearch.ContextMenuStrip = this.cmsSearch;
            this.tbSearch.Location = new System.Drawing.Point(8, 8);
            this.tbSearch.Size = new System.Drawing.Size(400, 20);
            this.tbSearch.DelayedTextChanged += new System.EventHandler(this.tbSearch_DelayedTextChanged);
            // 
            // ibPageRight
            // 
            this.ibPageRight.IconType = FontAwesomeIcons.IconType.ArrowCircleRight;
            this.ibPageRight.Location = new System.Drawing.Point(415, 6);
            this.ibPageRight.Size = new System.Drawing.Size(24, 24);
            // 
            // lblLoading
            // 
            this.lblLoading.AutoSize = true;
            this.lblLoading.Location = new System.Drawing.Point(8, 36);
            // 
            // lblColumnName
            // 
            this.lblColumnName.AutoSize = true;
            this.lblColumnName.Location = new System.Drawing.Point(450, 10);
            // 
            // invoicesDataGridView
            // 
            this.invoicesDataGridView.AllowUserToAddRows = false;
            this.invoicesDataGridView.AllowUserToDeleteRows = false;
            this.invoicesDataGridView.ReadOnly = true;
            this.invoicesDataGridView.RowHeadersVisible = false;
            this.invoicesDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.invoicesDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.View });
            this.invoicesDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.invoicesDataGridView.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.invoicesDataGridView_CellMouseMove);
            this.invoicesDataGridView.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.invoicesDataGridView_CellMouseClick);
            this.invoicesDataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.invoicesDataGridView_CellDoubleClick);
            // 
            // View
            // 
            this.View.HeaderText = "View";
            this.View.Name = "View";
            this.View.Width = 60;
            // 
            // dgvSummary
            // 
            this.dgvSummary.AllowUserToAddRows = false;
            this.dgvSummary.ReadOnly = true;
            this.dgvSummary.RowHeadersVisible = false;
            this.dgvSummary.ColumnCount = 3;
            this.dgvSummary.Columns[0].HeaderText = "";
            this.dgvSummary.Columns[1].HeaderText = "Total";
            this.dgvSummary.Columns[2].HeaderText = "VAT";
            this.dgvSummary.Rows.Add("Invoices", "--.--", "--.--");
            this.dgvSummary.Rows.Add("Credits", "--.--", "--.--");
            this.dgvSummary.Rows.Add("Payments", "--.--", "--.--");
            this.dgvSummary.Rows.Add("Discounts", "--.--", "--.--");
            this.dgvSummary.Rows.Add("Balance", "--.--", "--.--");
            this.dgvSummary.Rows.Add("", "", "");
            this.dgvSummary.Rows.Add("", "", "");
            this.dgvSummary.Dock = System.Windows.Forms.DockStyle.Right;
            this.dgvSummary.Width = 260;
            // 
            // cmsSearch
            // 
            this.cmsSearch.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.companyNameToolStripMenuItem, this.clientNumberToolStripMenuItem, this.invoiceNumberToolStripMenuItem, this.recipientEmailToolStripMenuItem });
            this.companyNameToolStripMenuItem.Text = "Company Name";
            this.companyNameToolStripMenuItem.Tag = "CompanyName";
            this.companyNameToolStripMenuItem.Click += new System.EventHandler(this.companyNameToolStripMenuItem_Click);
            this.clientNumberToolStripMenuItem.Text = "Client Number";
            this.clientNumberToolStripMenuItem.Tag = "ClientNumber";
            this.clientNumberToolStripMenuItem.Click += new System.EventHandler(this.clientNumberToolStripMenuItem_Click);
            this.invoiceNumberToolStripMenuItem.Text = "Invoice Number";
            this.invoiceNumberToolStripMenuItem.Tag = "InvoiceNumber";
            this.invoiceNumberToolStripMenuItem.Click += new System.EventHandler(this.invoiceNumberToolStripMenuItem_Click);
            this.recipientEmailToolStripMenuItem.Text = "Recipient Email";
            this.recipientEmailToolStripMenuItem.Tag = "RecipientEmail";
            this.recipientEmailToolStripMenuItem.Click += new System.EventHandler(this.recipientEmailToolStripMenuItem_Click);
            // 
            // TransactionsList
            // 
            this.Controls.Add(this.invoicesDataGridView);
            this.Controls.Add(this.dgvSummary);
            this.Controls.Add(this.panSearch);
            this.Name = "TransactionsList";
            this.Size = new System.Drawing.Size(1000, 600);
            ((System.ComponentModel.ISupportInitialize)(this.invoicesDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSummary)).EndInit();
            this.panSearch.ResumeLayout(false);
            this.panSearch.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panSearch;
        private Brimemex.Core.Forms.MyTextBox tbSearch;
        private FontAwesomeIcons.IconButton ibPageRight;
        private System.Windows.Forms.Label lblLoading;
        private System.Windows.Forms.Label lblColumnName;
        private System.Windows.Forms.DataGridView invoicesDataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn View;
        private System.Windows.Forms.DataGridView dgvSummary;
        private System.Windows.Forms.ContextMenuStrip cmsSearch;
        private System.Windows.Forms.ToolStripMenuItem companyNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clientNumberToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem invoiceNumberToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem recipientEmailToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip cmsRowOptions;
    }
}

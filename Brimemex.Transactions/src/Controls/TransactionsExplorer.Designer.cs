namespace Brimemex.Transactions.Controls
{
    partial class TransactionsExplorer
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            this.scMain = new System.Windows.Forms.SplitContainer();
            this.panLeft = new System.Windows.Forms.Panel();
            this.invoicesDataGridView = new System.Windows.Forms.DataGridView();
            this.FlagColor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.View = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IsExternallyCreated = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.IsImported = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.IsProforma = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.IsTaxApplicable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.InvoiceNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CompanyName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ClientNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UpdatedAt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InvoiceCreatedAt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TransactionDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Shift = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ReportName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AffiliateName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InvoiceTotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Subtotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TaxPortion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Payments = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Discount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TaxDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RecipientEmail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Language = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Salt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ClientID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Code = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CreatedBy = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CreatedAt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ApprovedBy = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ApprovedAt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InvoiceID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PurchaseOrder = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PhotoDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LocationMarker = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Summary1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Summary2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Summary3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Summary4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Summary5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IsLocked = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.IsAutoCreated = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Currency = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Custom1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Custom2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Custom3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Custom4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Custom5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CompletedAt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.invoiceGridBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.invoiceGridDataset = new InvoiceGridDataset();
            this.panTop = new System.Windows.Forms.Panel();
            this.panSearch = new System.Windows.Forms.Panel();
            this.tbSearch = new Brimemex.Core.Forms.MyTextBox();
            this.cmsSearch = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.companyNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clientNumberToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.invoiceNumberToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recipientEmailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.yearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.monthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.weekToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.yearMonthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createdToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.affiliateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.advancedSearchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.ibPage1000 = new FontAwesomeIcons.IconButton();
            this.iconButton1 = new FontAwesomeIcons.IconButton();
            this.ibPageLeft = new FontAwesomeIcons.IconButton();
            this.ibPageRight = new FontAwesomeIcons.IconButton();
            this.panSearchLabels = new System.Windows.Forms.Panel();
            this.lblColumnName = new System.Windows.Forms.Label();
            this.lblHeading = new System.Windows.Forms.Label();
            this.lblLoading = new System.Windows.Forms.Label();
            this.tvMain = new System.Windows.Forms.TreeView();
            this.cmsNode = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.filterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.siteByCustomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.siteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.todayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.currentWeekToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.currentMonthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panRightTop = new System.Windows.Forms.Panel();
            this.cmsRowOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.popupTransactionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addColorFlagToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsColumns = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.hideColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyGridLayoutToOtherLaboratoryGridsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyGridLayoutToOtherGridsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.loadColumnLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveColumnLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
            this.tmrMain = new System.Windows.Forms.Timer(this.components);
            this.cdFlag = new System.Windows.Forms.ColorDialog();
            this.invoiceGridTableAdapter = new Brimemex.Transactions.InvoiceGridDatasetTableAdapters.InvoiceGridTableAdapter();
            ((System.ComponentModel.ISupportInitialize)(this.scMain)).BeginInit();
            this.scMain.Panel1.SuspendLayout();
            this.scMain.Panel2.SuspendLayout();
            this.scMain.SuspendLayout();
            this.panLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.invoicesDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.invoiceGridBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.invoiceGridDataset)).BeginInit();
            this.panTop.SuspendLayout();
            this.panSearch.SuspendLayout();
            this.cmsSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ibPage1000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iconButton1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ibPageLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ibPageRight)).BeginInit();
            this.panSearchLabels.SuspendLayout();
            this.cmsNode.SuspendLayout();
            this.cmsRowOptions.SuspendLayout();
            this.cmsColumns.SuspendLayout();
            this.SuspendLayout();
            // 
            // scMain
            // 
            this.scMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scMain.Location = new System.Drawing.Point(0, 0);
            this.scMain.Name = "scMain";
            this.scMain.Panel1.Controls.Add(this.panLeft);
            this.scMain.Panel2.Controls.Add(this.tvMain);
            this.scMain.Panel2.Controls.Add(this.panRightTop);
            this.scMain.Size = new System.Drawing.Size(1097, 529);
            this.scMain.SplitterDistance = 783;
            this.scMain.TabIndex = 0;
            // 
            // panLeft
            // 
            this.panLeft.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.panLeft.Controls.Add(this.invoicesDataGridView);
            this.panLeft.Controls.Add(this.panTop);
            this.panLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panLeft.Location = new System.Drawing.Point(0, 0);
            this.panLeft.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panLeft.Name = "panLeft";
            this.panLeft.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.panLeft.Size = new System.Drawing.Size(783, 529);
            this.panLeft.TabIndex = 0;
            // 
            // invoicesDataGridView
            // 
            this.invoicesDataGridView.AllowUserToAddRows = false;
            this.invoicesDataGridView.AllowUserToDeleteRows = false;
            this.invoicesDataGridView.AllowUserToOrderColumns = true;
            this.invoicesDataGridView.AutoGenerateColumns = false;
            this.invoicesDataGridView.BackgroundColor = System.Drawing.Color.White;
            this.invoicesDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.invoicesDataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.invoicesDataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.invoicesDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.invoicesDataGridView.ColumnHeadersHeight = 45;
            this.invoicesDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.invoicesDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FlagColor,
            this.View,
            this.IsExternallyCreated,
            this.IsImported,
            this.IsProforma,
            this.IsTaxApplicable,
            this.InvoiceNumber,
            this.CompanyName,
            this.ClientNumber,
            this.Description,
            this.UpdatedAt,
            this.InvoiceCreatedAt,
            this.TransactionDate,
            this.Shift,
            this.ReportName,
            this.AffiliateName,
            this.InvoiceTotal,
            this.Subtotal,
            this.TaxPortion,
            this.Payments,
            this.Discount,
            this.TaxDescription,
            this.RecipientEmail,
            this.Language,
            this.Salt,
            this.ClientID,
            this.Code,
            this.CreatedBy,
            this.CreatedAt,
            this.ApprovedBy,
            this.ApprovedAt,
            this.InvoiceID,
            this.PurchaseOrder,
            this.PhotoDescription,
            this.LocationMarker,
            this.Summary1,
            this.Summary2,
            this.Summary3,
            this.Summary4,
            this.Summary5,
            this.IsLocked,
            this.IsAutoCreated,
            this.Currency,
            this.Custom1,
            this.Custom2,
            this.Custom3,
            this.Custom4,
            this.Custom5,
            this.CompletedAt});
            this.invoicesDataGridView.DataSource = this.invoiceGridBindingSource;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(0, 136, 204);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.invoicesDataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.invoicesDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.invoicesDataGridView.Location = new System.Drawing.Point(5, 53);
            this.invoicesDataGridView.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.invoicesDataGridView.Name = "invoicesDataGridView";
            this.invoicesDataGridView.RowHeadersVisible = false;
            this.invoicesDataGridView.RowHeadersWidth = 10;
            this.invoicesDataGridView.RowTemplate.Height = 30;
            this.invoicesDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.invoicesDataGridView.Size = new System.Drawing.Size(773, 476);
            this.invoicesDataGridView.TabIndex = 18;
            this.invoicesDataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.invoicesDataGridView_CellDoubleClick);
            this.invoicesDataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.invoicesDataGridView_CellEndEdit);
            this.invoicesDataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.invoicesDataGridView_CellFormatting);
            this.invoicesDataGridView.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.invoicesDataGridView_CellMouseClick);
            this.invoicesDataGridView.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.invoicesDataGridView_CellMouseMove);
            this.invoicesDataGridView.ColumnDisplayIndexChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.invoicesDataGridView_ColumnDisplayIndexChanged);
            this.invoicesDataGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.invoicesDataGridView_ColumnHeaderMouseClick);
            this.invoicesDataGridView.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.invoicesDataGridView_ColumnWidthChanged);
            this.invoicesDataGridView.SelectionChanged += new System.EventHandler(this.invoicesDataGridView_SelectionChanged);
            // 
            // FlagColor
            // 
            this.FlagColor.DataPropertyName = "FlagColor";
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Transparent;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.Transparent;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Transparent;
            this.FlagColor.DefaultCellStyle = dataGridViewCellStyle3;
            this.FlagColor.FillWeight = 10F;
            this.FlagColor.Frozen = true;
            this.FlagColor.HeaderText = " ";
            this.FlagColor.MinimumWidth = 6;
            this.FlagColor.Name = "FlagColor";
            this.FlagColor.ReadOnly = true;
            this.FlagColor.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.FlagColor.Width = 10;
            // 
            // View
            // 
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle4.NullValue = "View / Edit";
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            this.View.DefaultCellStyle = dataGridViewCellStyle4;
            this.View.Frozen = true;
            this.View.HeaderText = "View";
            this.View.MinimumWidth = 6;
            this.View.Name = "View";
            this.View.ReadOnly = true;
            this.View.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.View.Width = 80;
            // 
            // IsExternallyCreated
            // 
            this.IsExternallyCreated.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.IsExternallyCreated.DataPropertyName = "IsExternallyCreated";
            this.IsExternallyCreated.HeaderText = "Externally Created";
            this.IsExternallyCreated.MinimumWidth = 6;
            this.IsExternallyCreated.Name = "IsExternallyCreated";
            this.IsExternallyCreated.Visible = false;
            this.IsExternallyCreated.Width = 122;
            // 
            // IsImported
            // 
            this.IsImported.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.IsImported.DataPropertyName = "IsImported";
            this.IsImported.HeaderText = "Imported";
            this.IsImported.MinimumWidth = 6;
            this.IsImported.Name = "IsImported";
            this.IsImported.Visible = false;
            this.IsImported.Width = 66;
            // 
            // IsProforma
            // 
            this.IsProforma.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.IsProforma.DataPropertyName = "IsProforma";
            this.IsProforma.HeaderText = "Proforma";
            this.IsProforma.MinimumWidth = 6;
            this.IsProforma.Name = "IsProforma";
            this.IsProforma.ReadOnly = true;
            this.IsProforma.Visible = false;
            this.IsProforma.Width = 68;
            // 
            // IsTaxApplicable
            // 
            this.IsTaxApplicable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.IsTaxApplicable.DataPropertyName = "IsTaxApplicable";
            this.IsTaxApplicable.HeaderText = "Tax Applicable";
            this.IsTaxApplicable.MinimumWidth = 6;
            this.IsTaxApplicable.Name = "IsTaxApplicable";
            this.IsTaxApplicable.ReadOnly = true;
            this.IsTaxApplicable.Visible = false;
            this.IsTaxApplicable.Width = 104;
            // 
            // InvoiceNumber
            // 
            this.InvoiceNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.InvoiceNumber.DataPropertyName = "InvoiceNumber";
            this.InvoiceNumber.HeaderText = "Invoice#";
            this.InvoiceNumber.MinimumWidth = 6;
            this.InvoiceNumber.Name = "InvoiceNumber";
            this.InvoiceNumber.ReadOnly = true;
            this.InvoiceNumber.Visible = false;
            this.InvoiceNumber.Width = 82;
            // 
            // CompanyName
            // 
            this.CompanyName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.CompanyName.DataPropertyName = "CompanyName";
            this.CompanyName.HeaderText = "Client";
            this.CompanyName.MinimumWidth = 6;
            this.CompanyName.Name = "CompanyName";
            this.CompanyName.ReadOnly = true;
            this.CompanyName.Visible = false;
            this.CompanyName.Width = 65;
            // 
            // ClientNumber
            // 
            this.ClientNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ClientNumber.DataPropertyName = "ClientNumber";
            this.ClientNumber.HeaderText = "Client#";
            this.ClientNumber.MinimumWidth = 6;
            this.ClientNumber.Name = "ClientNumber";
            this.ClientNumber.ReadOnly = true;
            this.ClientNumber.Visible = false;
            this.ClientNumber.Width = 72;
            // 
            // Description
            // 
            this.Description.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Description.DataPropertyName = "Description";
            this.Description.HeaderText = "Description";
            this.Description.MinimumWidth = 300;
            this.Description.Name = "Description";
            this.Description.Visible = false;
            this.Description.Width = 300;
            // 
            // UpdatedAt
            // 
            this.UpdatedAt.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.UpdatedAt.DataPropertyName = "UpdatedAt";
            dataGridViewCellStyle5.Format = "yyyy-MM-dd HH:mm";
            dataGridViewCellStyle5.NullValue = null;
            this.UpdatedAt.DefaultCellStyle = dataGridViewCellStyle5;
            this.UpdatedAt.HeaderText = "Updated At";
            this.UpdatedAt.MinimumWidth = 6;
            this.UpdatedAt.Name = "UpdatedAt";
            this.UpdatedAt.Visible = false;
            this.UpdatedAt.Width = 125;
            // 
            // InvoiceCreatedAt
            // 
            this.InvoiceCreatedAt.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.InvoiceCreatedAt.DataPropertyName = "InvoiceCreatedAt";
            dataGridViewCellStyle6.Format = "yyyy-MM-dd HH:mm";
            this.InvoiceCreatedAt.DefaultCellStyle = dataGridViewCellStyle6;
            this.InvoiceCreatedAt.HeaderText = "Invoiced At";
            this.InvoiceCreatedAt.MinimumWidth = 6;
            this.InvoiceCreatedAt.Name = "InvoiceCreatedAt";
            this.InvoiceCreatedAt.ReadOnly = true;
            this.InvoiceCreatedAt.ToolTipText = "Invoice Date";
            this.InvoiceCreatedAt.Visible = false;
            this.InvoiceCreatedAt.Width = 98;
            // 
            // TransactionDate
            // 
            this.TransactionDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.TransactionDate.DataPropertyName = "TransactionDate";
            dataGridViewCellStyle7.Format = "yyyy-MM-dd HH:mm";
            dataGridViewCellStyle7.NullValue = null;
            this.TransactionDate.DefaultCellStyle = dataGridViewCellStyle7;
            this.TransactionDate.HeaderText = "Transaction At";
            this.TransactionDate.MinimumWidth = 6;
            this.TransactionDate.Name = "TransactionDate";
            this.TransactionDate.ReadOnly = true;
            this.TransactionDate.ToolTipText = "Transaction Date";
            this.TransactionDate.Visible = false;
            this.TransactionDate.Width = 118;
            // 
            // Shift
            // 
            this.Shift.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Shift.DataPropertyName = "Shift";
            this.Shift.HeaderText = "Shift";
            this.Shift.MinimumWidth = 6;
            this.Shift.Name = "Shift";
            this.Shift.ReadOnly = true;
            this.Shift.Visible = false;
            this.Shift.Width = 57;
            // 
            // ReportName
            // 
            this.ReportName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ReportName.DataPropertyName = "ReportName";
            this.ReportName.HeaderText = "Report";
            this.ReportName.MinimumWidth = 6;
            this.ReportName.Name = "ReportName";
            this.ReportName.Visible = false;
            this.ReportName.Width = 73;
            // 
            // AffiliateName
            // 
            this.AffiliateName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.AffiliateName.DataPropertyName = "Name";
            this.AffiliateName.HeaderText = "Affiliate";
            this.AffiliateName.MinimumWidth = 6;
            this.AffiliateName.Name = "AffiliateName";
            this.AffiliateName.ReadOnly = true;
            this.AffiliateName.Visible = false;
            this.AffiliateName.Width = 75;
            // 
            // InvoiceTotal
            // 
            this.InvoiceTotal.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.InvoiceTotal.DataPropertyName = "Total";
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle8.Format = "N2";
            dataGridViewCellStyle8.NullValue = null;
            this.InvoiceTotal.DefaultCellStyle = dataGridViewCellStyle8;
            this.InvoiceTotal.HeaderText = "Total";
            this.InvoiceTotal.MinimumWidth = 6;
            this.InvoiceTotal.Name = "InvoiceTotal";
            this.InvoiceTotal.ReadOnly = true;
            this.InvoiceTotal.Visible = false;
            this.InvoiceTotal.Width = 63;
            // 
            // Subtotal
            // 
            this.Subtotal.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Subtotal.DataPropertyName = "Subtotal";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle9.Format = "N2";
            this.Subtotal.DefaultCellStyle = dataGridViewCellStyle9;
            this.Subtotal.HeaderText = "Invoiced";
            this.Subtotal.MinimumWidth = 6;
            this.Subtotal.Name = "Subtotal";
            this.Subtotal.ReadOnly = true;
            this.Subtotal.ToolTipText = "Excl VAT";
            this.Subtotal.Visible = false;
            this.Subtotal.Width = 83;
            // 
            // TaxPortion
            // 
            this.TaxPortion.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.TaxPortion.DataPropertyName = "Tax";
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle10.Format = "N2";
            this.TaxPortion.DefaultCellStyle = dataGridViewCellStyle10;
            this.TaxPortion.HeaderText = "Tax";
            this.TaxPortion.MinimumWidth = 6;
            this.TaxPortion.Name = "TaxPortion";
            this.TaxPortion.ReadOnly = true;
            this.TaxPortion.ToolTipText = "Tax Amount";
            this.TaxPortion.Visible = false;
            this.TaxPortion.Width = 55;
            // 
            // Payments
            // 
            this.Payments.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Payments.DataPropertyName = "Payments";
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle11.Format = "N2";
            this.Payments.DefaultCellStyle = dataGridViewCellStyle11;
            this.Payments.HeaderText = "Payments";
            this.Payments.MinimumWidth = 6;
            this.Payments.Name = "Payments";
            this.Payments.Visible = false;
            this.Payments.Width = 92;
            // 
            // Discount
            // 
            this.Discount.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Discount.DataPropertyName = "Discount";
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle12.Format = "N2";
            this.Discount.DefaultCellStyle = dataGridViewCellStyle12;
            this.Discount.HeaderText = "Credits";
            this.Discount.MinimumWidth = 6;
            this.Discount.Name = "Discount";
            this.Discount.Visible = false;
            this.Discount.Width = 74;
            // 
            // TaxDescription
            // 
            this.TaxDescription.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.TaxDescription.DataPropertyName = "TaxDescription";
            this.TaxDescription.HeaderText = "Type";
            this.TaxDescription.MinimumWidth = 6;
            this.TaxDescription.Name = "TaxDescription";
            this.TaxDescription.ReadOnly = true;
            this.TaxDescription.ToolTipText = "Tax Type";
            this.TaxDescription.Visible = false;
            this.TaxDescription.Width = 64;
            // 
            // RecipientEmail
            // 
            this.RecipientEmail.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.RecipientEmail.DataPropertyName = "RecipientEmail";
            this.RecipientEmail.HeaderText = "Recipient Email";
            this.RecipientEmail.MinimumWidth = 6;
            this.RecipientEmail.Name = "RecipientEmail";
            this.RecipientEmail.ReadOnly = true;
            this.RecipientEmail.Visible = false;
            this.RecipientEmail.Width = 126;
            // 
            // Language
            // 
            this.Language.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Language.DataPropertyName = "Language";
            this.Language.HeaderText = "Language";
            this.Language.MinimumWidth = 6;
            this.Language.Name = "Language";
            this.Language.ReadOnly = true;
            this.Language.Visible = false;
            this.Language.Width = 93;
            // 
            // Salt
            // 
            this.Salt.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Salt.DataPropertyName = "Salt";
            this.Salt.HeaderText = "Salt";
            this.Salt.MinimumWidth = 6;
            this.Salt.Name = "Salt";
            this.Salt.ReadOnly = true;
            this.Salt.Visible = false;
            this.Salt.Width = 55;
            // 
            // ClientID
            // 
            this.ClientID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ClientID.DataPropertyName = "ClientID";
            this.ClientID.HeaderText = "ClientID";
            this.ClientID.MinimumWidth = 6;
            this.ClientID.Name = "ClientID";
            this.ClientID.ReadOnly = true;
            this.ClientID.Visible = false;
            this.ClientID.Width = 78;
            // 
            // Code
            // 
            this.Code.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Code.DataPropertyName = "Code";
            this.Code.HeaderText = "Code";
            this.Code.MinimumWidth = 6;
            this.Code.Name = "Code";
            this.Code.ReadOnly = true;
            this.Code.Visible = false;
            this.Code.Width = 65;
            // 
            // CreatedBy
            // 
            this.CreatedBy.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.CreatedBy.DataPropertyName = "CreatedBy";
            this.CreatedBy.HeaderText = "Created By";
            this.CreatedBy.MinimumWidth = 6;
            this.CreatedBy.Name = "CreatedBy";
            this.CreatedBy.ReadOnly = true;
            this.CreatedBy.Visible = false;
            this.CreatedBy.Width = 99;
            // 
            // CreatedAt
            // 
            this.CreatedAt.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.CreatedAt.DataPropertyName = "CreatedAt";
            dataGridViewCellStyle13.Format = "yyyy-MM-dd HH:mm";
            dataGridViewCellStyle13.NullValue = null;
            this.CreatedAt.DefaultCellStyle = dataGridViewCellStyle13;
            this.CreatedAt.HeaderText = "Created At";
            this.CreatedAt.MinimumWidth = 6;
            this.CreatedAt.Name = "CreatedAt";
            this.CreatedAt.ReadOnly = true;
            this.CreatedAt.Visible = false;
            this.CreatedAt.Width = 95;
            // 
            // ApprovedBy
            // 
            this.ApprovedBy.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ApprovedBy.DataPropertyName = "ApprovedBy";
            this.ApprovedBy.HeaderText = "Approved By";
            this.ApprovedBy.MinimumWidth = 6;
            this.ApprovedBy.Name = "ApprovedBy";
            this.ApprovedBy.Visible = false;
            this.ApprovedBy.Width = 111;
            // 
            // ApprovedAt
            // 
            this.ApprovedAt.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ApprovedAt.DataPropertyName = "ApprovedAt";
            dataGridViewCellStyle14.Format = "yyyy-MM-dd HH:mm";
            this.ApprovedAt.DefaultCellStyle = dataGridViewCellStyle14;
            this.ApprovedAt.HeaderText = "Approved At";
            this.ApprovedAt.MinimumWidth = 6;
            this.ApprovedAt.Name = "ApprovedAt";
            this.ApprovedAt.Visible = false;
            this.ApprovedAt.Width = 107;
            // 
            // InvoiceID
            // 
            this.InvoiceID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.InvoiceID.DataPropertyName = "InvoiceID";
            this.InvoiceID.HeaderText = "System ID";
            this.InvoiceID.MinimumWidth = 6;
            this.InvoiceID.Name = "InvoiceID";
            this.InvoiceID.ReadOnly = true;
            this.InvoiceID.Visible = false;
            this.InvoiceID.Width = 93;
            // 
            // PurchaseOrder
            // 
            this.PurchaseOrder.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.PurchaseOrder.DataPropertyName = "PurchaseOrder";
            this.PurchaseOrder.HeaderText = "Purchase Order";
            this.PurchaseOrder.MinimumWidth = 6;
            this.PurchaseOrder.Name = "PurchaseOrder";
            this.PurchaseOrder.ReadOnly = true;
            this.PurchaseOrder.Visible = false;
            this.PurchaseOrder.Width = 126;
            // 
            // PhotoDescription
            // 
            this.PhotoDescription.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.PhotoDescription.DataPropertyName = "PhotoDescription";
            this.PhotoDescription.HeaderText = "Description";
            this.PhotoDescription.MinimumWidth = 6;
            this.PhotoDescription.Name = "PhotoDescription";
            this.PhotoDescription.ReadOnly = true;
            this.PhotoDescription.Visible = false;
            this.PhotoDescription.Width = 125;
            // 
            // LocationMarker
            // 
            this.LocationMarker.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.LocationMarker.DataPropertyName = "LocationMarker";
            this.LocationMarker.HeaderText = "Location Marker";
            this.LocationMarker.MinimumWidth = 6;
            this.LocationMarker.Name = "LocationMarker";
            this.LocationMarker.ReadOnly = true;
            this.LocationMarker.Visible = false;
            this.LocationMarker.Width = 128;
            // 
            // Summary1
            // 
            this.Summary1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Summary1.DataPropertyName = "Summary1";
            this.Summary1.HeaderText = "Summary1";
            this.Summary1.MinimumWidth = 6;
            this.Summary1.Name = "Summary1";
            this.Summary1.ReadOnly = true;
            this.Summary1.Visible = false;
            this.Summary1.Width = 96;
            // 
            // Summary2
            // 
            this.Summary2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Summary2.DataPropertyName = "Summary2";
            this.Summary2.HeaderText = "Summary2";
            this.Summary2.MinimumWidth = 6;
            this.Summary2.Name = "Summary2";
            this.Summary2.ReadOnly = true;
            this.Summary2.Visible = false;
            this.Summary2.Width = 96;
            // 
            // Summary3
            // 
            this.Summary3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Summary3.DataPropertyName = "Summary3";
            this.Summary3.HeaderText = "Summary3";
            this.Summary3.MinimumWidth = 6;
            this.Summary3.Name = "Summary3";
            this.Summary3.ReadOnly = true;
            this.Summary3.Visible = false;
            this.Summary3.Width = 96;
            // 
            // Summary4
            // 
            this.Summary4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Summary4.DataPropertyName = "Summary4";
            this.Summary4.HeaderText = "Summary4";
            this.Summary4.MinimumWidth = 6;
            this.Summary4.Name = "Summary4";
            this.Summary4.ReadOnly = true;
            this.Summary4.Visible = false;
            this.Summary4.Width = 96;
            // 
            // Summary5
            // 
            this.Summary5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Summary5.DataPropertyName = "Summary5";
            this.Summary5.HeaderText = "Summary5";
            this.Summary5.MinimumWidth = 6;
            this.Summary5.Name = "Summary5";
            this.Summary5.ReadOnly = true;
            this.Summary5.Visible = false;
            this.Summary5.Width = 96;
            // 
            // IsLocked
            // 
            this.IsLocked.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.IsLocked.DataPropertyName = "IsLocked";
            this.IsLocked.HeaderText = "IsLocked";
            this.IsLocked.MinimumWidth = 6;
            this.IsLocked.Name = "IsLocked";
            this.IsLocked.ReadOnly = true;
            this.IsLocked.Visible = false;
            this.IsLocked.Width = 68;
            // 
            // IsAutoCreated
            // 
            this.IsAutoCreated.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.IsAutoCreated.DataPropertyName = "IsAutoCreated";
            this.IsAutoCreated.FalseValue = "No";
            this.IsAutoCreated.HeaderText = "Auto";
            this.IsAutoCreated.MinimumWidth = 6;
            this.IsAutoCreated.Name = "IsAutoCreated";
            this.IsAutoCreated.ReadOnly = true;
            this.IsAutoCreated.TrueValue = "Yes";
            this.IsAutoCreated.Visible = false;
            this.IsAutoCreated.Width = 40;
            // 
            // Currency
            // 
            this.Currency.DataPropertyName = "Currency";
            this.Currency.HeaderText = "Currency";
            this.Currency.MinimumWidth = 6;
            this.Currency.Name = "Currency";
            this.Currency.ReadOnly = true;
            this.Currency.Visible = false;
            this.Currency.Width = 125;
            // 
            // Custom1
            // 
            this.Custom1.DataPropertyName = "Custom1";
            this.Custom1.HeaderText = "Custom1";
            this.Custom1.Name = "Custom1";
            this.Custom1.Visible = false;
            // 
            // Custom2
            // 
            this.Custom2.DataPropertyName = "Custom2";
            this.Custom2.HeaderText = "Custom2";
            this.Custom2.Name = "Custom2";
            this.Custom2.Visible = false;
            // 
            // Custom3
            // 
            this.Custom3.DataPropertyName = "Custom3";
            this.Custom3.HeaderText = "Custom3";
            this.Custom3.Name = "Custom3";
            this.Custom3.Visible = false;
            // 
            // Custom4
            // 
            this.Custom4.DataPropertyName = "Custom4";
            this.Custom4.HeaderText = "Custom4";
            this.Custom4.Name = "Custom4";
            this.Custom4.Visible = false;
            // 
            // Custom5
            // 
            this.Custom5.DataPropertyName = "Custom5";
            this.Custom5.HeaderText = "Custom5";
            this.Custom5.Name = "Custom5";
            this.Custom5.Visible = false;
            // 
            // CompletedAt
            // 
            this.CompletedAt.DataPropertyName = "CompletedAt";
            this.CompletedAt.HeaderText = "Completed";
            this.CompletedAt.Name = "CompletedAt";
            this.CompletedAt.Visible = false;
            // 
            // invoiceGridBindingSource
            // 
            this.invoiceGridBindingSource.DataMember = "InvoiceGrid";
            this.invoiceGridBindingSource.DataSource = this.invoiceGridDataset;
            // 
            // invoiceGridDataset
            // 
            this.invoiceGridDataset.DataSetName = "InvoiceGridDataset";
            this.invoiceGridDataset.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // panTop
            // 
            this.panTop.Controls.Add(this.panSearch);
            this.panTop.Controls.Add(this.panSearchLabels);
            this.panTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panTop.Location = new System.Drawing.Point(5, 0);
            this.panTop.Name = "panTop";
            this.panTop.Size = new System.Drawing.Size(773, 53);
            this.panTop.TabIndex = 24;
            // 
            // panSearch
            // 
            this.panSearch.BackColor = System.Drawing.Color.White;
            this.panSearch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panSearch.Controls.Add(this.tbSearch);
            this.panSearch.Controls.Add(this.ibPage1000);
            this.panSearch.Controls.Add(this.iconButton1);
            this.panSearch.Controls.Add(this.ibPageLeft);
            this.panSearch.Controls.Add(this.ibPageRight);
            this.panSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.panSearch.Location = new System.Drawing.Point(0, 23);
            this.panSearch.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panSearch.Name = "panSearch";
            this.panSearch.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.panSearch.Size = new System.Drawing.Size(773, 28);
            this.panSearch.TabIndex = 20;
            this.panSearch.Click += new System.EventHandler(this.panSearch_Click);
            // 
            // tbSearch
            // 
            this.tbSearch.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbSearch.ContextMenuStrip = this.cmsSearch;
            this.tbSearch.DelayedTextChangedTimeout = 500;
            this.tbSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbSearch.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.tbSearch.Location = new System.Drawing.Point(16, 2);
            this.tbSearch.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new System.Drawing.Size(678, 15);
            this.tbSearch.TabIndex = 0;
            this.tbSearch.DelayedTextChanged += new System.EventHandler(this.tbSearch_DelayedTextChanged);
            this.tbSearch.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbSearch_KeyUp);
            // 
            // cmsSearch
            // 
            this.cmsSearch.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cmsSearch.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.companyNameToolStripMenuItem,
            this.clientNumberToolStripMenuItem,
            this.invoiceNumberToolStripMenuItem,
            this.recipientEmailToolStripMenuItem,
            this.yearToolStripMenuItem,
            this.monthToolStripMenuItem,
            this.weekToolStripMenuItem,
            this.yearMonthToolStripMenuItem,
            this.createdToolStripMenuItem,
            this.affiliateToolStripMenuItem,
            this.toolStripMenuItem1,
            this.advancedSearchToolStripMenuItem,
            this.toolStripMenuItem3});
            this.cmsSearch.Name = "cmsSearch";
            this.cmsSearch.Size = new System.Drawing.Size(194, 258);
            this.cmsSearch.Opening += new System.ComponentModel.CancelEventHandler(this.cmsSearch_Opening);
            // 
            // companyNameToolStripMenuItem
            // 
            this.companyNameToolStripMenuItem.Name = "companyNameToolStripMenuItem";
            this.companyNameToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.companyNameToolStripMenuItem.Tag = "CompanyName";
            this.companyNameToolStripMenuItem.Text = "CompanyName";
            this.companyNameToolStripMenuItem.Click += new System.EventHandler(this.companyNameToolStripMenuItem_Click);
            // 
            // clientNumberToolStripMenuItem
            // 
            this.clientNumberToolStripMenuItem.Name = "clientNumberToolStripMenuItem";
            this.clientNumberToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.clientNumberToolStripMenuItem.Tag = "ClientNumber";
            this.clientNumberToolStripMenuItem.Text = "ClientNumber";
            this.clientNumberToolStripMenuItem.Click += new System.EventHandler(this.clientNumberToolStripMenuItem_Click);
            // 
            // invoiceNumberToolStripMenuItem
            // 
            this.invoiceNumberToolStripMenuItem.Name = "invoiceNumberToolStripMenuItem";
            this.invoiceNumberToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.invoiceNumberToolStripMenuItem.Tag = "InvoiceNumber";
            this.invoiceNumberToolStripMenuItem.Text = "InvoiceNumber";
            this.invoiceNumberToolStripMenuItem.Click += new System.EventHandler(this.invoiceNumberToolStripMenuItem_Click);
            // 
            // recipientEmailToolStripMenuItem
            // 
            this.recipientEmailToolStripMenuItem.Name = "recipientEmailToolStripMenuItem";
            this.recipientEmailToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.recipientEmailToolStripMenuItem.Tag = "RecipientEmail";
            this.recipientEmailToolStripMenuItem.Text = "RecipientEmail";
            this.recipientEmailToolStripMenuItem.Click += new System.EventHandler(this.recipientEmailToolStripMenuItem_Click);
            // 
            // yearToolStripMenuItem
            // 
            this.yearToolStripMenuItem.Name = "yearToolStripMenuItem";
            this.yearToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.yearToolStripMenuItem.Tag = "Year";
            this.yearToolStripMenuItem.Text = "Year";
            this.yearToolStripMenuItem.Click += new System.EventHandler(this.yearToolStripMenuItem_Click);
            // 
            // monthToolStripMenuItem
            // 
            this.monthToolStripMenuItem.Name = "monthToolStripMenuItem";
            this.monthToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.monthToolStripMenuItem.Tag = "Month";
            this.monthToolStripMenuItem.Text = "Month";
            this.monthToolStripMenuItem.Click += new System.EventHandler(this.monthToolStripMenuItem_Click);
            // 
            // weekToolStripMenuItem
            // 
            this.weekToolStripMenuItem.Name = "weekToolStripMenuItem";
            this.weekToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.weekToolStripMenuItem.Tag = "Week";
            this.weekToolStripMenuItem.Text = "Week";
            this.weekToolStripMenuItem.Click += new System.EventHandler(this.weekToolStripMenuItem_Click);
            // 
            // yearMonthToolStripMenuItem
            // 
            this.yearMonthToolStripMenuItem.Name = "yearMonthToolStripMenuItem";
            this.yearMonthToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.yearMonthToolStripMenuItem.Tag = "YearMonth";
            this.yearMonthToolStripMenuItem.Text = "YearMonth";
            this.yearMonthToolStripMenuItem.Click += new System.EventHandler(this.yearMonthToolStripMenuItem_Click);
            // 
            // createdToolStripMenuItem
            // 
            this.createdToolStripMenuItem.Name = "createdToolStripMenuItem";
            this.createdToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.createdToolStripMenuItem.Tag = "Created";
            this.createdToolStripMenuItem.Text = "Created";
            this.createdToolStripMenuItem.Click += new System.EventHandler(this.createdToolStripMenuItem_Click);
            // 
            // affiliateToolStripMenuItem
            // 
            this.affiliateToolStripMenuItem.Name = "affiliateToolStripMenuItem";
            this.affiliateToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.affiliateToolStripMenuItem.Tag = "Name";
            this.affiliateToolStripMenuItem.Text = "Affiliate";
            this.affiliateToolStripMenuItem.Click += new System.EventHandler(this.affiliateToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(190, 6);
            // 
            // advancedSearchToolStripMenuItem
            // 
            this.advancedSearchToolStripMenuItem.Name = "advancedSearchToolStripMenuItem";
            this.advancedSearchToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.advancedSearchToolStripMenuItem.Text = "Advanced Search &Help";
            this.advancedSearchToolStripMenuItem.Click += new System.EventHandler(this.advancedSearchToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(190, 6);
            // 
            // ibPage1000
            // 
            this.ibPage1000.ActiveColor = System.Drawing.Color.Black;
            this.ibPage1000.BackColor = System.Drawing.Color.Transparent;
            this.ibPage1000.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ibPage1000.Dock = System.Windows.Forms.DockStyle.Right;
            this.ibPage1000.HighlightColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.ibPage1000.IconType = FontAwesomeIcons.IconType.Infinity;
            this.ibPage1000.IconWeight = FontAwesomeIcons.IconWeight.Solid;
            this.ibPage1000.InActiveColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.ibPage1000.Location = new System.Drawing.Point(694, 2);
            this.ibPage1000.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.ibPage1000.Name = "ibPage1000";
            this.ibPage1000.Size = new System.Drawing.Size(25, 22);
            this.ibPage1000.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.ibPage1000.TabIndex = 38;
            this.ibPage1000.TabStop = false;
            this.ibPage1000.ToolTipText = "Show 1000 records";
            this.ibPage1000.Click += new System.EventHandler(this.IbPage1000_Click);
            // 
            // iconButton1
            // 
            this.iconButton1.ActiveColor = System.Drawing.Color.Black;
            this.iconButton1.BackColor = System.Drawing.Color.Transparent;
            this.iconButton1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.iconButton1.Dock = System.Windows.Forms.DockStyle.Left;
            this.iconButton1.HighlightColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.iconButton1.IconType = FontAwesomeIcons.IconType.Times;
            this.iconButton1.IconWeight = FontAwesomeIcons.IconWeight.Solid;
            this.iconButton1.InActiveColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.iconButton1.Location = new System.Drawing.Point(0, 2);
            this.iconButton1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.iconButton1.Name = "iconButton1";
            this.iconButton1.Size = new System.Drawing.Size(16, 22);
            this.iconButton1.TabIndex = 37;
            this.iconButton1.TabStop = false;
            this.iconButton1.ToolTipText = null;
            this.iconButton1.Click += new System.EventHandler(this.iconButton1_Click);
            // 
            // ibPageLeft
            // 
            this.ibPageLeft.ActiveColor = System.Drawing.Color.Black;
            this.ibPageLeft.BackColor = System.Drawing.Color.Transparent;
            this.ibPageLeft.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ibPageLeft.Dock = System.Windows.Forms.DockStyle.Right;
            this.ibPageLeft.HighlightColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.ibPageLeft.IconType = FontAwesomeIcons.IconType.ArrowCircleLeft;
            this.ibPageLeft.IconWeight = FontAwesomeIcons.IconWeight.Solid;
            this.ibPageLeft.InActiveColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.ibPageLeft.Location = new System.Drawing.Point(719, 2);
            this.ibPageLeft.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.ibPageLeft.Name = "ibPageLeft";
            this.ibPageLeft.Size = new System.Drawing.Size(25, 22);
            this.ibPageLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.ibPageLeft.TabIndex = 36;
            this.ibPageLeft.TabStop = false;
            this.ibPageLeft.ToolTipText = null;
            this.ibPageLeft.Click += new System.EventHandler(this.ibPageLeft_Click);
            // 
            // ibPageRight
            // 
            this.ibPageRight.ActiveColor = System.Drawing.Color.Black;
            this.ibPageRight.BackColor = System.Drawing.Color.Transparent;
            this.ibPageRight.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ibPageRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.ibPageRight.HighlightColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.ibPageRight.IconType = FontAwesomeIcons.IconType.ArrowCircleRight;
            this.ibPageRight.IconWeight = FontAwesomeIcons.IconWeight.Solid;
            this.ibPageRight.InActiveColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.ibPageRight.Location = new System.Drawing.Point(744, 2);
            this.ibPageRight.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ibPageRight.Name = "ibPageRight";
            this.ibPageRight.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.ibPageRight.Size = new System.Drawing.Size(25, 22);
            this.ibPageRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.ibPageRight.TabIndex = 35;
            this.ibPageRight.TabStop = false;
            this.ibPageRight.ToolTipText = null;
            this.ibPageRight.Click += new System.EventHandler(this.ibPageRight_Click);
            // 
            // panSearchLabels
            // 
            this.panSearchLabels.Controls.Add(this.lblColumnName);
            this.panSearchLabels.Controls.Add(this.lblHeading);
            this.panSearchLabels.Controls.Add(this.lblLoading);
            this.panSearchLabels.Dock = System.Windows.Forms.DockStyle.Top;
            this.panSearchLabels.Location = new System.Drawing.Point(0, 0);
            this.panSearchLabels.Name = "panSearchLabels";
            this.panSearchLabels.Size = new System.Drawing.Size(773, 23);
            this.panSearchLabels.TabIndex = 23;
            // 
            // lblColumnName
            // 
            this.lblColumnName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblColumnName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblColumnName.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblColumnName.Location = new System.Drawing.Point(473, 0);
            this.lblColumnName.Name = "lblColumnName";
            this.lblColumnName.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.lblColumnName.Size = new System.Drawing.Size(300, 23);
            this.lblColumnName.TabIndex = 22;
            this.lblColumnName.Text = "...";
            this.lblColumnName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblColumnName.Click += new System.EventHandler(this.lblColumnName_Click);
            // 
            // lblHeading
            // 
            this.lblHeading.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblHeading.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblHeading.Location = new System.Drawing.Point(69, 0);
            this.lblHeading.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Padding = new System.Windows.Forms.Padding(4, 3, 0, 3);
            this.lblHeading.Size = new System.Drawing.Size(404, 23);
            this.lblHeading.TabIndex = 23;
            // 
            // lblLoading
            // 
            this.lblLoading.AutoSize = true;
            this.lblLoading.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblLoading.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLoading.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblLoading.Location = new System.Drawing.Point(0, 0);
            this.lblLoading.Name = "lblLoading";
            this.lblLoading.Padding = new System.Windows.Forms.Padding(0, 3, 4, 3);
            this.lblLoading.Size = new System.Drawing.Size(69, 22);
            this.lblLoading.TabIndex = 19;
            this.lblLoading.Text = "Loading...";
            this.lblLoading.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tvMain
            // 
            this.tvMain.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvMain.ContextMenuStrip = this.cmsNode;
            this.tvMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvMain.ItemHeight = 25;
            this.tvMain.Location = new System.Drawing.Point(0, 53);
            this.tvMain.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tvMain.Name = "tvMain";
            this.tvMain.ShowNodeToolTips = true;
            this.tvMain.Size = new System.Drawing.Size(310, 476);
            this.tvMain.TabIndex = 0;
            this.tvMain.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvMain_AfterSelect);
            this.tvMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvMain_MouseDown);
            // 
            // cmsNode
            // 
            this.cmsNode.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cmsNode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.filterToolStripMenuItem});
            this.cmsNode.Name = "cmsNode";
            this.cmsNode.Size = new System.Drawing.Size(101, 26);
            // 
            // filterToolStripMenuItem
            // 
            this.filterToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.siteByCustomToolStripMenuItem,
            this.siteToolStripMenuItem,
            this.todayToolStripMenuItem,
            this.currentWeekToolStripMenuItem,
            this.currentMonthToolStripMenuItem});
            this.filterToolStripMenuItem.Name = "filterToolStripMenuItem";
            this.filterToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.filterToolStripMenuItem.Text = "&Filter";
            // 
            // siteByCustomToolStripMenuItem
            // 
            this.siteByCustomToolStripMenuItem.Name = "siteByCustomToolStripMenuItem";
            this.siteByCustomToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.siteByCustomToolStripMenuItem.Text = "S&ite";
            this.siteByCustomToolStripMenuItem.Click += new System.EventHandler(this.siteByCustomToolStripMenuItem_Click);
            // 
            // siteToolStripMenuItem
            // 
            this.siteToolStripMenuItem.Name = "siteToolStripMenuItem";
            this.siteToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.siteToolStripMenuItem.Text = "Sampling &Point";
            this.siteToolStripMenuItem.Click += new System.EventHandler(this.siteToolStripMenuItem_Click);
            // 
            // todayToolStripMenuItem
            // 
            this.todayToolStripMenuItem.Name = "todayToolStripMenuItem";
            this.todayToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.todayToolStripMenuItem.Text = "&Today";
            this.todayToolStripMenuItem.Click += new System.EventHandler(this.todayToolStripMenuItem_Click);
            // 
            // currentWeekToolStripMenuItem
            // 
            this.currentWeekToolStripMenuItem.Name = "currentWeekToolStripMenuItem";
            this.currentWeekToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.currentWeekToolStripMenuItem.Text = "Current &Week";
            this.currentWeekToolStripMenuItem.Click += new System.EventHandler(this.currentWeekToolStripMenuItem_Click);
            // 
            // currentMonthToolStripMenuItem
            // 
            this.currentMonthToolStripMenuItem.Name = "currentMonthToolStripMenuItem";
            this.currentMonthToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.currentMonthToolStripMenuItem.Text = "Current &Month";
            this.currentMonthToolStripMenuItem.Click += new System.EventHandler(this.currentMonthToolStripMenuItem_Click);
            // 
            // panRightTop
            // 
            this.panRightTop.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panRightTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panRightTop.Location = new System.Drawing.Point(0, 0);
            this.panRightTop.Name = "panRightTop";
            this.panRightTop.Size = new System.Drawing.Size(310, 53);
            this.panRightTop.TabIndex = 1;
            // 
            // cmsRowOptions
            // 
            this.cmsRowOptions.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cmsRowOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popupTransactionsToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.exportAllToolStripMenuItem,
            this.hideToolStripMenuItem,
            this.addColorFlagToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.cmsRowOptions.Name = "cmsRowOptions";
            this.cmsRowOptions.Size = new System.Drawing.Size(263, 136);
            this.cmsRowOptions.Opening += new System.ComponentModel.CancelEventHandler(this.cmsRowOptions_Opening);
            // 
            // popupTransactionsToolStripMenuItem
            // 
            this.popupTransactionsToolStripMenuItem.Name = "popupTransactionsToolStripMenuItem";
            this.popupTransactionsToolStripMenuItem.Size = new System.Drawing.Size(262, 22);
            this.popupTransactionsToolStripMenuItem.Text = "View Transactions in a new Window";
            this.popupTransactionsToolStripMenuItem.Visible = false;
            this.popupTransactionsToolStripMenuItem.Click += new System.EventHandler(this.popupTransactionsToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(262, 22);
            this.viewToolStripMenuItem.Text = "&View Transactions";
            this.viewToolStripMenuItem.Click += new System.EventHandler(this.viewToolStripMenuItem_Click);
            // 
            // exportAllToolStripMenuItem
            // 
            this.exportAllToolStripMenuItem.Name = "exportAllToolStripMenuItem";
            this.exportAllToolStripMenuItem.Size = new System.Drawing.Size(262, 22);
            this.exportAllToolStripMenuItem.Text = "E&xport All";
            this.exportAllToolStripMenuItem.Click += new System.EventHandler(this.exportAllToolStripMenuItem_Click);
            // 
            // hideToolStripMenuItem
            // 
            this.hideToolStripMenuItem.Name = "hideToolStripMenuItem";
            this.hideToolStripMenuItem.Size = new System.Drawing.Size(262, 22);
            this.hideToolStripMenuItem.Text = "&Hide/Unhide";
            this.hideToolStripMenuItem.Click += new System.EventHandler(this.hideToolStripMenuItem_Click);
            // 
            // addColorFlagToolStripMenuItem
            // 
            this.addColorFlagToolStripMenuItem.Name = "addColorFlagToolStripMenuItem";
            this.addColorFlagToolStripMenuItem.Size = new System.Drawing.Size(262, 22);
            this.addColorFlagToolStripMenuItem.Text = "&Add/Change Colour Flag";
            this.addColorFlagToolStripMenuItem.Click += new System.EventHandler(this.addColorFlagToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Enabled = false;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(262, 22);
            this.deleteToolStripMenuItem.Text = "&Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // cmsColumns
            // 
            this.cmsColumns.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cmsColumns.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hideColumnToolStripMenuItem,
            this.renameColumnToolStripMenuItem,
            this.copyGridLayoutToOtherLaboratoryGridsToolStripMenuItem,
            this.copyGridLayoutToOtherGridsToolStripMenuItem,
            this.toolStripMenuItem8,
            this.loadColumnLayoutToolStripMenuItem,
            this.saveColumnLayoutToolStripMenuItem,
            this.toolStripMenuItem9});
            this.cmsColumns.Name = "cmsColumns";
            this.cmsColumns.Size = new System.Drawing.Size(302, 148);
            this.cmsColumns.Opening += new System.ComponentModel.CancelEventHandler(this.cmsColumns_Opening);
            // 
            // hideColumnToolStripMenuItem
            // 
            this.hideColumnToolStripMenuItem.Name = "hideColumnToolStripMenuItem";
            this.hideColumnToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.hideColumnToolStripMenuItem.Text = "&Hide Column";
            this.hideColumnToolStripMenuItem.Click += new System.EventHandler(this.hideColumnToolStripMenuItem_Click);
            // 
            // renameColumnToolStripMenuItem
            // 
            this.renameColumnToolStripMenuItem.Name = "renameColumnToolStripMenuItem";
            this.renameColumnToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.renameColumnToolStripMenuItem.Text = "&Rename Column";
            this.renameColumnToolStripMenuItem.Click += new System.EventHandler(this.renameColumnToolStripMenuItem_Click);
            // 
            // copyGridLayoutToOtherLaboratoryGridsToolStripMenuItem
            // 
            this.copyGridLayoutToOtherLaboratoryGridsToolStripMenuItem.Name = "copyGridLayoutToOtherLaboratoryGridsToolStripMenuItem";
            this.copyGridLayoutToOtherLaboratoryGridsToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.copyGridLayoutToOtherLaboratoryGridsToolStripMenuItem.Text = "Copy Grid Layout to other Laboratory Grids";
            this.copyGridLayoutToOtherLaboratoryGridsToolStripMenuItem.Click += new System.EventHandler(this.copyGridLayoutToOtherLaboratoryGridsToolStripMenuItem_Click);
            // 
            // copyGridLayoutToOtherGridsToolStripMenuItem
            // 
            this.copyGridLayoutToOtherGridsToolStripMenuItem.Name = "copyGridLayoutToOtherGridsToolStripMenuItem";
            this.copyGridLayoutToOtherGridsToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.copyGridLayoutToOtherGridsToolStripMenuItem.Text = "&Copy Grid Layout to other General Grids";
            this.copyGridLayoutToOtherGridsToolStripMenuItem.Click += new System.EventHandler(this.copyGridLayoutToOtherGridsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(298, 6);
            // 
            // loadColumnLayoutToolStripMenuItem
            // 
            this.loadColumnLayoutToolStripMenuItem.Name = "loadColumnLayoutToolStripMenuItem";
            this.loadColumnLayoutToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.loadColumnLayoutToolStripMenuItem.Text = "Load Column Layout";
            this.loadColumnLayoutToolStripMenuItem.Click += new System.EventHandler(this.loadColumnLayoutToolStripMenuItem_Click);
            // 
            // saveColumnLayoutToolStripMenuItem
            // 
            this.saveColumnLayoutToolStripMenuItem.Name = "saveColumnLayoutToolStripMenuItem";
            this.saveColumnLayoutToolStripMenuItem.Size = new System.Drawing.Size(301, 22);
            this.saveColumnLayoutToolStripMenuItem.Text = "&Save Column Layout";
            this.saveColumnLayoutToolStripMenuItem.Click += new System.EventHandler(this.saveColumnLayoutToolStripMenuItem_Click);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(298, 6);
            // 
            // tmrMain
            // 
            this.tmrMain.Enabled = true;
            this.tmrMain.Tick += new System.EventHandler(this.tmrMain_Tick);
            // 
            // invoiceGridTableAdapter
            // 
            this.invoiceGridTableAdapter.ClearBeforeFill = true;
            // 
            // TransactionsExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.scMain);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "TransactionsExplorer";
            this.Size = new System.Drawing.Size(1097, 529);
            this.scMain.Panel1.ResumeLayout(false);
            this.scMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scMain)).EndInit();
            this.scMain.ResumeLayout(false);
            this.panLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.invoicesDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.invoiceGridBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.invoiceGridDataset)).EndInit();
            this.panTop.ResumeLayout(false);
            this.panSearch.ResumeLayout(false);
            this.panSearch.PerformLayout();
            this.cmsSearch.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ibPage1000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iconButton1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ibPageLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ibPageRight)).EndInit();
            this.panSearchLabels.ResumeLayout(false);
            this.panSearchLabels.PerformLayout();
            this.cmsNode.ResumeLayout(false);
            this.cmsRowOptions.ResumeLayout(false);
            this.cmsColumns.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer scMain;
        private System.Windows.Forms.Panel panLeft;
        private System.Windows.Forms.DataGridView invoicesDataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn FlagColor;
        private System.Windows.Forms.DataGridViewTextBoxColumn View;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsExternallyCreated;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsImported;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsProforma;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsTaxApplicable;
        private System.Windows.Forms.DataGridViewTextBoxColumn InvoiceNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn CompanyName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ClientNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn Description;
        private System.Windows.Forms.DataGridViewTextBoxColumn UpdatedAt;
        private System.Windows.Forms.DataGridViewTextBoxColumn InvoiceCreatedAt;
        private System.Windows.Forms.DataGridViewTextBoxColumn TransactionDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn Shift;
        private System.Windows.Forms.DataGridViewTextBoxColumn ReportName;
        private System.Windows.Forms.DataGridViewTextBoxColumn AffiliateName;
        private System.Windows.Forms.DataGridViewTextBoxColumn InvoiceTotal;
        private System.Windows.Forms.DataGridViewTextBoxColumn Subtotal;
        private System.Windows.Forms.DataGridViewTextBoxColumn TaxPortion;
        private System.Windows.Forms.DataGridViewTextBoxColumn Payments;
        private System.Windows.Forms.DataGridViewTextBoxColumn Discount;
        private System.Windows.Forms.DataGridViewTextBoxColumn TaxDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn RecipientEmail;
        private System.Windows.Forms.DataGridViewTextBoxColumn Language;
        private System.Windows.Forms.DataGridViewTextBoxColumn Salt;
        private System.Windows.Forms.DataGridViewTextBoxColumn ClientID;
        private System.Windows.Forms.DataGridViewTextBoxColumn Code;
        private System.Windows.Forms.DataGridViewTextBoxColumn CreatedBy;
        private System.Windows.Forms.DataGridViewTextBoxColumn CreatedAt;
        private System.Windows.Forms.DataGridViewTextBoxColumn ApprovedBy;
        private System.Windows.Forms.DataGridViewTextBoxColumn ApprovedAt;
        private System.Windows.Forms.DataGridViewTextBoxColumn InvoiceID;
        private System.Windows.Forms.DataGridViewTextBoxColumn PurchaseOrder;
        private System.Windows.Forms.DataGridViewTextBoxColumn PhotoDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn LocationMarker;
        private System.Windows.Forms.DataGridViewTextBoxColumn Summary1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Summary2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Summary3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Summary4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Summary5;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsLocked;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsAutoCreated;
        private System.Windows.Forms.DataGridViewTextBoxColumn Currency;
        private System.Windows.Forms.DataGridViewTextBoxColumn Custom1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Custom2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Custom3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Custom4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Custom5;
        private System.Windows.Forms.DataGridViewTextBoxColumn CompletedAt;
        private System.Windows.Forms.BindingSource invoiceGridBindingSource;
        private InvoiceGridDataset invoiceGridDataset;
        private System.Windows.Forms.Panel panTop;
        private System.Windows.Forms.Panel panSearch;
        private Brimemex.Core.Forms.MyTextBox tbSearch;
        private FontAwesomeIcons.IconButton ibPage1000;
        private FontAwesomeIcons.IconButton iconButton1;
        private FontAwesomeIcons.IconButton ibPageLeft;
        private FontAwesomeIcons.IconButton ibPageRight;
        private System.Windows.Forms.Panel panSearchLabels;
        private System.Windows.Forms.Label lblColumnName;
        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.Label lblLoading;
        private System.Windows.Forms.ContextMenuStrip cmsSearch;
        private System.Windows.Forms.ToolStripMenuItem companyNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clientNumberToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem invoiceNumberToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem recipientEmailToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem yearToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem monthToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem weekToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem yearMonthToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem affiliateToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem advancedSearchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createdToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ContextMenuStrip cmsRowOptions;
        private System.Windows.Forms.ToolStripMenuItem popupTransactionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hideToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addColorFlagToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip cmsColumns;
        private System.Windows.Forms.ToolStripMenuItem hideColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyGridLayoutToOtherLaboratoryGridsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyGridLayoutToOtherGridsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem loadColumnLayoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveColumnLayoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem9;
        private System.Windows.Forms.Timer tmrMain;
        private System.Windows.Forms.ColorDialog cdFlag;
        private Brimemex.Transactions.InvoiceGridDatasetTableAdapters.InvoiceGridTableAdapter invoiceGridTableAdapter;
        private System.Windows.Forms.TreeView tvMain;
        private System.Windows.Forms.ContextMenuStrip cmsNode;
        private System.Windows.Forms.ToolStripMenuItem filterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem siteByCustomToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem siteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem todayToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem currentWeekToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem currentMonthToolStripMenuItem;
        private System.Windows.Forms.Panel panRightTop;
    }
}

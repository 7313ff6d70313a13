namespace Brimemex.Andrology.Controls
{
    partial class Straws
    {
        // The controls are declared in Straws.cs.
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tmrGUI = new System.Windows.Forms.Timer(this.components);
            this.panSearch = new System.Windows.Forms.Panel();
            this.lblHeading = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tbSearch = new Brimemex.Core.Forms.MyTextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tbLocation = new Brimemex.Core.Forms.MyTextBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnClientSummary = new System.Windows.Forms.Button();
            this.btnFilter = new System.Windows.Forms.Button();
            this.btnPrintConsentForm = new System.Windows.Forms.Button();
            this.btnStrawRecon = new System.Windows.Forms.Button();
            this.lblLimit = new System.Windows.Forms.Label();
            this.cmbLimiter = new System.Windows.Forms.ComboBox();
            this.lblColumnName = new System.Windows.Forms.Label();
            this.lblFilterNote = new System.Windows.Forms.Label();
            this.lblLoading = new System.Windows.Forms.Label();
            this.panRight = new System.Windows.Forms.Panel();
            this.panSearchTerms = new System.Windows.Forms.Panel();
            this.panSearchTermsHeading = new System.Windows.Forms.Panel();
            this.lblSearchTerms = new System.Windows.Forms.Label();
            this.ibSaveSearchSession = new FontAwesomeIcons.IconButton();
            this.dgvSearchTerms = new System.Windows.Forms.DataGridView();
            this.SearchTerm = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Query = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panSummary = new System.Windows.Forms.Panel();
            this.panTotals = new System.Windows.Forms.Panel();
            this.dgvSummary = new System.Windows.Forms.DataGridView();
            this.Summary = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Count = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpStraws = new System.Windows.Forms.TabPage();
            this.dgvStraws = new System.Windows.Forms.DataGridView();
            this.tpMovement = new System.Windows.Forms.TabPage();
            this.dgvStrawMovement = new System.Windows.Forms.DataGridView();
            this.strawMovementBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tpList = new System.Windows.Forms.TabPage();
            this.dgvStrawWithdrawal = new System.Windows.Forms.DataGridView();
            this.cmsSearch = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmsStraw = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addStrawToListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeClientToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsListStraw = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.removeStrawToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsMovement = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSearchTerms)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSummary)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvStraws)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvStrawMovement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvStrawWithdrawal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.strawMovementBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // tmrGUI
            // 
            this.tmrGUI.Enabled = true;
            this.tmrGUI.Interval = 500;
            this.tmrGUI.Tick += new System.EventHandler(this.tmrGUI_Tick);
            // 
            // panSearch
            // 
            this.panSearch.Controls.Add(this.lblHeading);
            this.panSearch.Controls.Add(this.panel1);
            this.panSearch.Controls.Add(this.panel2);
            this.panSearch.Controls.Add(this.btnAdd);
            this.panSearch.Controls.Add(this.btnExport);
            this.panSearch.Controls.Add(this.btnClientSummary);
            this.panSearch.Controls.Add(this.btnFilter);
            this.panSearch.Controls.Add(this.btnPrintConsentForm);
            this.panSearch.Controls.Add(this.btnStrawRecon);
            this.panSearch.Controls.Add(this.lblLimit);
            this.panSearch.Controls.Add(this.cmbLimiter);
            this.panSearch.Controls.Add(this.lblColumnName);
            this.panSearch.Controls.Add(this.lblFilterNote);
            this.panSearch.Controls.Add(this.lblLoading);
            this.panSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.panSearch.Name = "panSearch";
            this.panSearch.Size = new System.Drawing.Size(1200, 96);
            // 
            // lblHeading
            // 
            this.lblHeading.Location = new System.Drawing.Point(8, 8);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(180, 24);
            this.lblHeading.Text = "Straws";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.tbSearch);
            this.panel1.Location = new System.Drawing.Point(190, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(420, 28);
            // 
            // tbSearch
            // 
            this.tbSearch.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbSearch.ContextMenuStrip = this.cmsSearch;
            this.tbSearch.DelayedTextChangedTimeout = 600;
            this.tbSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.TabIndex = 0;
            this.tbSearch.DelayedTextChanged += new System.EventHandler(this.tbSearch_DelayedTextChanged);
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.tbLocation);
            this.panel2.Location = new System.Drawing.Point(620, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(200, 28);
            // 
            // tbLocation
            // 
            this.tbLocation.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbLocation.DelayedTextChangedTimeout = 600;
            this.tbLocation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbLocation.Name = "tbLocation";
            this.tbLocation.TabIndex = 1;
            this.tbLocation.DelayedTextChanged += new System.EventHandler(this.tbLocation_DelayedTextChanged);
            this.tbLocation.Click += new System.EventHandler(this.tbLocation_Click);
            this.btnAdd.Location = new System.Drawing.Point(8, 38);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(80, 28);
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            this.btnExport.Location = new System.Drawing.Point(92, 38);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(80, 28);
            this.btnExport.Text = "Export";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            this.btnClientSummary.Location = new System.Drawing.Point(176, 38);
            this.btnClientSummary.Name = "btnClientSummary";
            this.btnClientSummary.Size = new System.Drawing.Size(130, 28);
            this.btnClientSummary.Text = "Client Summary";
            this.btnClientSummary.Click += new System.EventHandler(this.btnClientSummary_Click);
            this.btnFilter.Location = new System.Drawing.Point(310, 38);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(80, 28);
            this.btnFilter.Text = "Filter";
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            this.btnPrintConsentForm.Location = new System.Drawing.Point(394, 38);
            this.btnPrintConsentForm.Name = "btnPrintConsentForm";
            this.btnPrintConsentForm.Size = new System.Drawing.Size(150, 28);
            this.btnPrintConsentForm.Text = "Print Consent Form";
            this.btnPrintConsentForm.Click += new System.EventHandler(this.btnPrintConsentForm_Click);
            this.btnStrawRecon.Location = new System.Drawing.Point(548, 38);
            this.btnStrawRecon.Name = "btnStrawRecon";
            this.btnStrawRecon.Size = new System.Drawing.Size(110, 28);
            this.btnStrawRecon.Text = "Straw Recon";
            this.btnStrawRecon.Click += new System.EventHandler(this.btnStrawRecon_Click);
            // 
            // lblLimit
            // 
            this.lblLimit.Location = new System.Drawing.Point(830, 8);
            this.lblLimit.Name = "lblLimit";
            this.lblLimit.Size = new System.Drawing.Size(50, 24);
            this.lblLimit.Text = "Limit";
            // 
            // cmbLimiter
            // 
            this.cmbLimiter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLimiter.Items.AddRange(new object[] { "100", "500", "1000", "5000", "100000" });
            this.cmbLimiter.Location = new System.Drawing.Point(880, 5);
            this.cmbLimiter.Name = "cmbLimiter";
            this.cmbLimiter.Size = new System.Drawing.Size(100, 24);
            this.cmbLimiter.SelectedIndexChanged += new System.EventHandler(this.cmbLimiter_SelectedIndexChanged);
            // 
            // lblColumnName
            // 
            this.lblColumnName.Location = new System.Drawing.Point(664, 42);
            this.lblColumnName.Name = "lblColumnName";
            this.lblColumnName.Size = new System.Drawing.Size(320, 20);
            // 
            // lblFilterNote
            // 
            this.lblFilterNote.Location = new System.Drawing.Point(8, 70);
            this.lblFilterNote.Name = "lblFilterNote";
            this.lblFilterNote.Size = new System.Drawing.Size(400, 20);
            // 
            // lblLoading
            // 
            this.lblLoading.Location = new System.Drawing.Point(420, 70);
            this.lblLoading.Name = "lblLoading";
            this.lblLoading.Size = new System.Drawing.Size(560, 20);
            // 
            // panRight
            // 
            this.panRight.Controls.Add(this.panSearchTerms);
            this.panRight.Controls.Add(this.panSummary);
            this.panRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.panRight.Name = "panRight";
            this.panRight.Size = new System.Drawing.Size(320, 500);
            // 
            // panSearchTerms
            // 
            this.panSearchTerms.Controls.Add(this.dgvSearchTerms);
            this.panSearchTerms.Controls.Add(this.panSearchTermsHeading);
            this.panSearchTerms.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panSearchTerms.Name = "panSearchTerms";
            // 
            // panSearchTermsHeading
            // 
            this.panSearchTermsHeading.Controls.Add(this.lblSearchTerms);
            this.panSearchTermsHeading.Controls.Add(this.ibSaveSearchSession);
            this.panSearchTermsHeading.Dock = System.Windows.Forms.DockStyle.Top;
            this.panSearchTermsHeading.Name = "panSearchTermsHeading";
            this.panSearchTermsHeading.Size = new System.Drawing.Size(320, 28);
            // 
            // lblSearchTerms
            // 
            this.lblSearchTerms.Location = new System.Drawing.Point(4, 6);
            this.lblSearchTerms.Name = "lblSearchTerms";
            this.lblSearchTerms.Size = new System.Drawing.Size(250, 20);
            this.lblSearchTerms.Text = "Search Terms";
            // 
            // ibSaveSearchSession
            // 
            this.ibSaveSearchSession.Location = new System.Drawing.Point(290, 2);
            this.ibSaveSearchSession.Name = "ibSaveSearchSession";
            this.ibSaveSearchSession.Size = new System.Drawing.Size(24, 24);
            this.ibSaveSearchSession.ToolTipText = "Save search session";
            this.ibSaveSearchSession.Click += new System.EventHandler(this.ibSaveSearchSession_Click);
            // 
            // dgvSearchTerms
            // 
            this.SearchTerm.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.SearchTerm.HeaderText = "Search Term";
            this.SearchTerm.Name = "SearchTerm";
            this.SearchTerm.ReadOnly = true;
            this.Query.HeaderText = "Query";
            this.Query.Name = "Query";
            this.Query.Visible = false;
            this.dgvSearchTerms.AllowUserToAddRows = false;
            this.dgvSearchTerms.AllowUserToDeleteRows = false;
            this.dgvSearchTerms.BackgroundColor = System.Drawing.Color.White;
            this.dgvSearchTerms.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvSearchTerms.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.SearchTerm, this.Query });
            this.dgvSearchTerms.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvSearchTerms.Name = "dgvSearchTerms";
            this.dgvSearchTerms.ReadOnly = true;
            this.dgvSearchTerms.RowHeadersVisible = false;
            this.dgvSearchTerms.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvSearchTerms.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSearchTerms_CellClick);
            // 
            // panSummary
            // 
            this.panSummary.Controls.Add(this.panTotals);
            this.panSummary.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panSummary.Name = "panSummary";
            this.panSummary.Size = new System.Drawing.Size(320, 230);
            // 
            // panTotals
            // 
            this.panTotals.Controls.Add(this.dgvSummary);
            this.panTotals.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panTotals.Name = "panTotals";
            // 
            // dgvSummary
            // 
            this.Summary.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Summary.HeaderText = "Summary";
            this.Summary.Name = "Summary";
            this.Count.HeaderText = "Count";
            this.Count.Name = "Count";
            this.Count.Width = 70;
            this.dataGridViewTextBoxColumn9.HeaderText = "Cost";
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            this.dataGridViewTextBoxColumn9.Width = 80;
            this.dgvSummary.AllowUserToAddRows = false;
            this.dgvSummary.AllowUserToDeleteRows = false;
            this.dgvSummary.BackgroundColor = System.Drawing.Color.White;
            this.dgvSummary.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvSummary.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.Summary, this.Count, this.dataGridViewTextBoxColumn9 });
            this.dgvSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvSummary.Name = "dgvSummary";
            this.dgvSummary.ReadOnly = true;
            this.dgvSummary.RowHeadersVisible = false;
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.tpStraws);
            this.tcMain.Controls.Add(this.tpMovement);
            this.tcMain.Controls.Add(this.tpList);
            this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Visible = false;
            this.tcMain.SelectedIndexChanged += new System.EventHandler(this.tcMain_SelectedIndexChanged);
            // 
            // tpStraws
            // 
            this.tpStraws.Controls.Add(this.dgvStraws);
            this.tpStraws.Name = "tpStraws";
            this.tpStraws.Text = "Straws";
            // 
            // dgvStraws
            // 
            this.StrawID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StrawID.DataPropertyName = "StrawID";
            this.StrawID.HeaderText = "ID";
            this.StrawID.Name = "StrawID";
            this.StrawID.ReadOnly = true;
            this.StrawID.Visible = false;
            this.StrawNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StrawNumber.DataPropertyName = "StrawNumber";
            this.StrawNumber.HeaderText = "Straw Number";
            this.StrawNumber.Name = "StrawNumber";
            this.StrawNumber.ReadOnly = true;
            this.ClientNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ClientNumber.DataPropertyName = "ClientNumber";
            this.ClientNumber.HeaderText = "Client";
            this.ClientNumber.Name = "ClientNumber";
            this.ClientNumber.ReadOnly = true;
            this.SubjectIDNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SubjectIDNumber.DataPropertyName = "IDNumber";
            this.SubjectIDNumber.HeaderText = "Subject";
            this.SubjectIDNumber.Name = "SubjectIDNumber";
            this.SubjectIDNumber.ReadOnly = true;
            this.Breed = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Breed.DataPropertyName = "Breed";
            this.Breed.HeaderText = "Breed";
            this.Breed.Name = "Breed";
            this.Breed.ReadOnly = true;
            this.Type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Type.DataPropertyName = "Type";
            this.Type.HeaderText = "Type";
            this.Type.Name = "Type";
            this.Type.ReadOnly = true;
            this.StorageCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StorageCode.DataPropertyName = "StorageCode";
            this.StorageCode.HeaderText = "Code";
            this.StorageCode.Name = "StorageCode";
            this.StorageCode.ReadOnly = true;
            this.Colour = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Colour.DataPropertyName = "Colour";
            this.Colour.HeaderText = "Colour";
            this.Colour.Name = "Colour";
            this.Colour.ReadOnly = true;
            this.CapColour = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CapColour.DataPropertyName = "CapColour";
            this.CapColour.HeaderText = "Cap Colour";
            this.CapColour.Name = "CapColour";
            this.CapColour.ReadOnly = true;
            this.InStorage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InStorage.DataPropertyName = "InStorage";
            this.InStorage.HeaderText = "In Storage";
            this.InStorage.Name = "InStorage";
            this.InStorage.ReadOnly = true;
            this.Total = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Total.DataPropertyName = "Total";
            this.Total.HeaderText = "Total";
            this.Total.Name = "Total";
            this.Total.ReadOnly = true;
            this.InStorageCost = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InStorageCost.DataPropertyName = "InStorageCost";
            this.InStorageCost.HeaderText = "In Storage Cost";
            this.InStorageCost.Name = "InStorageCost";
            this.InStorageCost.ReadOnly = true;
            this.StorageLocation1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StorageLocation1.DataPropertyName = "StorageLocation1";
            this.StorageLocation1.HeaderText = "Location 1";
            this.StorageLocation1.Name = "StorageLocation1";
            this.StorageLocation1.ReadOnly = true;
            this.StorageLocation2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StorageLocation2.DataPropertyName = "StorageLocation2";
            this.StorageLocation2.HeaderText = "Location 2";
            this.StorageLocation2.Name = "StorageLocation2";
            this.StorageLocation2.ReadOnly = true;
            this.StorageLocation3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StorageLocation3.DataPropertyName = "StorageLocation3";
            this.StorageLocation3.HeaderText = "Location 3";
            this.StorageLocation3.Name = "StorageLocation3";
            this.StorageLocation3.ReadOnly = true;
            this.AffiliateName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AffiliateName.DataPropertyName = "AffiliateName";
            this.AffiliateName.HeaderText = "Affiliate";
            this.AffiliateName.Name = "AffiliateName";
            this.AffiliateName.ReadOnly = true;
            this.IsOnHold = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.IsOnHold.DataPropertyName = "IsOnhold";
            this.IsOnHold.HeaderText = "On Hold";
            this.IsOnHold.Name = "IsOnHold";
            this.IsOnHold.ReadOnly = true;
            this.IsToBePrinted = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.IsToBePrinted.DataPropertyName = "IsToBePrinted";
            this.IsToBePrinted.HeaderText = "To Print";
            this.IsToBePrinted.Name = "IsToBePrinted";
            this.IsToBePrinted.ReadOnly = true;
            this.IsToBeFrozen = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.IsToBeFrozen.DataPropertyName = "IsToBeFrozen";
            this.IsToBeFrozen.HeaderText = "To Freeze";
            this.IsToBeFrozen.Name = "IsToBeFrozen";
            this.IsToBeFrozen.ReadOnly = true;
            this.dgvStraws.AllowUserToAddRows = false;
            this.dgvStraws.AllowUserToDeleteRows = false;
            this.dgvStraws.AutoGenerateColumns = false;
            this.dgvStraws.BackgroundColor = System.Drawing.Color.White;
            this.dgvStraws.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvStraws.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.StrawID, this.StrawNumber, this.ClientNumber, this.SubjectIDNumber, this.Breed, this.Type, this.StorageCode, this.Colour, this.CapColour, this.InStorage, this.Total, this.InStorageCost, this.StorageLocation1, this.StorageLocation2, this.StorageLocation3, this.AffiliateName, this.IsOnHold, this.IsToBePrinted, this.IsToBeFrozen });
            this.dgvStraws.ContextMenuStrip = this.cmsStraw;
            this.dgvStraws.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvStraws.Name = "dgvStraws";
            this.dgvStraws.ReadOnly = true;
            this.dgvStraws.RowHeadersVisible = false;
            this.dgvStraws.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // tpMovement
            // 
            this.tpMovement.Controls.Add(this.dgvStrawMovement);
            this.tpMovement.Name = "tpMovement";
            this.tpMovement.Text = "Movement";
            // 
            // dgvStrawMovement
            // 
            this.MovementStrawNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MovementStrawNumber.DataPropertyName = "StrawNumber";
            this.MovementStrawNumber.HeaderText = "Straw Number";
            this.MovementStrawNumber.Name = "MovementStrawNumber";
            this.MovementStrawNumber.ReadOnly = true;
            this.createdAtDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.createdAtDataGridViewTextBoxColumn.DataPropertyName = "CreatedAt";
            this.createdAtDataGridViewTextBoxColumn.HeaderText = "Date";
            this.createdAtDataGridViewTextBoxColumn.Name = "createdAtDataGridViewTextBoxColumn";
            this.createdAtDataGridViewTextBoxColumn.ReadOnly = true;
            this.TotalUnitsMoved = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TotalUnitsMoved.DataPropertyName = "TotalUnitsMoved";
            this.TotalUnitsMoved.HeaderText = "Units Moved";
            this.TotalUnitsMoved.Name = "TotalUnitsMoved";
            this.TotalUnitsMoved.ReadOnly = true;
            this.TotalUnitsLeft = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TotalUnitsLeft.DataPropertyName = "TotalUnitsLeft";
            this.TotalUnitsLeft.HeaderText = "Units Left";
            this.TotalUnitsLeft.Name = "TotalUnitsLeft";
            this.TotalUnitsLeft.ReadOnly = true;
            this.RequestedBy = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RequestedBy.DataPropertyName = "RequestedBy";
            this.RequestedBy.HeaderText = "Requested By";
            this.RequestedBy.Name = "RequestedBy";
            this.RequestedBy.ReadOnly = true;
            this.createdByDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.createdByDataGridViewTextBoxColumn.DataPropertyName = "CreatedBy";
            this.createdByDataGridViewTextBoxColumn.HeaderText = "Created By";
            this.createdByDataGridViewTextBoxColumn.Name = "createdByDataGridViewTextBoxColumn";
            this.createdByDataGridViewTextBoxColumn.ReadOnly = true;
            this.notesDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.notesDataGridViewTextBoxColumn.DataPropertyName = "Notes";
            this.notesDataGridViewTextBoxColumn.HeaderText = "Notes";
            this.notesDataGridViewTextBoxColumn.Name = "notesDataGridViewTextBoxColumn";
            this.notesDataGridViewTextBoxColumn.ReadOnly = true;
            this.FileExtension = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FileExtension.DataPropertyName = "FileExtension";
            this.FileExtension.HeaderText = "Document";
            this.FileExtension.Name = "FileExtension";
            this.FileExtension.ReadOnly = true;
            this.StrawMovementID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StrawMovementID.DataPropertyName = "StrawMovementID";
            this.StrawMovementID.HeaderText = "ID";
            this.StrawMovementID.Name = "StrawMovementID";
            this.StrawMovementID.ReadOnly = true;
            this.StrawMovementID.Visible = false;
            this.dgvStrawMovement.AllowUserToAddRows = false;
            this.dgvStrawMovement.AllowUserToDeleteRows = false;
            this.dgvStrawMovement.AutoGenerateColumns = false;
            this.dgvStrawMovement.BackgroundColor = System.Drawing.Color.White;
            this.dgvStrawMovement.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvStrawMovement.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.MovementStrawNumber, this.createdAtDataGridViewTextBoxColumn, this.TotalUnitsMoved, this.TotalUnitsLeft, this.RequestedBy, this.createdByDataGridViewTextBoxColumn, this.notesDataGridViewTextBoxColumn, this.FileExtension, this.StrawMovementID });
            this.dgvStrawMovement.ContextMenuStrip = this.cmsMovement;
            this.dgvStrawMovement.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvStrawMovement.Name = "dgvStrawMovement";
            this.dgvStrawMovement.ReadOnly = true;
            this.dgvStrawMovement.RowHeadersVisible = false;
            this.dgvStrawMovement.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // strawMovementBindingSource
            // 
            this.strawMovementBindingSource.DataSource = typeof(Brimemex.Core.Entities.StrawMovement);
            // 
            // tpList
            // 
            this.tpList.Controls.Add(this.dgvStrawWithdrawal);
            this.tpList.Name = "tpList";
            this.tpList.Text = "Withdrawal List";
            // 
            // dgvStrawWithdrawal
            // 
            this.StrawWithdrawalID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StrawWithdrawalID.DataPropertyName = "StrawWithdrawalID";
            this.StrawWithdrawalID.HeaderText = "ID";
            this.StrawWithdrawalID.Name = "StrawWithdrawalID";
            this.StrawWithdrawalID.ReadOnly = true;
            this.StrawWithdrawalID.Visible = false;
            this.WithdrawalStrawID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.WithdrawalStrawID.DataPropertyName = "StrawID";
            this.WithdrawalStrawID.HeaderText = "Straw ID";
            this.WithdrawalStrawID.Name = "WithdrawalStrawID";
            this.WithdrawalStrawID.ReadOnly = true;
            this.WithdrawalStrawID.Visible = false;
            this.dataGridViewTextBoxColumn30 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn30.DataPropertyName = "StrawNumber";
            this.dataGridViewTextBoxColumn30.HeaderText = "Straw Number";
            this.dataGridViewTextBoxColumn30.Name = "dataGridViewTextBoxColumn30";
            this.dataGridViewTextBoxColumn30.ReadOnly = true;
            this.dataGridViewTextBoxColumn31 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn31.DataPropertyName = "Type";
            this.dataGridViewTextBoxColumn31.HeaderText = "Type";
            this.dataGridViewTextBoxColumn31.Name = "dataGridViewTextBoxColumn31";
            this.dataGridViewTextBoxColumn31.ReadOnly = true;
            this.dataGridViewTextBoxColumn32 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn32.DataPropertyName = "Colour";
            this.dataGridViewTextBoxColumn32.HeaderText = "Colour";
            this.dataGridViewTextBoxColumn32.Name = "dataGridViewTextBoxColumn32";
            this.dataGridViewTextBoxColumn32.ReadOnly = true;
            this.dataGridViewTextBoxColumn33 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn33.DataPropertyName = "InStorage";
            this.dataGridViewTextBoxColumn33.HeaderText = "In Storage";
            this.dataGridViewTextBoxColumn33.Name = "dataGridViewTextBoxColumn33";
            this.dataGridViewTextBoxColumn33.ReadOnly = true;
            this.dataGridViewTextBoxColumn34 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn34.DataPropertyName = "StorageCode";
            this.dataGridViewTextBoxColumn34.HeaderText = "Code";
            this.dataGridViewTextBoxColumn34.Name = "dataGridViewTextBoxColumn34";
            this.dataGridViewTextBoxColumn34.ReadOnly = true;
            this.dataGridViewTextBoxColumn35 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn35.DataPropertyName = "AffiliateName";
            this.dataGridViewTextBoxColumn35.HeaderText = "Affiliate";
            this.dataGridViewTextBoxColumn35.Name = "dataGridViewTextBoxColumn35";
            this.dataGridViewTextBoxColumn35.ReadOnly = true;
            this.dataGridViewTextBoxColumn36 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn36.DataPropertyName = "CreatedAt";
            this.dataGridViewTextBoxColumn36.HeaderText = "Added";
            this.dataGridViewTextBoxColumn36.Name = "dataGridViewTextBoxColumn36";
            this.dataGridViewTextBoxColumn36.ReadOnly = true;
            this.dgvStrawWithdrawal.AllowUserToAddRows = false;
            this.dgvStrawWithdrawal.AllowUserToDeleteRows = false;
            this.dgvStrawWithdrawal.AutoGenerateColumns = false;
            this.dgvStrawWithdrawal.BackgroundColor = System.Drawing.Color.White;
            this.dgvStrawWithdrawal.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvStrawWithdrawal.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.StrawWithdrawalID, this.WithdrawalStrawID, this.dataGridViewTextBoxColumn30, this.dataGridViewTextBoxColumn31, this.dataGridViewTextBoxColumn32, this.dataGridViewTextBoxColumn33, this.dataGridViewTextBoxColumn34, this.dataGridViewTextBoxColumn35, this.dataGridViewTextBoxColumn36 });
            this.dgvStrawWithdrawal.ContextMenuStrip = this.cmsListStraw;
            this.dgvStrawWithdrawal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvStrawWithdrawal.Name = "dgvStrawWithdrawal";
            this.dgvStrawWithdrawal.ReadOnly = true;
            this.dgvStrawWithdrawal.RowHeadersVisible = false;
            this.dgvStrawWithdrawal.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // cmsSearch
            // 
            this.cmsSearch.Name = "cmsSearch";
            // 
            // cmsStraw
            // 
            this.cmsStraw.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.addStrawToListToolStripMenuItem, this.changeClientToolStripMenuItem });
            this.cmsStraw.Name = "cmsStraw";
            this.addStrawToListToolStripMenuItem.Name = "addStrawToListToolStripMenuItem";
            this.addStrawToListToolStripMenuItem.Text = "Add Straw to Withdrawal List";
            this.addStrawToListToolStripMenuItem.Click += new System.EventHandler(this.addStrawToListToolStripMenuItem_Click);
            this.changeClientToolStripMenuItem.Name = "changeClientToolStripMenuItem";
            this.changeClientToolStripMenuItem.Text = "Change Client";
            this.changeClientToolStripMenuItem.Click += new System.EventHandler(this.changeClientToolStripMenuItem_Click);
            // 
            // cmsListStraw
            // 
            this.cmsListStraw.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.removeStrawToolStripMenuItem });
            this.cmsListStraw.Name = "cmsListStraw";
            this.removeStrawToolStripMenuItem.Name = "removeStrawToolStripMenuItem";
            this.removeStrawToolStripMenuItem.Text = "Remove Straw";
            this.removeStrawToolStripMenuItem.Click += new System.EventHandler(this.removeStrawToolStripMenuItem_Click);
            // 
            // cmsMovement
            // 
            this.cmsMovement.Name = "cmsMovement";
            // 
            // Straws
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tcMain);
            this.Controls.Add(this.panRight);
            this.Controls.Add(this.panSearch);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.Name = "Straws";
            this.Size = new System.Drawing.Size(1200, 600);
            this.Load += new System.EventHandler(this.Straws_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSearchTerms)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSummary)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvStraws)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvStrawMovement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvStrawWithdrawal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.strawMovementBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                ttLocationHint.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

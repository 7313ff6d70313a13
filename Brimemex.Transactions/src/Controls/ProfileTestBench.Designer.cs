namespace Brimemex.Transactions.Controls
{
    partial class ProfileTestBench
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            panBottom = new System.Windows.Forms.Panel();
            btnImportSeeds = new System.Windows.Forms.Button();
            btnExportPanels = new System.Windows.Forms.Button();
            btnLoadCases = new System.Windows.Forms.Button();
            btnLoadProfiles = new System.Windows.Forms.Button();
            menuStrip1 = new System.Windows.Forms.MenuStrip();
            fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportBenchDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportProfilesNoDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            importBenchDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            deleteProfilesSeparator = new System.Windows.Forms.ToolStripSeparator();
            deleteLoadedProfilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            resetLayoutSeparator = new System.Windows.Forms.ToolStripSeparator();
            resetLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            scMain = new System.Windows.Forms.SplitContainer();
            dgvProfiles = new System.Windows.Forms.DataGridView();
            cmsPassFail = new System.Windows.Forms.ContextMenuStrip(components);
            passToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            failToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            passAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            failAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            noteSeparator = new System.Windows.Forms.ToolStripSeparator();
            addNoteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            deleteSeparator = new System.Windows.Forms.ToolStripSeparator();
            deleteFromProfileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            deleteLabReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            systemIdsSeparator = new System.Windows.Forms.ToolStripSeparator();
            toggleSystemIdsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            lblProfilesHeading = new System.Windows.Forms.Label();
            dgvItems = new System.Windows.Forms.DataGridView();
            lblItemsHeading = new System.Windows.Forms.Label();
            panItemsFooter = new System.Windows.Forms.Panel();
            scItems = new System.Windows.Forms.SplitContainer();
            panRunBar = new System.Windows.Forms.Panel();
            btnUpdateDbItem = new System.Windows.Forms.Button();
            btnUpdateValues = new System.Windows.Forms.Button();
            btnExportValues = new System.Windows.Forms.Button();
            cmsImport = new System.Windows.Forms.ContextMenuStrip(components);
            importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            clearImportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            btnDesign = new System.Windows.Forms.Button();
            cmsDesign = new System.Windows.Forms.ContextMenuStrip(components);
            toggleDesignModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            evaluateCalcOrderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            reorderGroupCalcsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            reorderGroupsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            clearInputValuesSeparator = new System.Windows.Forms.ToolStripSeparator();
            clearInputValuesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            openCaseSeparator = new System.Windows.Forms.ToolStripSeparator();
            openCaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            btnRunCalculations = new System.Windows.Forms.Button();
            panLogButtons = new System.Windows.Forms.Panel();
            btnSaveLog = new System.Windows.Forms.Button();
            btnClearLog = new System.Windows.Forms.Button();
            txtLog = new System.Windows.Forms.RichTextBox();
            panBottom.SuspendLayout();
            menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)scMain).BeginInit();
            scMain.Panel1.SuspendLayout();
            scMain.Panel2.SuspendLayout();
            scMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvProfiles).BeginInit();
            cmsPassFail.SuspendLayout();
            cmsImport.SuspendLayout();
            cmsDesign.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvItems).BeginInit();
            ((System.ComponentModel.ISupportInitialize)scItems).BeginInit();
            scItems.Panel1.SuspendLayout();
            scItems.Panel2.SuspendLayout();
            scItems.SuspendLayout();
            panItemsFooter.SuspendLayout();
            panRunBar.SuspendLayout();
            panLogButtons.SuspendLayout();
            SuspendLayout();
            // 
            // panBottom
            // 
            panBottom.Controls.Add(btnImportSeeds);
            panBottom.Controls.Add(btnExportPanels);
            panBottom.Controls.Add(btnLoadCases);
            panBottom.Controls.Add(btnLoadProfiles);
            panBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            panBottom.Location = new System.Drawing.Point(0, 492);
            panBottom.Name = "panBottom";
            panBottom.Size = new System.Drawing.Size(1136, 39);
            panBottom.TabIndex = 0;
            // 
            // btnImportSeeds
            // 
            btnImportSeeds.Location = new System.Drawing.Point(381, 5);
            btnImportSeeds.Name = "btnImportSeeds";
            btnImportSeeds.Size = new System.Drawing.Size(140, 30);
            btnImportSeeds.TabIndex = 2;
            btnImportSeeds.Text = "Import Seed Values";
            btnImportSeeds.UseVisualStyleBackColor = true;
            btnImportSeeds.Click += btnImportSeeds_Click;
            // 
            // btnExportPanels
            // 
            btnExportPanels.Location = new System.Drawing.Point(235, 5);
            btnExportPanels.Name = "btnExportPanels";
            btnExportPanels.Size = new System.Drawing.Size(140, 30);
            btnExportPanels.TabIndex = 1;
            btnExportPanels.Text = "Export";
            btnExportPanels.UseVisualStyleBackColor = true;
            btnExportPanels.Click += btnExportPanels_Click;
            // 
            // btnLoadProfiles
            // 
            btnLoadProfiles.Location = new System.Drawing.Point(5, 5);
            btnLoadProfiles.Name = "btnLoadProfiles";
            btnLoadProfiles.Size = new System.Drawing.Size(109, 30);
            btnLoadProfiles.TabIndex = 0;
            btnLoadProfiles.Text = "Load Profiles";
            btnLoadProfiles.UseVisualStyleBackColor = true;
            btnLoadProfiles.Click += btnLoadProfiles_Click;
            // 
            // btnLoadCases
            // 
            btnLoadCases.Location = new System.Drawing.Point(120, 5);
            btnLoadCases.Name = "btnLoadCases";
            btnLoadCases.Size = new System.Drawing.Size(109, 30);
            btnLoadCases.TabIndex = 3;
            btnLoadCases.Text = "Load Cases";
            btnLoadCases.UseVisualStyleBackColor = true;
            btnLoadCases.Click += btnLoadCases_Click;
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { fileToolStripMenuItem });
            menuStrip1.Location = new System.Drawing.Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new System.Drawing.Size(1136, 24);
            menuStrip1.TabIndex = 1;
            menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { exportBenchDataToolStripMenuItem, exportProfilesNoDataToolStripMenuItem, importBenchDataToolStripMenuItem, deleteProfilesSeparator, deleteLoadedProfilesToolStripMenuItem, resetLayoutSeparator, resetLayoutToolStripMenuItem });
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            fileToolStripMenuItem.Text = "&File";
            // 
            // exportBenchDataToolStripMenuItem
            // 
            exportBenchDataToolStripMenuItem.Name = "exportBenchDataToolStripMenuItem";
            exportBenchDataToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            exportBenchDataToolStripMenuItem.Text = "Export Profiles / Cases + Data";
            exportBenchDataToolStripMenuItem.Click += exportBenchDataToolStripMenuItem_Click;
            // 
            // exportProfilesNoDataToolStripMenuItem
            // 
            exportProfilesNoDataToolStripMenuItem.Name = "exportProfilesNoDataToolStripMenuItem";
            exportProfilesNoDataToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            exportProfilesNoDataToolStripMenuItem.Text = "Export Profiles / Cases (No Data)";
            exportProfilesNoDataToolStripMenuItem.Click += exportProfilesNoDataToolStripMenuItem_Click;
            // 
            // importBenchDataToolStripMenuItem
            // 
            importBenchDataToolStripMenuItem.Name = "importBenchDataToolStripMenuItem";
            importBenchDataToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            importBenchDataToolStripMenuItem.Text = "Import Profiles / Cases + Data";
            importBenchDataToolStripMenuItem.Click += importBenchDataToolStripMenuItem_Click;
            // 
            // deleteProfilesSeparator
            // 
            deleteProfilesSeparator.Name = "deleteProfilesSeparator";
            deleteProfilesSeparator.Size = new System.Drawing.Size(197, 6);
            // 
            // deleteLoadedProfilesToolStripMenuItem
            // 
            deleteLoadedProfilesToolStripMenuItem.Name = "deleteLoadedProfilesToolStripMenuItem";
            deleteLoadedProfilesToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            deleteLoadedProfilesToolStripMenuItem.Text = "Clear Rows";
            deleteLoadedProfilesToolStripMenuItem.Click += deleteLoadedProfilesToolStripMenuItem_Click;
            // 
            // resetLayoutSeparator
            // 
            resetLayoutSeparator.Name = "resetLayoutSeparator";
            resetLayoutSeparator.Size = new System.Drawing.Size(197, 6);
            // 
            // resetLayoutToolStripMenuItem
            // 
            resetLayoutToolStripMenuItem.Name = "resetLayoutToolStripMenuItem";
            resetLayoutToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            resetLayoutToolStripMenuItem.Text = "Reset Layout (User Interface)";
            resetLayoutToolStripMenuItem.Click += resetLayoutToolStripMenuItem_Click;
            // 
            // scMain
            // 
            scMain.BackColor = System.Drawing.Color.Gray;
            scMain.Dock = System.Windows.Forms.DockStyle.Fill;
            scMain.Location = new System.Drawing.Point(0, 24);
            scMain.Name = "scMain";
            // 
            // scMain.Panel1
            // 
            scMain.Panel1.BackColor = System.Drawing.SystemColors.Control;
            scMain.Panel1.Controls.Add(dgvProfiles);
            scMain.Panel1.Controls.Add(lblProfilesHeading);
            // 
            // scMain.Panel2
            // 
            scMain.Panel2.BackColor = System.Drawing.SystemColors.Control;
            scMain.Panel2.Controls.Add(scItems);
            scMain.Panel2.Controls.Add(lblItemsHeading);
            scMain.Panel2.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            scMain.Size = new System.Drawing.Size(1136, 468);
            scMain.SplitterDistance = 227;
            scMain.SplitterWidth = 5;
            scMain.TabIndex = 2;
            // 
            // dgvProfiles
            // 
            dgvProfiles.AllowUserToAddRows = false;
            dgvProfiles.AllowUserToDeleteRows = false;
            dgvProfiles.BackgroundColor = System.Drawing.Color.White;
            dgvProfiles.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dgvProfiles.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dgvProfiles.ColumnHeadersHeight = 30;
            dgvProfiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvProfiles.ContextMenuStrip = cmsPassFail;
            dgvProfiles.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvProfiles.Location = new System.Drawing.Point(0, 28);
            dgvProfiles.Name = "dgvProfiles";
            dgvProfiles.ReadOnly = true;
            dgvProfiles.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dgvProfiles.RowHeadersVisible = false;
            dgvProfiles.RowTemplate.Height = 30;
            dgvProfiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            dgvProfiles.Size = new System.Drawing.Size(227, 440);
            dgvProfiles.TabIndex = 1;
            dgvProfiles.CellClick += dgvProfiles_CellClick;
            // 
            // cmsPassFail
            // 
            cmsPassFail.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { passToolStripMenuItem, failToolStripMenuItem, passAllToolStripMenuItem, failAllToolStripMenuItem, noteSeparator, addNoteToolStripMenuItem, deleteSeparator, deleteFromProfileToolStripMenuItem, deleteLabReportToolStripMenuItem, systemIdsSeparator, toggleSystemIdsToolStripMenuItem });
            cmsPassFail.Name = "cmsPassFail";
            cmsPassFail.Size = new System.Drawing.Size(174, 176);
            // 
            // passToolStripMenuItem
            // 
            passToolStripMenuItem.Name = "passToolStripMenuItem";
            passToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            passToolStripMenuItem.Text = "&Pass Selected Item";
            passToolStripMenuItem.Click += passToolStripMenuItem_Click;
            // 
            // failToolStripMenuItem
            // 
            failToolStripMenuItem.Name = "failToolStripMenuItem";
            failToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            failToolStripMenuItem.Text = "&Fail Selected Item";
            failToolStripMenuItem.Click += failToolStripMenuItem_Click;
            // 
            // passAllToolStripMenuItem
            // 
            passAllToolStripMenuItem.Name = "passAllToolStripMenuItem";
            passAllToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            passAllToolStripMenuItem.Text = "Pass A&ll";
            passAllToolStripMenuItem.Click += passAllToolStripMenuItem_Click;
            // 
            // failAllToolStripMenuItem
            // 
            failAllToolStripMenuItem.Name = "failAllToolStripMenuItem";
            failAllToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            failAllToolStripMenuItem.Text = "Fail A&ll";
            failAllToolStripMenuItem.Click += failAllToolStripMenuItem_Click;
            // 
            // noteSeparator
            // 
            noteSeparator.Name = "noteSeparator";
            noteSeparator.Size = new System.Drawing.Size(170, 6);
            // 
            // addNoteToolStripMenuItem
            // 
            addNoteToolStripMenuItem.Name = "addNoteToolStripMenuItem";
            addNoteToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            addNoteToolStripMenuItem.Text = "Add &Note...";
            addNoteToolStripMenuItem.Click += addNoteToolStripMenuItem_Click;
            // 
            // deleteSeparator
            // 
            deleteSeparator.Name = "deleteSeparator";
            deleteSeparator.Size = new System.Drawing.Size(170, 6);
            // 
            // deleteFromProfileToolStripMenuItem
            // 
            deleteFromProfileToolStripMenuItem.Name = "deleteFromProfileToolStripMenuItem";
            deleteFromProfileToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            deleteFromProfileToolStripMenuItem.Text = "Delete from Profile";
            deleteFromProfileToolStripMenuItem.Click += deleteFromProfileToolStripMenuItem_Click;
            // 
            // deleteLabReportToolStripMenuItem
            // 
            deleteLabReportToolStripMenuItem.Name = "deleteLabReportToolStripMenuItem";
            deleteLabReportToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            deleteLabReportToolStripMenuItem.Text = "Delete Lab Report";
            deleteLabReportToolStripMenuItem.Click += deleteLabReportToolStripMenuItem_Click;
            // 
            // systemIdsSeparator
            // 
            systemIdsSeparator.Name = "systemIdsSeparator";
            systemIdsSeparator.Size = new System.Drawing.Size(170, 6);
            // 
            // toggleSystemIdsToolStripMenuItem
            // 
            toggleSystemIdsToolStripMenuItem.CheckOnClick = true;
            toggleSystemIdsToolStripMenuItem.Name = "toggleSystemIdsToolStripMenuItem";
            toggleSystemIdsToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            toggleSystemIdsToolStripMenuItem.Text = "Show System IDs";
            toggleSystemIdsToolStripMenuItem.Click += toggleSystemIdsToolStripMenuItem_Click;
            // 
            // lblProfilesHeading
            // 
            lblProfilesHeading.Dock = System.Windows.Forms.DockStyle.Top;
            lblProfilesHeading.Location = new System.Drawing.Point(0, 0);
            lblProfilesHeading.Name = "lblProfilesHeading";
            lblProfilesHeading.Padding = new System.Windows.Forms.Padding(5, 7, 0, 0);
            lblProfilesHeading.Size = new System.Drawing.Size(227, 28);
            lblProfilesHeading.TabIndex = 0;
            lblProfilesHeading.Text = "Loaded Profiles / Cases";
            // 
            // scItems
            // 
            scItems.BackColor = System.Drawing.Color.Gray;
            scItems.Dock = System.Windows.Forms.DockStyle.Fill;
            scItems.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            scItems.Location = new System.Drawing.Point(8, 28);
            scItems.Name = "scItems";
            scItems.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // scItems.Panel1
            // 
            scItems.Panel1.BackColor = System.Drawing.SystemColors.Control;
            scItems.Panel1.Controls.Add(dgvItems);
            scItems.Panel1MinSize = 80;
            // 
            // scItems.Panel2
            // 
            scItems.Panel2.BackColor = System.Drawing.SystemColors.Control;
            scItems.Panel2.Controls.Add(panItemsFooter);
            scItems.Panel2MinSize = 100;
            scItems.Size = new System.Drawing.Size(896, 440);
            scItems.SplitterDistance = DefaultItemsSplitterDistance;
            scItems.SplitterWidth = 5;
            scItems.TabIndex = 1;
            // 
            // dgvItems
            // 
            dgvItems.AllowUserToAddRows = false;
            dgvItems.AllowUserToDeleteRows = false;
            dgvItems.BackgroundColor = System.Drawing.Color.White;
            dgvItems.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dgvItems.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dgvItems.ColumnHeadersHeight = 30;
            dgvItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvItems.ContextMenuStrip = cmsPassFail;
            dgvItems.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvItems.Location = new System.Drawing.Point(8, 28);
            dgvItems.Name = "dgvItems";
            dgvItems.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dgvItems.RowHeadersVisible = false;
            dgvItems.RowTemplate.Height = 30;
            dgvItems.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            dgvItems.Size = new System.Drawing.Size(896, 297);
            dgvItems.TabIndex = 1;
            dgvItems.CellClick += dgvItems_CellClick;
            dgvItems.CellEndEdit += dgvItems_CellEndEdit;
            dgvItems.CellFormatting += dgvItems_CellFormatting;
            dgvItems.CellMouseDown += dgvItems_CellMouseDown;
            // 
            // lblItemsHeading
            // 
            lblItemsHeading.Dock = System.Windows.Forms.DockStyle.Top;
            lblItemsHeading.Location = new System.Drawing.Point(8, 0);
            lblItemsHeading.Name = "lblItemsHeading";
            lblItemsHeading.Padding = new System.Windows.Forms.Padding(5, 7, 0, 0);
            lblItemsHeading.Size = new System.Drawing.Size(896, 28);
            lblItemsHeading.TabIndex = 0;
            lblItemsHeading.Text = "Select a profile to begin";
            // 
            // panItemsFooter
            // 
            panItemsFooter.Controls.Add(panRunBar);
            panItemsFooter.Controls.Add(panLogButtons);
            panItemsFooter.Controls.Add(txtLog);
            panItemsFooter.Dock = System.Windows.Forms.DockStyle.Fill;
            panItemsFooter.Location = new System.Drawing.Point(0, 0);
            panItemsFooter.Name = "panItemsFooter";
            panItemsFooter.Size = new System.Drawing.Size(896, 143);
            panItemsFooter.TabIndex = 2;
            // 
            // panRunBar
            // 
            panRunBar.Controls.Add(btnUpdateDbItem);
            panRunBar.Controls.Add(btnDesign);
            panRunBar.Controls.Add(btnExportValues);
            panRunBar.Controls.Add(btnUpdateValues);
            panRunBar.Controls.Add(btnRunCalculations);
            panRunBar.Dock = System.Windows.Forms.DockStyle.Top;
            panRunBar.Location = new System.Drawing.Point(0, 0);
            panRunBar.Name = "panRunBar";
            panRunBar.Size = new System.Drawing.Size(896, 40);
            panRunBar.TabIndex = 0;
            // 
            // btnUpdateDbItem
            // 
            btnUpdateDbItem.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnUpdateDbItem.Location = new System.Drawing.Point(728, 5);
            btnUpdateDbItem.Name = "btnUpdateDbItem";
            btnUpdateDbItem.Size = new System.Drawing.Size(160, 30);
            btnUpdateDbItem.TabIndex = 3;
            btnUpdateDbItem.Text = "Update Database Items";
            btnUpdateDbItem.UseVisualStyleBackColor = true;
            btnUpdateDbItem.Click += btnUpdateDbItem_Click;
            // 
            // btnUpdateValues
            // 
            btnUpdateValues.Location = new System.Drawing.Point(141, 5);
            btnUpdateValues.Name = "btnUpdateValues";
            btnUpdateValues.Size = new System.Drawing.Size(90, 30);
            btnUpdateValues.TabIndex = 1;
            btnUpdateValues.Text = "Import";
            btnUpdateValues.UseVisualStyleBackColor = true;
            btnUpdateValues.Click += btnUpdateValues_Click;
            // 
            // btnExportValues
            // 
            btnExportValues.Location = new System.Drawing.Point(237, 5);
            btnExportValues.Name = "btnExportValues";
            btnExportValues.Size = new System.Drawing.Size(90, 30);
            btnExportValues.TabIndex = 2;
            btnExportValues.Text = "Export";
            btnExportValues.UseVisualStyleBackColor = true;
            btnExportValues.Click += btnExportValues_Click;
            // 
            // cmsImport
            // 
            cmsImport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { importToolStripMenuItem, clearImportToolStripMenuItem });
            cmsImport.Name = "cmsImport";
            cmsImport.Size = new System.Drawing.Size(181, 48);
            // 
            // importToolStripMenuItem
            // 
            importToolStripMenuItem.Name = "importToolStripMenuItem";
            importToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            importToolStripMenuItem.Text = "Import (update matching)";
            importToolStripMenuItem.Click += importToolStripMenuItem_Click;
            // 
            // clearImportToolStripMenuItem
            // 
            clearImportToolStripMenuItem.Name = "clearImportToolStripMenuItem";
            clearImportToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            clearImportToolStripMenuItem.Text = "Clear and Import (override existing)";
            clearImportToolStripMenuItem.Click += clearImportToolStripMenuItem_Click;
            // 
            // btnDesign
            // 
            btnDesign.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnDesign.Location = new System.Drawing.Point(632, 5);
            btnDesign.Name = "btnDesign";
            btnDesign.Size = new System.Drawing.Size(90, 30);
            btnDesign.TabIndex = 2;
            btnDesign.Text = "Design";
            btnDesign.UseVisualStyleBackColor = true;
            btnDesign.Click += btnDesign_Click;
            // 
            // cmsDesign
            // 
            cmsDesign.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toggleDesignModeToolStripMenuItem, evaluateCalcOrderToolStripMenuItem, reorderGroupCalcsToolStripMenuItem, reorderGroupsToolStripMenuItem, clearInputValuesSeparator, clearInputValuesToolStripMenuItem, openCaseSeparator, openCaseToolStripMenuItem });
            cmsDesign.Name = "cmsDesign";
            cmsDesign.Size = new System.Drawing.Size(230, 98);
            // 
            // toggleDesignModeToolStripMenuItem
            // 
            toggleDesignModeToolStripMenuItem.CheckOnClick = true;
            toggleDesignModeToolStripMenuItem.Name = "toggleDesignModeToolStripMenuItem";
            toggleDesignModeToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            toggleDesignModeToolStripMenuItem.Text = "Toggle Design Mode";
            toggleDesignModeToolStripMenuItem.Click += toggleDesignModeToolStripMenuItem_Click;
            // 
            // evaluateCalcOrderToolStripMenuItem
            // 
            evaluateCalcOrderToolStripMenuItem.Name = "evaluateCalcOrderToolStripMenuItem";
            evaluateCalcOrderToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            evaluateCalcOrderToolStripMenuItem.Text = "Evaluate Calculation Order";
            evaluateCalcOrderToolStripMenuItem.Click += evaluateCalcOrderToolStripMenuItem_Click;
            // 
            // reorderGroupCalcsToolStripMenuItem
            // 
            reorderGroupCalcsToolStripMenuItem.Name = "reorderGroupCalcsToolStripMenuItem";
            reorderGroupCalcsToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            reorderGroupCalcsToolStripMenuItem.Text = "Reorder Group Calculations";
            reorderGroupCalcsToolStripMenuItem.Click += reorderGroupCalcsToolStripMenuItem_Click;
            // 
            // reorderGroupsToolStripMenuItem
            // 
            reorderGroupsToolStripMenuItem.Name = "reorderGroupsToolStripMenuItem";
            reorderGroupsToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            reorderGroupsToolStripMenuItem.Text = "Reorder Groups";
            reorderGroupsToolStripMenuItem.Click += reorderGroupsToolStripMenuItem_Click;
            // 
            // clearInputValuesSeparator
            // 
            clearInputValuesSeparator.Name = "clearInputValuesSeparator";
            clearInputValuesSeparator.Size = new System.Drawing.Size(226, 6);
            // 
            // clearInputValuesToolStripMenuItem
            // 
            clearInputValuesToolStripMenuItem.Name = "clearInputValuesToolStripMenuItem";
            clearInputValuesToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            clearInputValuesToolStripMenuItem.Text = "Clear Input Values";
            clearInputValuesToolStripMenuItem.Click += clearInputValuesToolStripMenuItem_Click;
            // 
            // openCaseSeparator
            // 
            openCaseSeparator.Name = "openCaseSeparator";
            openCaseSeparator.Size = new System.Drawing.Size(226, 6);
            // 
            // openCaseToolStripMenuItem
            // 
            openCaseToolStripMenuItem.Name = "openCaseToolStripMenuItem";
            openCaseToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            openCaseToolStripMenuItem.Text = "Open Case";
            openCaseToolStripMenuItem.Click += openCaseToolStripMenuItem_Click;
            // 
            // btnRunCalculations
            // 
            btnRunCalculations.Location = new System.Drawing.Point(5, 5);
            btnRunCalculations.Name = "btnRunCalculations";
            btnRunCalculations.Size = new System.Drawing.Size(130, 30);
            btnRunCalculations.TabIndex = 0;
            btnRunCalculations.Text = "Run Calculations";
            btnRunCalculations.UseVisualStyleBackColor = true;
            btnRunCalculations.Click += btnRunCalculations_Click;
            // 
            // panLogButtons
            // 
            panLogButtons.Controls.Add(btnSaveLog);
            panLogButtons.Controls.Add(btnClearLog);
            panLogButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            panLogButtons.Location = new System.Drawing.Point(0, 103);
            panLogButtons.Name = "panLogButtons";
            panLogButtons.Size = new System.Drawing.Size(896, 40);
            panLogButtons.TabIndex = 2;
            // 
            // btnSaveLog
            // 
            btnSaveLog.Location = new System.Drawing.Point(105, 5);
            btnSaveLog.Name = "btnSaveLog";
            btnSaveLog.Size = new System.Drawing.Size(90, 30);
            btnSaveLog.TabIndex = 1;
            btnSaveLog.Text = "Save Log";
            btnSaveLog.UseVisualStyleBackColor = true;
            btnSaveLog.Click += btnSaveLog_Click;
            // 
            // btnClearLog
            // 
            btnClearLog.Location = new System.Drawing.Point(5, 5);
            btnClearLog.Name = "btnClearLog";
            btnClearLog.Size = new System.Drawing.Size(90, 30);
            btnClearLog.TabIndex = 0;
            btnClearLog.Text = "Clear";
            btnClearLog.UseVisualStyleBackColor = true;
            btnClearLog.Click += btnClearLog_Click;
            // 
            // txtLog
            // 
            txtLog.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtLog.BackColor = System.Drawing.Color.White;
            txtLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            txtLog.DetectUrls = false;
            txtLog.Font = new System.Drawing.Font("Consolas", 9F);
            txtLog.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            txtLog.Location = new System.Drawing.Point(4, 44);
            txtLog.Name = "txtLog";
            txtLog.ReadOnly = true;
            txtLog.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            txtLog.Size = new System.Drawing.Size(888, 55);
            txtLog.TabIndex = 1;
            txtLog.WordWrap = false;
            // 
            // ProfileTestBench
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(scMain);
            Controls.Add(panBottom);
            Controls.Add(menuStrip1);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            Name = "ProfileTestBench";
            Size = new System.Drawing.Size(1136, 531);
            Load += ProfileTestBench_Load;
            panBottom.ResumeLayout(false);
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            scMain.Panel1.ResumeLayout(false);
            scMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)scMain).EndInit();
            scMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvProfiles).EndInit();
            cmsPassFail.ResumeLayout(false);
            cmsImport.ResumeLayout(false);
            cmsDesign.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvItems).EndInit();
            scItems.Panel1.ResumeLayout(false);
            scItems.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)scItems).EndInit();
            scItems.ResumeLayout(false);
            panItemsFooter.ResumeLayout(false);
            panItemsFooter.PerformLayout();
            panRunBar.ResumeLayout(false);
            panLogButtons.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

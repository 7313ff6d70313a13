using System.ComponentModel;
using System.Windows.Forms;

namespace Brimemex.Transactions.Controls
{
    partial class TransactionDetail
    {
        private void InitializeComponentPart3()
        {
            var dataGridViewCellStyle19 = new DataGridViewCellStyle();
            var dataGridViewCellStyle20 = new DataGridViewCellStyle();
            var dataGridViewCellStyle21 = new DataGridViewCellStyle();
            var dataGridViewCellStyle22 = new DataGridViewCellStyle();
            var dataGridViewCellStyle23 = new DataGridViewCellStyle();
            var dataGridViewCellStyle24 = new DataGridViewCellStyle();
            var resources = new ComponentResourceManager(typeof(TransactionDetail));
            var dataGridViewCellStyle25 = new DataGridViewCellStyle();
            var dataGridViewCellStyle26 = new DataGridViewCellStyle();
            var dataGridViewCellStyle27 = new DataGridViewCellStyle();
            var dataGridViewCellStyle28 = new DataGridViewCellStyle();
            var dataGridViewCellStyle29 = new DataGridViewCellStyle();
            var dataGridViewCellStyle30 = new DataGridViewCellStyle();
            var dataGridViewCellStyle31 = new DataGridViewCellStyle();
            var dataGridViewCellStyle32 = new DataGridViewCellStyle();
            var dataGridViewCellStyle33 = new DataGridViewCellStyle();
            var dataGridViewCellStyle34 = new DataGridViewCellStyle();
            var dataGridViewCellStyle35 = new DataGridViewCellStyle();
            isInvoiceCreatedDataGridViewCheckBoxColumn.DataPropertyName = "IsInvoiceCreated";
            isInvoiceCreatedDataGridViewCheckBoxColumn.HeaderText = "IsInvoiceCreated";
            isInvoiceCreatedDataGridViewCheckBoxColumn.MinimumWidth = 6;
            isInvoiceCreatedDataGridViewCheckBoxColumn.Name = "isInvoiceCreatedDataGridViewCheckBoxColumn";
            isInvoiceCreatedDataGridViewCheckBoxColumn.Visible = false;
            isInvoiceCreatedDataGridViewCheckBoxColumn.Width = 115;
            ExcelCell.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            ExcelCell.DataPropertyName = "ExcelCell";
            ExcelCell.HeaderText = "ExcelCell Value";
            ExcelCell.MinimumWidth = 6;
            ExcelCell.Name = "ExcelCell";
            ExcelCell.Width = 110;
            ExcelCellQC.DataPropertyName = "ExcelCellQC";
            ExcelCellQC.HeaderText = "ExcelCell QC";
            ExcelCellQC.MinimumWidth = 6;
            ExcelCellQC.Name = "ExcelCellQC";
            ExcelCellQC.Width = 110;
            InterfaceCode.DataPropertyName = "InterfaceCode";
            InterfaceCode.HeaderText = "InterfaceCode";
            InterfaceCode.MinimumWidth = 6;
            InterfaceCode.Name = "InterfaceCode";
            InterfaceCode.ReadOnly = true;
            InterfaceCode.Width = 116;
            Calculation.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            Calculation.DataPropertyName = "Calculation";
            Calculation.HeaderText = "Calculation";
            Calculation.MinimumWidth = 6;
            Calculation.Name = "Calculation";
            Calculation.Width = 200;
            ShowOnReport.DataPropertyName = "ShowOnReport";
            ShowOnReport.HeaderText = "Show";
            ShowOnReport.Name = "ShowOnReport";
            ShowOnReport.Width = 46;
            CreatedAt.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            CreatedAt.DataPropertyName = "CreatedAt";
            dataGridViewCellStyle19.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle19.Format = "d";
            dataGridViewCellStyle19.NullValue = null;
            CreatedAt.DefaultCellStyle = dataGridViewCellStyle19;
            CreatedAt.HeaderText = "Date";
            CreatedAt.MinimumWidth = 6;
            CreatedAt.Name = "CreatedAt";
            CreatedAt.ReadOnly = true;
            CreatedAt.Width = 90;
            CalculationError.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CalculationError.DataPropertyName = "CalculationError";
            CalculationError.HeaderText = "Error";
            CalculationError.MinimumWidth = 6;
            CalculationError.Name = "CalculationError";
            CalculationError.ReadOnly = true;
            Department.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            Department.DataPropertyName = "Department";
            Department.HeaderText = "Department";
            Department.MinimumWidth = 6;
            Department.Name = "Department";
            Department.Visible = false;
            Department.Width = 103;
            Group.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            Group.DataPropertyName = "Group";
            Group.HeaderText = "Group";
            Group.MinimumWidth = 6;
            Group.Name = "Group";
            Group.Width = 70;
            SampleNumber.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            SampleNumber.DataPropertyName = "SampleNumber";
            SampleNumber.HeaderText = "SampleNumber";
            SampleNumber.MinimumWidth = 6;
            SampleNumber.Name = "SampleNumber";
            SampleNumber.Visible = false;
            SampleNumber.Width = 128;
            InputType.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            InputType.DataPropertyName = "InputType";
            InputType.HeaderText = "InputType";
            InputType.MinimumWidth = 6;
            InputType.Name = "InputType";
            InputType.Visible = false;
            InputType.Width = 93;
            AffiliateName.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle20.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            AffiliateName.DefaultCellStyle = dataGridViewCellStyle20;
            AffiliateName.HeaderText = "Affiliate";
            AffiliateName.MinimumWidth = 6;
            AffiliateName.Name = "AffiliateName";
            AffiliateName.ReadOnly = true;
            AffiliateName.Width = 120;
            EstimateValue.DataPropertyName = "EstimateValue";
            EstimateValue.HeaderText = "Estimate";
            EstimateValue.MinimumWidth = 6;
            EstimateValue.Name = "EstimateValue";
            EstimateValue.ReadOnly = true;
            EstimateValue.Visible = false;
            EstimateValue.Width = 84;
            ClaimedValue.DataPropertyName = "ClaimedValue";
            ClaimedValue.HeaderText = "Claimed";
            ClaimedValue.MinimumWidth = 6;
            ClaimedValue.Name = "ClaimedValue";
            ClaimedValue.ReadOnly = true;
            ClaimedValue.Visible = false;
            ClaimedValue.Width = 82;
            ActualValue.DataPropertyName = "ActualValue";
            ActualValue.HeaderText = "Actual";
            ActualValue.MinimumWidth = 6;
            ActualValue.Name = "ActualValue";
            ActualValue.ReadOnly = true;
            ActualValue.Visible = false;
            ActualValue.Width = 69;
            transactionBindingSource.DataSource = typeof(Core.Entities.Transaction);
            transactionBindingSource.BindingComplete +=
                transactionBindingSource_BindingComplete;
            transactionBindingSource.DataError += transactionBindingSource_DataError;
            panTransactionSearch.Controls.Add(lblTransactionsHeading);
            panTransactionSearch.Controls.Add(msAdmin);
            panTransactionSearch.Controls.Add(lblDeleteTransaction);
            panTransactionSearch.Controls.Add(panTestSearch);
            panTransactionSearch.Dock = DockStyle.Top;
            panTransactionSearch.Location = new System.Drawing.Point(0, 0);
            panTransactionSearch.Name = "panTransactionSearch";
            panTransactionSearch.Size = new System.Drawing.Size(1248, 59);
            panTransactionSearch.TabIndex = 31;
            lblTransactionsHeading.AutoSize = true;
            lblTransactionsHeading.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblTransactionsHeading.Location = new System.Drawing.Point(2, 2);
            lblTransactionsHeading.Margin = new Padding(3, 2, 3, 2);
            lblTransactionsHeading.Name = "lblTransactionsHeading";
            lblTransactionsHeading.Padding = new Padding(4, 4, 0, 4);
            lblTransactionsHeading.Size = new System.Drawing.Size(135, 24);
            lblTransactionsHeading.TabIndex = 30;
            lblTransactionsHeading.Text = "Search Transactions";
            msAdmin.Dock = DockStyle.None;
            msAdmin.ImageScalingSize = new System.Drawing.Size(20, 20);
            msAdmin.Items.AddRange(new ToolStripItem[] { menuToolStripMenuItem });
            msAdmin.Location = new System.Drawing.Point(140, 4);
            msAdmin.Name = "msAdmin";
            msAdmin.Padding = new Padding(5, 2, 0, 2);
            msAdmin.Size = new System.Drawing.Size(202, 24);
            msAdmin.TabIndex = 37;
            msAdmin.Text = "menuStrip1";
            menuToolStripMenuItem.DropDownItems.AddRange(
                new ToolStripItem[]
                {
                    createExcelNoAPIToolStripMenuItem, refreshTransactionsToolStripMenuItem,
                    refreshTransactionsToolStripMenuItem1, refreshBillableItemsToolStripMenuItem,
                    toolStripMenuItem1, hideLaboratoryColumnsToolStripMenuItem,
                    toolStripMenuItem4, updateTransactionsDisplayOrderToolStripMenuItem,
                    toolStripMenuItem5, addSystemBillableItemsToolStripMenuItem,
                    tsmExportBillableItemCodes, exportLaboratoryCalculationsToolStripMenuItem,
                    exportCodesForReportTemplateToolStripMenuItem, toolStripMenuItem12,
                    tsmiBetaReportFormat
                });
            menuToolStripMenuItem.Font = new System.Drawing.Font(
                "Microsoft Sans Serif",
                9.75F);
            menuToolStripMenuItem.Name = "menuToolStripMenuItem";
            menuToolStripMenuItem.Size = new System.Drawing.Size(60, 20);
            menuToolStripMenuItem.Text = "Debug";
            menuToolStripMenuItem.Visible = false;
            menuToolStripMenuItem.Click += menuToolStripMenuItem_Click;
            createExcelNoAPIToolStripMenuItem.Name = "createExcelNoAPIToolStripMenuItem";
            createExcelNoAPIToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            createExcelNoAPIToolStripMenuItem.Text = "&Create Excel (No API)";
            createExcelNoAPIToolStripMenuItem.Click += createExcelNoAPIToolStripMenuItem_Click;
            refreshTransactionsToolStripMenuItem.Name = "refreshTransactionsToolStripMenuItem";
            refreshTransactionsToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            refreshTransactionsToolStripMenuItem.Text = "&Calculate (No API)";
            refreshTransactionsToolStripMenuItem.Click += refreshTransactionsToolStripMenuItem_Click;
            refreshTransactionsToolStripMenuItem1.Name = "refreshTransactionsToolStripMenuItem1";
            refreshTransactionsToolStripMenuItem1.Size = new System.Drawing.Size(298, 22);
            refreshTransactionsToolStripMenuItem1.Text = "&Refresh Transactions";
            refreshTransactionsToolStripMenuItem1.Click += refreshTransactionsToolStripMenuItem1_Click;
            refreshBillableItemsToolStripMenuItem.Name = "refreshBillableItemsToolStripMenuItem";
            refreshBillableItemsToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            refreshBillableItemsToolStripMenuItem.Text = "&Refresh Billable Items";
            refreshBillableItemsToolStripMenuItem.Click += refreshBillableItemsToolStripMenuItem_Click;
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new System.Drawing.Size(295, 6);
            hideLaboratoryColumnsToolStripMenuItem.Name = "hideLaboratoryColumnsToolStripMenuItem";
            hideLaboratoryColumnsToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            hideLaboratoryColumnsToolStripMenuItem.Text = "&Hide Laboratory Columns";
            hideLaboratoryColumnsToolStripMenuItem.Click += hideLaboratoryColumnsToolStripMenuItem_Click;
            toolStripMenuItem4.Name = "toolStripMenuItem4";
            toolStripMenuItem4.Size = new System.Drawing.Size(295, 6);
            updateTransactionsDisplayOrderToolStripMenuItem.Name =
                "updateTransactionsDisplayOrderToolStripMenuItem";
            updateTransactionsDisplayOrderToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            updateTransactionsDisplayOrderToolStripMenuItem.Text =
                "Update Transactions' Display Order";
            updateTransactionsDisplayOrderToolStripMenuItem.Click +=
                updateTransactionsDisplayOrderToolStripMenuItem_Click;
            toolStripMenuItem5.Name = "toolStripMenuItem5";
            toolStripMenuItem5.Size = new System.Drawing.Size(295, 6);
            addSystemBillableItemsToolStripMenuItem.Name = "addSystemBillableItemsToolStripMenuItem";
            addSystemBillableItemsToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            addSystemBillableItemsToolStripMenuItem.Text = "&Add System Billable Items";
            addSystemBillableItemsToolStripMenuItem.Click +=
                AddSystemBillableItemsToolStripMenuItem_Click;
            tsmExportBillableItemCodes.Name = "tsmExportBillableItemCodes";
            tsmExportBillableItemCodes.Size = new System.Drawing.Size(298, 22);
            tsmExportBillableItemCodes.Text = "Export Billable Codes + Descriptions";
            tsmExportBillableItemCodes.Click += tsmExportBillableItemCodes_Click;
            exportLaboratoryCalculationsToolStripMenuItem.Name =
                "exportLaboratoryCalculationsToolStripMenuItem";
            exportLaboratoryCalculationsToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            exportLaboratoryCalculationsToolStripMenuItem.Text = "&Export Laboratory Calculations";
            exportLaboratoryCalculationsToolStripMenuItem.Click +=
                exportLaboratoryCalculationsToolStripMenuItem_Click;
            exportCodesForReportTemplateToolStripMenuItem.Name =
                "exportCodesForReportTemplateToolStripMenuItem";
            exportCodesForReportTemplateToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            exportCodesForReportTemplateToolStripMenuItem.Text =
                "Export Codes for Report Template";
            exportCodesForReportTemplateToolStripMenuItem.Click +=
                exportCodesForReportTemplateToolStripMenuItem_Click;
            toolStripMenuItem12.Name = "toolStripMenuItem12";
            toolStripMenuItem12.Size = new System.Drawing.Size(295, 6);
            tsmiBetaReportFormat.Name = "tsmiBetaReportFormat";
            tsmiBetaReportFormat.Size = new System.Drawing.Size(298, 22);
            tsmiBetaReportFormat.Text = "Beta Report Format - Horizontal Tests";
            tsmiBetaReportFormat.Click += tsmiBetaReportFormat_Click;
            lblDeleteTransaction.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            lblDeleteTransaction.Cursor = Cursors.Hand;
            lblDeleteTransaction.Font = new System.Drawing.Font(
                "Microsoft Sans Serif",
                9.75F,
                System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point,
                (byte)0);
            lblDeleteTransaction.ForeColor = System.Drawing.Color.FromArgb(0, 136, 204);
            lblDeleteTransaction.Location = new System.Drawing.Point(1152, 2);
            lblDeleteTransaction.Margin = new Padding(3, 2, 3, 2);
            lblDeleteTransaction.Name = "lblDeleteTransaction";
            lblDeleteTransaction.Size = new System.Drawing.Size(93, 25);
            lblDeleteTransaction.TabIndex = 28;
            lblDeleteTransaction.Text = "...";
            lblDeleteTransaction.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblDeleteTransaction.Click += lblDeleteTransaction_Click;
            panTestSearch.Anchor = (AnchorStyles)(
                AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            panTestSearch.BackColor = System.Drawing.Color.White;
            panTestSearch.BorderStyle = BorderStyle.Fixed3D;
            panTestSearch.Controls.Add(tbTestSearch);
            panTestSearch.Cursor = Cursors.IBeam;
            panTestSearch.Location = new System.Drawing.Point(2, 30);
            panTestSearch.Margin = new Padding(3, 2, 3, 2);
            panTestSearch.Name = "panTestSearch";
            panTestSearch.Size = new System.Drawing.Size(1246, 25);
            panTestSearch.TabIndex = 29;
            tbTestSearch.Anchor = (AnchorStyles)(
                AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            tbTestSearch.BorderStyle = BorderStyle.None;
            tbTestSearch.DelayedTextChangedTimeout = 1000;
            tbTestSearch.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            tbTestSearch.Location = new System.Drawing.Point(5, 4);
            tbTestSearch.Margin = new Padding(4);
            tbTestSearch.Name = "tbTestSearch";
            tbTestSearch.Size = new System.Drawing.Size(1233, 15);
            tbTestSearch.TabIndex = 0;
            tbTestSearch.DelayedTextChanged += tbTestSearch_DelayedTextChanged;
            panFooter.BackColor = System.Drawing.Color.White;
            panFooter.Controls.Add(dgvTotals);
            panFooter.Dock = DockStyle.Bottom;
            panFooter.Location = new System.Drawing.Point(0, 314);
            panFooter.Margin = new Padding(3, 2, 3, 2);
            panFooter.Name = "panFooter";
            panFooter.Size = new System.Drawing.Size(1248, 183);
            panFooter.TabIndex = 26;
            dgvTotals.AccessibleRole = AccessibleRole.TitleBar;
            dgvTotals.AllowUserToAddRows = false;
            dgvTotals.AllowUserToDeleteRows = false;
            dgvTotals.AllowUserToResizeColumns = false;
            dgvTotals.AllowUserToResizeRows = false;
            dgvTotals.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dgvTotals.BackgroundColor = System.Drawing.Color.White;
            dgvTotals.BorderStyle = BorderStyle.None;
            dgvTotals.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle21.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle21.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle21.Font = new System.Drawing.Font(
                "Microsoft Sans Serif",
                9.75F,
                System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point,
                (byte)0);
            dataGridViewCellStyle21.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle21.NullValue = null;
            dataGridViewCellStyle21.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle21.SelectionForeColor =
                System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle21.WrapMode = DataGridViewTriState.True;
            dgvTotals.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle21;
            dgvTotals.ColumnHeadersHeight = 30;
            dgvTotals.ColumnHeadersHeightSizeMode =
                DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvTotals.ColumnHeadersVisible = false;
            dgvTotals.Columns.AddRange(new DataGridViewColumn[] { Action, Key, Label });
            dataGridViewCellStyle22.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle22.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle22.Font = new System.Drawing.Font(
                "Microsoft Sans Serif",
                9.75F,
                System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point,
                (byte)0);
            dataGridViewCellStyle22.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle22.Format = "0.00;(0.00);0";
            dataGridViewCellStyle22.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle22.SelectionForeColor =
                System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle22.WrapMode = DataGridViewTriState.False;
            dgvTotals.DefaultCellStyle = dataGridViewCellStyle22;
            dgvTotals.Dock = DockStyle.Right;
            dgvTotals.Location = new System.Drawing.Point(1052, 0);
            dgvTotals.Margin = new Padding(3, 2, 3, 2);
            dgvTotals.Name = "dgvTotals";
            dgvTotals.RowHeadersVisible = false;
            dgvTotals.RowHeadersWidth = 51;
            dgvTotals.RowTemplate.Height = 30;
            dgvTotals.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvTotals.Size = new System.Drawing.Size(196, 183);
            dgvTotals.TabIndex = 25;
            dgvTotals.CellClick += dgvTotals_CellClick;
            Action.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle23.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle23.ForeColor = System.Drawing.Color.FromArgb(0, 136, 204);
            dataGridViewCellStyle23.Format = "0.00;(0.00);0";
            dataGridViewCellStyle23.SelectionBackColor = System.Drawing.Color.FromArgb(0, 136, 204);
            Action.DefaultCellStyle = dataGridViewCellStyle23;
            Action.HeaderText = "Action";
            Action.MinimumWidth = 6;
            Action.Name = "Action";
            Action.ReadOnly = true;
            Key.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            Key.HeaderText = "Key";
            Key.MinimumWidth = 6;
            Key.Name = "Key";
            Key.ReadOnly = true;
            Key.Width = 6;
            Label.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle24.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle24.Format = "N2";
            dataGridViewCellStyle24.NullValue = null;
            Label.DefaultCellStyle = dataGridViewCellStyle24;
            Label.HeaderText = "Label";
            Label.MinimumWidth = 6;
            Label.Name = "Label";
            Label.ReadOnly = true;
            Label.Width = 6;
            webView.AllowExternalDrop = true;
            webView.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            webView.BackColor = System.Drawing.Color.White;
            webView.CreationProperties = null;
            webView.DefaultBackgroundColor = System.Drawing.Color.White;
            webView.Location = new System.Drawing.Point(385, 5);
            webView.Name = "webView";
            webView.Size = new System.Drawing.Size(75, 23);
            webView.TabIndex = 34;
            webView.Visible = false;
            webView.ZoomFactor = 1D;
            isFinalisedDataGridViewCheckBoxColumn1.MinimumWidth = 6;
            isFinalisedDataGridViewCheckBoxColumn1.Name = "isFinalisedDataGridViewCheckBoxColumn1";
            isFinalisedDataGridViewCheckBoxColumn1.Width = 274;
            isTaxApplicableDataGridViewCheckBoxColumn.MinimumWidth = 6;
            isTaxApplicableDataGridViewCheckBoxColumn.Name = "isTaxApplicableDataGridViewCheckBoxColumn";
            isTaxApplicableDataGridViewCheckBoxColumn.Width = 300;
            isInvoiceCreatedDataGridViewCheckBoxColumn1.MinimumWidth = 6;
            isInvoiceCreatedDataGridViewCheckBoxColumn1.Name = "isInvoiceCreatedDataGridViewCheckBoxColumn1";
            isInvoiceCreatedDataGridViewCheckBoxColumn1.Width = 310;
            isDeletedDataGridViewCheckBoxColumn1.MinimumWidth = 6;
            isDeletedDataGridViewCheckBoxColumn1.Name = "isDeletedDataGridViewCheckBoxColumn1";
            isDeletedDataGridViewCheckBoxColumn1.Width = 267;
            isImportedDataGridViewCheckBoxColumn.MinimumWidth = 6;
            isImportedDataGridViewCheckBoxColumn.Name = "isImportedDataGridViewCheckBoxColumn";
            isImportedDataGridViewCheckBoxColumn.Width = 265;
            isLimitWarningEnabledDataGridViewCheckBoxColumn.MinimumWidth = 6;
            isLimitWarningEnabledDataGridViewCheckBoxColumn.Name = "isLimitWarningEnabledDataGridViewCheckBoxColumn";
            isLimitWarningEnabledDataGridViewCheckBoxColumn.Width = 340;
            showOnReportDataGridViewCheckBoxColumn.MinimumWidth = 6;
            showOnReportDataGridViewCheckBoxColumn.Name = "showOnReportDataGridViewCheckBoxColumn";
            showOnReportDataGridViewCheckBoxColumn.Width = 291;
            isWarningNotificationsEnabledDataGridViewCheckBoxColumn.MinimumWidth = 6;
            isWarningNotificationsEnabledDataGridViewCheckBoxColumn.Name = "isWarningNotificationsEnabledDataGridViewCheckBoxColumn";
            isWarningNotificationsEnabledDataGridViewCheckBoxColumn.Width = 386;
            isManualEntryAllowedDataGridViewCheckBoxColumn.MinimumWidth = 6;
            isManualEntryAllowedDataGridViewCheckBoxColumn.Name = "isManualEntryAllowedDataGridViewCheckBoxColumn";
            isManualEntryAllowedDataGridViewCheckBoxColumn.Width = 334;
            isAutoCreatedDataGridViewCheckBoxColumn.MinimumWidth = 6;
            isAutoCreatedDataGridViewCheckBoxColumn.Name = "isAutoCreatedDataGridViewCheckBoxColumn";
            isAutoCreatedDataGridViewCheckBoxColumn.Width = 287;
            isRetestDataGridViewCheckBoxColumn.MinimumWidth = 6;
            isRetestDataGridViewCheckBoxColumn.Name = "isRetestDataGridViewCheckBoxColumn";
            isRetestDataGridViewCheckBoxColumn.Width = 251;
            isExcludedFromRunningTotalDataGridViewCheckBoxColumn.MinimumWidth = 6;
            isExcludedFromRunningTotalDataGridViewCheckBoxColumn.Name = "isExcludedFromRunningTotalDataGridViewCheckBoxColumn";
            isExcludedFromRunningTotalDataGridViewCheckBoxColumn.Width = 379;
            panProgressBarContainer.Anchor = (AnchorStyles)(
                AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            panProgressBarContainer.BackColor = System.Drawing.SystemColors.Control;
            panProgressBarContainer.Controls.Add(panProgressMax);
            panProgressBarContainer.Controls.Add(panProgressBar);
            panProgressBarContainer.Location = new System.Drawing.Point(2, 0);
            panProgressBarContainer.Margin = new Padding(3, 2, 3, 2);
            panProgressBarContainer.Name = "panProgressBarContainer";
            panProgressBarContainer.Size = new System.Drawing.Size(1767, 8);
            panProgressBarContainer.TabIndex = 36;
            panProgressMax.BackColor = System.Drawing.Color.FromArgb(0, 136, 204);
            panProgressMax.Dock = DockStyle.Right;
            panProgressMax.Location = new System.Drawing.Point(1766, 0);
            panProgressMax.Margin = new Padding(3, 2, 3, 2);
            panProgressMax.Name = "panProgressMax";
            panProgressMax.Size = new System.Drawing.Size(1, 8);
            panProgressMax.TabIndex = 37;
            panProgressBar.BackColor = System.Drawing.Color.FromArgb(0, 136, 204);
            panProgressBar.Dock = DockStyle.Left;
            panProgressBar.Location = new System.Drawing.Point(0, 0);
            panProgressBar.Margin = new Padding(3, 2, 3, 2);
            panProgressBar.Name = "panProgressBar";
            panProgressBar.Size = new System.Drawing.Size(1, 8);
            panProgressBar.TabIndex = 0;
            btnDownload.Dock = DockStyle.Right;
            btnDownload.Location = new System.Drawing.Point(1666, 2);
            btnDownload.Margin = new Padding(3, 2, 3, 2);
            btnDownload.Name = "btnDownload";
            btnDownload.Size = new System.Drawing.Size(91, 27);
            btnDownload.TabIndex = 26;
            btnDownload.Text = "&Download";
            btnDownload.UseVisualStyleBackColor = true;
            btnDownload.Click += btnDownload_Click;
            btnPrint.Dock = DockStyle.Right;
            btnPrint.Location = new System.Drawing.Point(1605, 2);
            btnPrint.Margin = new Padding(3, 2, 3, 2);
            btnPrint.Name = "btnPrint";
            btnPrint.Size = new System.Drawing.Size(55, 27);
            btnPrint.TabIndex = 28;
            btnPrint.Text = "&Print";
            btnPrint.UseVisualStyleBackColor = true;
            btnPrint.Click += btnPrint_Click;
            btnEmail.Dock = DockStyle.Right;
            btnEmail.Location = new System.Drawing.Point(1412, 2);
            btnEmail.Margin = new Padding(3, 2, 3, 2);
            btnEmail.Name = "btnEmail";
            btnEmail.Size = new System.Drawing.Size(187, 27);
            btnEmail.TabIndex = 29;
            btnEmail.Text = "New &Email";
            btnEmail.UseVisualStyleBackColor = true;
            btnEmail.Click += btnEmail_Click;
            lblSpacer.AutoSize = true;
            lblSpacer.Dock = DockStyle.Left;
            lblSpacer.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblSpacer.Location = new System.Drawing.Point(0, 0);
            lblSpacer.Name = "lblSpacer";
            lblSpacer.Padding = new Padding(0, 4, 4, 4);
            lblSpacer.Size = new System.Drawing.Size(14, 24);
            lblSpacer.TabIndex = 31;
            lblSpacer.Text = " ";
            ilIcons.ImageStream = (ImageListStreamer)resources.GetObject("ilIcons.ImageStream");
            ilIcons.TransparentColor = System.Drawing.Color.Transparent;
            ilIcons.Images.SetKeyName(0, "grid-calculation-error");
            ilIcons.Images.SetKeyName(1, "grid-calculation-success");
            ilIcons.Images.SetKeyName(2, "grid-lock");
            ilIcons.Images.SetKeyName(3, "grid-unlock");
            ilIcons.Images.SetKeyName(4, "grid-lock-grey");
            ilIcons.Images.SetKeyName(5, "grid-lock-light-grey");
            ilIcons.Images.SetKeyName(6, "grid-calculator");
            ilIcons.Images.SetKeyName(7, "grid-insert");
            ilIcons.Images.SetKeyName(8, "grid-camera");
            ilIcons.Images.SetKeyName(9, "grid-dropdown");
            ilIcons.Images.SetKeyName(10, "grid-pencil");
            cmsExcelReports.ImageScalingSize = new System.Drawing.Size(20, 20);
            cmsExcelReports.Items.AddRange(new ToolStripItem[]
            {
                sampleRegistraionFormToolStripMenuItem, toolStripMenuItem3,
                purityWorkingCardToolStripMenuItem, germinationEvaluationCardToolStripMenuItem,
                germinationPlantCardToolStripMenuItem, iSTAOICToolStripMenuItem,
                iSTABISSCToolStripMenuItem, toolStripSeparator1, toolStripMenuItem6
            });
            cmsExcelReports.Name = "cmsTransactions";
            cmsExcelReports.Size = new System.Drawing.Size(235, 170);
            sampleRegistraionFormToolStripMenuItem.Name = "sampleRegistraionFormToolStripMenuItem";
            sampleRegistraionFormToolStripMenuItem.Size = new System.Drawing.Size(234, 22);
            sampleRegistraionFormToolStripMenuItem.Text = "Sample Registraion Form";
            toolStripMenuItem3.Name = "toolStripMenuItem3";
            toolStripMenuItem3.Size = new System.Drawing.Size(231, 6);
            purityWorkingCardToolStripMenuItem.Name = "purityWorkingCardToolStripMenuItem";
            purityWorkingCardToolStripMenuItem.Size = new System.Drawing.Size(234, 22);
            purityWorkingCardToolStripMenuItem.Text = "Purity - Working Card";
            germinationEvaluationCardToolStripMenuItem.Name = "germinationEvaluationCardToolStripMenuItem";
            germinationEvaluationCardToolStripMenuItem.Size = new System.Drawing.Size(234, 22);
            germinationEvaluationCardToolStripMenuItem.Text = "Germination - Evaluation Card";
            germinationPlantCardToolStripMenuItem.Name = "germinationPlantCardToolStripMenuItem";
            germinationPlantCardToolStripMenuItem.Size = new System.Drawing.Size(234, 22);
            germinationPlantCardToolStripMenuItem.Text = "Germination - Plant Card";
            iSTAOICToolStripMenuItem.Name = "iSTAOICToolStripMenuItem";
            iSTAOICToolStripMenuItem.Size = new System.Drawing.Size(234, 22);
            iSTAOICToolStripMenuItem.Text = "ISTA - OISSC";
            iSTABISSCToolStripMenuItem.Name = "iSTABISSCToolStripMenuItem";
            iSTABISSCToolStripMenuItem.Size = new System.Drawing.Size(234, 22);
            iSTABISSCToolStripMenuItem.Text = "ISTA - BISSC";
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(231, 6);
            toolStripMenuItem6.Name = "toolStripMenuItem6";
            toolStripMenuItem6.Size = new System.Drawing.Size(234, 22);
            toolStripMenuItem6.Text = "&Cancel";
            tmrMain.Enabled = true;
            tmrMain.Tick += tmrMain_Tick;
            btnRefresh.Dock = DockStyle.Right;
            btnRefresh.Location = new System.Drawing.Point(1072, 2);
            btnRefresh.Margin = new Padding(3, 2, 3, 2);
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Size = new System.Drawing.Size(91, 27);
            btnRefresh.TabIndex = 38;
            btnRefresh.Text = "&Refresh";
            btnRefresh.UseVisualStyleBackColor = true;
            btnRefresh.Click += btnRefresh_Click;
            cmsCustomReports.ImageScalingSize = new System.Drawing.Size(20, 20);
            cmsCustomReports.Items.AddRange(new ToolStripItem[]
                { excelTemplatesToolStripMenuItem, pDFReportsToolStripMenuItem });
            cmsCustomReports.Name = "cmsCustomReports";
            cmsCustomReports.Size = new System.Drawing.Size(144, 48);
            excelTemplatesToolStripMenuItem.Name = "excelTemplatesToolStripMenuItem";
            excelTemplatesToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
            excelTemplatesToolStripMenuItem.Text = "&Excel Reports";
            excelTemplatesToolStripMenuItem.Click += ExcelTemplatesToolStripMenuItem_Click;
            pDFReportsToolStripMenuItem.Name = "pDFReportsToolStripMenuItem";
            pDFReportsToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
            pDFReportsToolStripMenuItem.Text = "&PDF Reports";
            pDFReportsToolStripMenuItem.Click += PDFReportsToolStripMenuItem_Click;
            cmsOptions.ImageScalingSize = new System.Drawing.Size(20, 20);
            cmsOptions.Items.AddRange(new ToolStripItem[]
            {
                duplicateDocumentToolStripMenuItem, toolStripMenuItem10,
                convertDocumentIntoAnEstimateToolStripMenuItem,
                convertDocumentIntoATemplateToolStripMenuItem,
                convertDocumentIntoALabTemplateToolStripMenuItem,
                createRecurringInvoiceFromCurrentDocumentToolStripMenuItem,
                createProformaInvoiceFromRecurringInvoiceToolStripMenuItem,
                addToProFormaInvoiceToolStripMenuItem, toolStripMenuItem9,
                changeClientToolStripMenuItem, hideLinkedDocumentsToolStripMenuItem,
                toolStripMenuItem11, exportTokensToolStripMenuItem,
                importValuesSeparatorToolStripMenuItem, importValuesToolStripMenuItem
            });
            cmsOptions.Name = "cmsOptions";
            cmsOptions.Size = new System.Drawing.Size(333, 270);
            duplicateDocumentToolStripMenuItem.Name = "duplicateDocumentToolStripMenuItem";
            duplicateDocumentToolStripMenuItem.Size = new System.Drawing.Size(332, 22);
            duplicateDocumentToolStripMenuItem.Text = "&Duplicate Document";
            duplicateDocumentToolStripMenuItem.Click += duplicateDocumentToolStripMenuItem_Click;
            toolStripMenuItem10.Name = "toolStripMenuItem10";
            toolStripMenuItem10.Size = new System.Drawing.Size(329, 6);
            convertDocumentIntoAnEstimateToolStripMenuItem.Name =
                "convertDocumentIntoAnEstimateToolStripMenuItem";
            convertDocumentIntoAnEstimateToolStripMenuItem.Size = new System.Drawing.Size(332, 22);
            convertDocumentIntoAnEstimateToolStripMenuItem.Text =
                "Convert Document into an &Estimate";
            convertDocumentIntoAnEstimateToolStripMenuItem.Click +=
                convertDocumentIntoAnEstimateToolStripMenuItem_Click;
            convertDocumentIntoATemplateToolStripMenuItem.Name =
                "convertDocumentIntoATemplateToolStripMenuItem";
            convertDocumentIntoATemplateToolStripMenuItem.Size = new System.Drawing.Size(332, 22);
            convertDocumentIntoATemplateToolStripMenuItem.Text =
                "&Convert Document into a Template";
            convertDocumentIntoATemplateToolStripMenuItem.Click +=
                convertDocumentIntoATemplateToolStripMenuItem_Click;
            convertDocumentIntoALabTemplateToolStripMenuItem.Name =
                "convertDocumentIntoALabTemplateToolStripMenuItem";
            convertDocumentIntoALabTemplateToolStripMenuItem.Size = new System.Drawing.Size(332, 22);
            convertDocumentIntoALabTemplateToolStripMenuItem.Text =
                "Convert Document into a &Laboratory Template";
            convertDocumentIntoALabTemplateToolStripMenuItem.Click +=
                convertDocumentIntoALabTemplateToolStripMenuItem_Click;
            createRecurringInvoiceFromCurrentDocumentToolStripMenuItem.Name =
                "createRecurringInvoiceFromCurrentDocumentToolStripMenuItem";
            createRecurringInvoiceFromCurrentDocumentToolStripMenuItem.Size = new System.Drawing.Size(332, 22);
            createRecurringInvoiceFromCurrentDocumentToolStripMenuItem.Text =
                "Create Recurring Invoice from current Document";
            createRecurringInvoiceFromCurrentDocumentToolStripMenuItem.Click +=
                createRecurringInvoiceFromCurrentDocumentToolStripMenuItem_Click;
            createProformaInvoiceFromRecurringInvoiceToolStripMenuItem.Enabled = false;
            createProformaInvoiceFromRecurringInvoiceToolStripMenuItem.Name =
                "createProformaInvoiceFromRecurringInvoiceToolStripMenuItem";
            createProformaInvoiceFromRecurringInvoiceToolStripMenuItem.Size = new System.Drawing.Size(332, 22);
            createProformaInvoiceFromRecurringInvoiceToolStripMenuItem.Text =
                "Create Proforma Invoice from Recurring Invoice";
            createProformaInvoiceFromRecurringInvoiceToolStripMenuItem.Click +=
                createProformaInvoiceFromRecurringInvoiceToolStripMenuItem_Click;
            addToProFormaInvoiceToolStripMenuItem.Name =
                "addToProFormaInvoiceToolStripMenuItem";
            addToProFormaInvoiceToolStripMenuItem.Size = new System.Drawing.Size(332, 22);
            addToProFormaInvoiceToolStripMenuItem.Text = "Add to JI Certificate";
            addToProFormaInvoiceToolStripMenuItem.Visible = false;
            addToProFormaInvoiceToolStripMenuItem.Click += addToProFormaInvoiceToolStripMenuItem_Click;
            toolStripMenuItem9.Name = "toolStripMenuItem9";
            toolStripMenuItem9.Size = new System.Drawing.Size(329, 6);
            changeClientToolStripMenuItem.Name = "changeClientToolStripMenuItem";
            changeClientToolStripMenuItem.Size = new System.Drawing.Size(332, 22);
            changeClientToolStripMenuItem.Text = "&Change Client";
            changeClientToolStripMenuItem.Click += changeClientToolStripMenuItem_Click;
            hideLinkedDocumentsToolStripMenuItem.Name = "hideLinkedDocumentsToolStripMenuItem";
            hideLinkedDocumentsToolStripMenuItem.Size = new System.Drawing.Size(332, 22);
            hideLinkedDocumentsToolStripMenuItem.Text = "&Hide linked Documents";
            hideLinkedDocumentsToolStripMenuItem.Click +=
                hideLinkedDocumentsToolStripMenuItem_Click;
            toolStripMenuItem11.Name = "toolStripMenuItem11";
            toolStripMenuItem11.Size = new System.Drawing.Size(329, 6);
            exportTokensToolStripMenuItem.Name = "exportTokensToolStripMenuItem";
            exportTokensToolStripMenuItem.Size = new System.Drawing.Size(332, 22);
            exportTokensToolStripMenuItem.Text = "Export Tokens";
            exportTokensToolStripMenuItem.Click += exportTokensToolStripMenuItem_Click;
            importValuesSeparatorToolStripMenuItem.Name =
                "importValuesSeparatorToolStripMenuItem";
            importValuesSeparatorToolStripMenuItem.Size = new System.Drawing.Size(329, 6);
            importValuesToolStripMenuItem.DropDownItems.AddRange(
                new ToolStripItem[]
                {
                    importValuesUpdateToolStripMenuItem, clearAndImportValuesToolStripMenuItem
                });
            importValuesToolStripMenuItem.Name = "importValuesToolStripMenuItem";
            importValuesToolStripMenuItem.Size = new System.Drawing.Size(332, 22);
            importValuesToolStripMenuItem.Text = "&Import Values from Clipboard";
            importValuesUpdateToolStripMenuItem.Name =
                "importValuesUpdateToolStripMenuItem";
            importValuesUpdateToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
            importValuesUpdateToolStripMenuItem.Text = "Import (update matching)";
            importValuesUpdateToolStripMenuItem.Click +=
                importValuesUpdateToolStripMenuItem_Click;
            clearAndImportValuesToolStripMenuItem.Name =
                "clearAndImportValuesToolStripMenuItem";
            clearAndImportValuesToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
            clearAndImportValuesToolStripMenuItem.Text = "Clear and Import (override existing)";
            clearAndImportValuesToolStripMenuItem.Click +=
                clearAndImportValuesToolStripMenuItem_Click;
            isFinalisedDataGridViewCheckBoxColumn2.DataPropertyName = "IsFinalised";
            isFinalisedDataGridViewCheckBoxColumn2.HeaderText = "IsFinalised";
            isFinalisedDataGridViewCheckBoxColumn2.MinimumWidth = 6;
            isFinalisedDataGridViewCheckBoxColumn2.Name = "isFinalisedDataGridViewCheckBoxColumn2";
            isFinalisedDataGridViewCheckBoxColumn2.Width = 78;
            isTaxApplicableDataGridViewCheckBoxColumn1.DataPropertyName = "IsTaxApplicable";
            isTaxApplicableDataGridViewCheckBoxColumn1.HeaderText = "IsTaxApplicable";
            isTaxApplicableDataGridViewCheckBoxColumn1.MinimumWidth = 6;
            isTaxApplicableDataGridViewCheckBoxColumn1.Name = "isTaxApplicableDataGridViewCheckBoxColumn1";
            isTaxApplicableDataGridViewCheckBoxColumn1.Width = 111;
            isInvoiceCreatedDataGridViewCheckBoxColumn2.DataPropertyName = "IsInvoiceCreated";
            isInvoiceCreatedDataGridViewCheckBoxColumn2.HeaderText = "IsInvoiceCreated";
            isInvoiceCreatedDataGridViewCheckBoxColumn2.MinimumWidth = 6;
            isInvoiceCreatedDataGridViewCheckBoxColumn2.Name = "isInvoiceCreatedDataGridViewCheckBoxColumn2";
            isInvoiceCreatedDataGridViewCheckBoxColumn2.Width = 114;
            isDeletedDataGridViewCheckBoxColumn2.DataPropertyName = "IsDeleted";
            isDeletedDataGridViewCheckBoxColumn2.HeaderText = "IsDeleted";
            isDeletedDataGridViewCheckBoxColumn2.MinimumWidth = 6;
            isDeletedDataGridViewCheckBoxColumn2.Name = "isDeletedDataGridViewCheckBoxColumn2";
            isDeletedDataGridViewCheckBoxColumn2.Width = 71;
            isImportedDataGridViewCheckBoxColumn1.DataPropertyName = "IsImported";
            isImportedDataGridViewCheckBoxColumn1.HeaderText = "IsImported";
            isImportedDataGridViewCheckBoxColumn1.MinimumWidth = 6;
            isImportedDataGridViewCheckBoxColumn1.Name = "isImportedDataGridViewCheckBoxColumn1";
            isImportedDataGridViewCheckBoxColumn1.Width = 76;
            isLimitWarningEnabledDataGridViewCheckBoxColumn1.DataPropertyName = "IsLimitWarningEnabled";
            isLimitWarningEnabledDataGridViewCheckBoxColumn1.HeaderText = "IsLimitWarningEnabled";
            isLimitWarningEnabledDataGridViewCheckBoxColumn1.MinimumWidth = 6;
            isLimitWarningEnabledDataGridViewCheckBoxColumn1.Name = "isLimitWarningEnabledDataGridViewCheckBoxColumn1";
            isLimitWarningEnabledDataGridViewCheckBoxColumn1.Width = 151;
            showOnReportDataGridViewCheckBoxColumn1.DataPropertyName = "ShowOnReport";
            showOnReportDataGridViewCheckBoxColumn1.HeaderText = "ShowOnReport";
            showOnReportDataGridViewCheckBoxColumn1.MinimumWidth = 6;
            showOnReportDataGridViewCheckBoxColumn1.Name = "showOnReportDataGridViewCheckBoxColumn1";
            showOnReportDataGridViewCheckBoxColumn1.Width = 104;
            isWarningNotificationsEnabledDataGridViewCheckBoxColumn1.DataPropertyName = "IsWarningNotificationsEnabled";
            isWarningNotificationsEnabledDataGridViewCheckBoxColumn1.HeaderText = "IsWarningNotificationsEnabled";
            isWarningNotificationsEnabledDataGridViewCheckBoxColumn1.MinimumWidth = 6;
            isWarningNotificationsEnabledDataGridViewCheckBoxColumn1.Name = "isWarningNotificationsEnabledDataGridViewCheckBoxColumn1";
            isWarningNotificationsEnabledDataGridViewCheckBoxColumn1.Width = 197;
            isManualEntryAllowedDataGridViewCheckBoxColumn1.DataPropertyName = "IsManualEntryAllowed";
            isManualEntryAllowedDataGridViewCheckBoxColumn1.HeaderText = "IsManualEntryAllowed";
            isManualEntryAllowedDataGridViewCheckBoxColumn1.MinimumWidth = 6;
            isManualEntryAllowedDataGridViewCheckBoxColumn1.Name = "isManualEntryAllowedDataGridViewCheckBoxColumn1";
            isManualEntryAllowedDataGridViewCheckBoxColumn1.Width = 145;
            isAutoCreatedDataGridViewCheckBoxColumn1.DataPropertyName = "IsAutoCreated";
            isAutoCreatedDataGridViewCheckBoxColumn1.HeaderText = "IsAutoCreated";
            isAutoCreatedDataGridViewCheckBoxColumn1.MinimumWidth = 6;
            isAutoCreatedDataGridViewCheckBoxColumn1.Name = "isAutoCreatedDataGridViewCheckBoxColumn1";
            isAutoCreatedDataGridViewCheckBoxColumn1.Width = 98;
            isRetestDataGridViewCheckBoxColumn1.DataPropertyName = "IsRetest";
            isRetestDataGridViewCheckBoxColumn1.HeaderText = "IsRetest";
            isRetestDataGridViewCheckBoxColumn1.MinimumWidth = 6;
            isRetestDataGridViewCheckBoxColumn1.Name = "isRetestDataGridViewCheckBoxColumn1";
            isRetestDataGridViewCheckBoxColumn1.Width = 62;
            isExcludedFromRunningTotalDataGridViewCheckBoxColumn1.DataPropertyName = "IsExcludedFromRunningTotal";
            isExcludedFromRunningTotalDataGridViewCheckBoxColumn1.HeaderText = "IsExcludedFromRunningTotal";
            isExcludedFromRunningTotalDataGridViewCheckBoxColumn1.MinimumWidth = 6;
            isExcludedFromRunningTotalDataGridViewCheckBoxColumn1.Name = "isExcludedFromRunningTotalDataGridViewCheckBoxColumn1";
            isExcludedFromRunningTotalDataGridViewCheckBoxColumn1.Width = 190;
            tabControl1.Location = new System.Drawing.Point(0, 0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(200, 100);
            tabControl1.TabIndex = 0;
            tabPage1.Location = new System.Drawing.Point(0, 0);
            tabPage1.Name = "tabPage1";
            tabPage1.Size = new System.Drawing.Size(200, 100);
            tabPage1.TabIndex = 0;
            tabPage2.Location = new System.Drawing.Point(0, 0);
            tabPage2.Name = "tabPage2";
            tabPage2.Size = new System.Drawing.Size(200, 100);
            tabPage2.TabIndex = 0;
            tabControl2.Location = new System.Drawing.Point(0, 0);
            tabControl2.Name = "tabControl2";
            tabControl2.SelectedIndex = 0;
            tabControl2.Size = new System.Drawing.Size(200, 100);
            tabControl2.TabIndex = 0;
            tabPage3.Location = new System.Drawing.Point(0, 0);
            tabPage3.Name = "tabPage3";
            tabPage3.Size = new System.Drawing.Size(200, 100);
            tabPage3.TabIndex = 0;
            tabPage4.Location = new System.Drawing.Point(0, 0);
            tabPage4.Name = "tabPage4";
            tabPage4.Size = new System.Drawing.Size(200, 100);
            tabPage4.TabIndex = 0;
            btnRecalculate.Dock = DockStyle.Right;
            btnRecalculate.Location = new System.Drawing.Point(1169, 2);
            btnRecalculate.Margin = new Padding(3, 2, 3, 2);
            btnRecalculate.Name = "btnRecalculate";
            btnRecalculate.Size = new System.Drawing.Size(99, 27);
            btnRecalculate.TabIndex = 39;
            btnRecalculate.Text = "&Recalculate";
            btnRecalculate.UseVisualStyleBackColor = true;
            btnRecalculate.Click += btnRecalculate_Click;
            flpButtons.Controls.Add(btnDownload);
            flpButtons.Controls.Add(btnPrint);
            flpButtons.Controls.Add(btnEmail);
            flpButtons.Controls.Add(btnSignEmail);
            flpButtons.Controls.Add(btnRecalculate);
            flpButtons.Controls.Add(btnRefresh);
            flpButtons.Controls.Add(btnPrepareLabReport);
            flpButtons.Controls.Add(panel4);
            flpButtons.Controls.Add(btnDownloadText);
            flpButtons.Controls.Add(webView);
            flpButtons.Dock = DockStyle.Bottom;
            flpButtons.FlowDirection = FlowDirection.RightToLeft;
            flpButtons.Location = new System.Drawing.Point(14, 606);
            flpButtons.Name = "flpButtons";
            flpButtons.Size = new System.Drawing.Size(1760, 32);
            flpButtons.TabIndex = 40;
            btnSignEmail.Dock = DockStyle.Right;
            btnSignEmail.Location = new System.Drawing.Point(1274, 2);
            btnSignEmail.Margin = new Padding(3, 2, 3, 2);
            btnSignEmail.Name = "btnSignEmail";
            btnSignEmail.Size = new System.Drawing.Size(132, 27);
            btnSignEmail.TabIndex = 40;
            btnSignEmail.Text = "&Sign and Email";
            btnSignEmail.UseVisualStyleBackColor = true;
            btnSignEmail.Visible = false;
            btnSignEmail.Click += btnSignEmail_Click;
            btnPrepareLabReport.Dock = DockStyle.Right;
            btnPrepareLabReport.Location = new System.Drawing.Point(935, 2);
            btnPrepareLabReport.Margin = new Padding(3, 2, 3, 2);
            btnPrepareLabReport.Name = "btnPrepareLabReport";
            btnPrepareLabReport.Size = new System.Drawing.Size(131, 27);
            btnPrepareLabReport.TabIndex = 41;
            btnPrepareLabReport.Text = "&Prepare Report";
            btnPrepareLabReport.UseVisualStyleBackColor = true;
            btnPrepareLabReport.Visible = false;
            btnPrepareLabReport.Click += btnPrepareLabReport_Click;

            panel4.Location = new System.Drawing.Point(602, 3);
            panel4.Name = "panel4";
            panel4.Size = new System.Drawing.Size(327, 25);
            panel4.TabIndex = 43;
            btnDownloadText.Dock = DockStyle.Right;
            btnDownloadText.Location = new System.Drawing.Point(466, 2);
            btnDownloadText.Margin = new Padding(3, 2, 3, 2);
            btnDownloadText.Name = "btnDownloadText";
            btnDownloadText.Size = new System.Drawing.Size(130, 27);
            btnDownloadText.TabIndex = 44;
            btnDownloadText.Text = "&Download Text";
            btnDownloadText.UseVisualStyleBackColor = true;
            btnDownloadText.Visible = false;
            btnDownloadText.Click += btnDownloadText_Click;
            dataGridViewTextBoxColumn1.AutoSizeMode =
                DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle25.Font = new System.Drawing.Font(
                "Microsoft Sans Serif",
                9.75F,
                System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point,
                (byte)0);
            dataGridViewCellStyle25.ForeColor = System.Drawing.Color.FromArgb(0, 136, 204);
            dataGridViewCellStyle25.NullValue = "Add Item";
            dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle25;
            dataGridViewTextBoxColumn1.HeaderText = "Key";
            dataGridViewTextBoxColumn1.MinimumWidth = 6;
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.Resizable =
                DataGridViewTriState.True;
            dataGridViewTextBoxColumn1.SortMode =
                DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn2.AutoSizeMode =
                DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn2.DataPropertyName = "Value";
            dataGridViewCellStyle26.ForeColor = System.Drawing.Color.FromArgb(0, 136, 204);
            dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle26;
            dataGridViewTextBoxColumn2.HeaderText = "Label";
            dataGridViewTextBoxColumn2.MinimumWidth = 6;
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.ReadOnly = true;
            dataGridViewTextBoxColumn2.Visible = false;
            dataGridViewTextBoxColumn3.AutoSizeMode =
                DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn3.DataPropertyName = "UnitOfMeasure";
            dataGridViewCellStyle27.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle27;
            dataGridViewTextBoxColumn3.HeaderText = "Key";
            dataGridViewTextBoxColumn3.MinimumWidth = 6;
            dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            dataGridViewTextBoxColumn3.ReadOnly = true;
            dataGridViewTextBoxColumn3.ToolTipText = "Unit of Measurement";
            dataGridViewTextBoxColumn4.AutoSizeMode =
                DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn4.DataPropertyName = "QualityControl";
            dataGridViewCellStyle28.Alignment =
                DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle28.Format = "N2";
            dataGridViewCellStyle28.NullValue = null;
            dataGridViewTextBoxColumn4.DefaultCellStyle = dataGridViewCellStyle28;
            dataGridViewTextBoxColumn4.HeaderText = "Label";
            dataGridViewTextBoxColumn4.MinimumWidth = 6;
            dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            dataGridViewTextBoxColumn4.ReadOnly = true;
            dataGridViewTextBoxColumn4.ToolTipText = "Quality Control";
            dataGridViewTextBoxColumn5.AutoSizeMode =
                DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn5.DataPropertyName = "ExcelCell";
            dataGridViewCellStyle29.Alignment =
                DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle29.Format = "N2";
            dataGridViewCellStyle29.NullValue = null;
            dataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle29;
            dataGridViewTextBoxColumn5.HeaderText = "Action";
            dataGridViewTextBoxColumn5.MinimumWidth = 6;
            dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            dataGridViewTextBoxColumn5.ReadOnly = true;
            dataGridViewTextBoxColumn5.ToolTipText = "Quality Control";
            dataGridViewTextBoxColumn6.AutoSizeMode =
                DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn6.DataPropertyName = "Calculation";
            dataGridViewCellStyle30.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewTextBoxColumn6.DefaultCellStyle = dataGridViewCellStyle30;
            dataGridViewTextBoxColumn6.HeaderText = "Calculation";
            dataGridViewTextBoxColumn6.MinimumWidth = 6;
            dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            dataGridViewTextBoxColumn6.ReadOnly = true;
            dataGridViewTextBoxColumn7.AutoSizeMode =
                DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn7.DataPropertyName = "Calculation";
            dataGridViewCellStyle31.Alignment =
                DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle31.Format = "N2";
            dataGridViewCellStyle31.NullValue = null;
            dataGridViewTextBoxColumn7.DefaultCellStyle = dataGridViewCellStyle31;
            dataGridViewTextBoxColumn7.HeaderText = "Error";
            dataGridViewTextBoxColumn7.MinimumWidth = 6;
            dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            dataGridViewTextBoxColumn7.ReadOnly = true;
            dataGridViewTextBoxColumn7.Resizable =
                DataGridViewTriState.True;
            dataGridViewTextBoxColumn7.SortMode =
                DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn8.AutoSizeMode =
                DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn8.DataPropertyName = "CalculationError";
            dataGridViewCellStyle32.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewTextBoxColumn8.DefaultCellStyle = dataGridViewCellStyle32;
            dataGridViewTextBoxColumn8.HeaderText = "Affiliate";
            dataGridViewTextBoxColumn8.MinimumWidth = 6;
            dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            dataGridViewTextBoxColumn8.ReadOnly = true;
            dataGridViewTextBoxColumn8.ToolTipText = "Unit of Measurement";
            dataGridViewTextBoxColumn8.Visible = false;
            dataGridViewTextBoxColumn9.AutoSizeMode =
                DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn9.DataPropertyName = "QualityControl";
            dataGridViewCellStyle33.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewTextBoxColumn9.DefaultCellStyle = dataGridViewCellStyle33;
            dataGridViewTextBoxColumn9.HeaderText = "Key";
            dataGridViewTextBoxColumn9.MinimumWidth = 6;
            dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            dataGridViewTextBoxColumn9.ReadOnly = true;
            dataGridViewTextBoxColumn9.ToolTipText = "Quality Control";
            dataGridViewTextBoxColumn10.AutoSizeMode =
                DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn10.DataPropertyName = "Department";
            dataGridViewCellStyle34.Alignment =
                DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle34.Format = "N2";
            dataGridViewCellStyle34.NullValue = null;
            dataGridViewTextBoxColumn10.DefaultCellStyle = dataGridViewCellStyle34;
            dataGridViewTextBoxColumn10.HeaderText = "Label";
            dataGridViewTextBoxColumn10.MinimumWidth = 6;
            dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
            dataGridViewTextBoxColumn10.ReadOnly = true;
            dataGridViewTextBoxColumn11.AutoSizeMode =
                DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn11.DataPropertyName = "SampleNumber";
            dataGridViewCellStyle35.Alignment =
                DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle35.Format = "N2";
            dataGridViewCellStyle35.NullValue = null;
            dataGridViewTextBoxColumn11.DefaultCellStyle = dataGridViewCellStyle35;
            dataGridViewTextBoxColumn11.HeaderText =
                "SampleNumber";
        }
    }
}

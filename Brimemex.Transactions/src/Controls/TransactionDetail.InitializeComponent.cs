#region Using Directives

using FontAwesomeIcons;
using Brimemex.Core.Forms;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

#endregion

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var dataGridViewCellStyle1 = new DataGridViewCellStyle();
            var dataGridViewCellStyle2 = new DataGridViewCellStyle();
            var dataGridViewCellStyle3 = new DataGridViewCellStyle();
            var dataGridViewCellStyle4 = new DataGridViewCellStyle();
            var dataGridViewCellStyle5 = new DataGridViewCellStyle();
            cmsTransactions = new ContextMenuStrip(components);
            moveTransactionToTheTopToolStripMenuItem = new ToolStripMenuItem();
            moveTransactionToolStripMenuItem = new ToolStripMenuItem();
            moveTransactionBelowToolStripMenuItem = new ToolStripMenuItem();
            moveTransactionToThebottomToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem2 = new ToolStripSeparator();
            toggleCalculationColumnToolStripMenuItem = new ToolStripMenuItem();
            viewAllColumnsToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem7 = new ToolStripSeparator();
            resetQCAndValueFieldsToolStripMenuItem = new ToolStripMenuItem();
            updateBillableItemCalculationToolStripMenuItem = new ToolStripMenuItem();
            changeGroupToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItemLab = new ToolStripSeparator();
            copyValuesToOtherToolStripMenuItem = new ToolStripMenuItem();
            copyTransactionsToOtherSamplesToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem8 = new ToolStripSeparator();
            showSelectionToolStripMenuItem = new ToolStripMenuItem();
            hideSelectionToolStripMenuItem = new ToolStripMenuItem();
            increaseUnitPricePercentageToolStripMenuItem = new ToolStripMenuItem();
            createExcelReportTemplateToolStripMenuItem = new ToolStripMenuItem();
            exportRowsIntoExcelToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem13 = new ToolStripSeparator();
            cancelToolStripMenuItem = new ToolStripMenuItem();
            lblLoading = new Label();
            panSearch = new Panel();
            lblScannerStatus = new Label();
            tbSearch = new MyTextBox();
            cmsSearch = new ContextMenuStrip(components);
            importTestCodesToolStripMenuItem = new ToolStripMenuItem();
            lblHeading = new Label();
            scMain = new SplitContainer();
            panLeft = new Panel();
            scLeft = new SplitContainer();
            tcMain = new TabControl();
            tpGeneral2 = new TabPage();
            dgvGeneral = new DataGridView();
            dataGridViewTextBoxColumn15 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn21 = new DataGridViewTextBoxColumn();
            tpClient = new TabPage();
            dgvClientInformation = new DataGridView();
            ClientField = new DataGridViewTextBoxColumn();
            ClientValue = new DataGridViewTextBoxColumn();
            tpFinancial = new TabPage();
            dgvFinancialSummary = new DataGridView();
            FinancialDescription = new DataGridViewTextBoxColumn();
            FinancialValue = new DataGridViewTextBoxColumn();
            tpDocument = new TabPage();
            tbInvoiceNotes = new TextBox();
            tpInternal = new TabPage();
            tbInternalNotes = new TextBox();
            panSearchItems = new Panel();
            cbAddToAllSamples = new CheckBox();
            panBillableItems = new Panel();
            dgvBillableItems = new DataGridView();
            BillableItemID = new DataGridViewTextBoxColumn();
            Add = new DataGridViewTextBoxColumn();
            codeDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            descriptionDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            ddlLanguages = new DataGridViewTextBoxColumn();
            Amount = new DataGridViewTextBoxColumn();
            TaxDescription = new DataGridViewTextBoxColumn();
            IsItemTaxApplicable = new DataGridViewCheckBoxColumn();
            IsBillable = new DataGridViewCheckBoxColumn();
            groupCodeDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            isDeletedDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            companyDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            cmsItems = new ContextMenuStrip(components);
            addToAllSamplesToolStripMenuItem = new ToolStripMenuItem();
            billableItemBindingSource = new BindingSource(components);
            panInvoiceHeading = new Panel();
            lblClient = new Label();
            lblInvoiceID = new Label();
            ibOptions = new IconButton();
            ibRefreshClient = new IconButton();
            ibDeleteInvoice = new IconButton();
            ibRecycleClient = new IconButton();
            ibLock = new IconButton();
            panRight = new Panel();
            panTransactionHeading = new Panel();
            lblEntityStatus = new Label();
            lblTransactionType = new Label();
            tcTransactions = new TabControl();
            tpTransactions = new TabPage();
            panFilter = new Panel();
            tcTransactionFilter = new TabControl();
            cmsGroup = new ContextMenuStrip(components);
            duplicateSampleToolStripMenuItem1 = new ToolStripMenuItem();
            duplicateSampleSeparator = new ToolStripSeparator();
            addNewSampleToolStripMenuItem = new ToolStripMenuItem();
            addNewGroupToolStripMenuItem = new ToolStripMenuItem();
            tpAll = new TabPage();
            panel2 = new Panel();
            panel1 = new Panel();
            panTabIcon = new Panel();
            ibTabFilter = new IconButton();
            panTransactions = new Panel();
            panSearchTransactions = new Panel();
            panTransactionsGrid = new Panel();
            dgvTransactions = new customDataGridView();
            CalculationCheck = new DataGridViewImageColumn();
            DisplayOrder = new DataGridViewTextBoxColumn();
            TransactionID = new DataGridViewTextBoxColumn();
            Affiliate = new DataGridViewTextBoxColumn();
            BillableItemCode = new DataGridViewTextBoxColumn();
            Description = new DataGridViewTextBoxColumn();
            Quantity = new DataGridViewTextBoxColumn();
            CheckValue = new DataGridViewImageColumn();
            Value = new DataGridViewTextBoxColumn();
            UnitOfMeasure = new DataGridViewTextBoxColumn();
            UnitPrice = new DataGridViewTextBoxColumn();
            Total = new DataGridViewTextBoxColumn();
            IsTaxApplicable = new DataGridViewCheckBoxColumn();
            TotalIncTax = new DataGridViewTextBoxColumn();
            transactionTypeDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            clientDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            invoiceDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            paymentDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            QualityControl = new DataGridViewTextBoxColumn();
            CreatedBy = new DataGridViewTextBoxColumn();
            legacyTransactionIDDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            billableItemDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            interestRateDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            totalClientDebitInterestDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            isFinalisedDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            batchDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            taxDescriptionDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            isInvoiceCreatedDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            ExcelCell = new DataGridViewTextBoxColumn();
            ExcelCellQC = new DataGridViewTextBoxColumn();
            InterfaceCode = new DataGridViewTextBoxColumn();
            Calculation = new DataGridViewTextBoxColumn();
            ShowOnReport = new DataGridViewCheckBoxColumn();
            CreatedAt = new DataGridViewTextBoxColumn();
            CalculationError = new DataGridViewTextBoxColumn();
            Department = new DataGridViewTextBoxColumn();
            Group = new DataGridViewTextBoxColumn();
            SampleNumber = new DataGridViewTextBoxColumn();
            InputType = new DataGridViewTextBoxColumn();
            AffiliateName = new DataGridViewTextBoxColumn();
            EstimateValue = new DataGridViewTextBoxColumn();
            ClaimedValue = new DataGridViewTextBoxColumn();
            ActualValue = new DataGridViewTextBoxColumn();
            transactionBindingSource = new BindingSource(components);
            panTransactionSearch = new Panel();
            lblTransactionsHeading = new Label();
            msAdmin = new MenuStrip();
            menuToolStripMenuItem = new ToolStripMenuItem();
            createExcelNoAPIToolStripMenuItem = new ToolStripMenuItem();
            refreshTransactionsToolStripMenuItem = new ToolStripMenuItem();
            refreshTransactionsToolStripMenuItem1 = new ToolStripMenuItem();
            refreshBillableItemsToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripSeparator();
            hideLaboratoryColumnsToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem4 = new ToolStripSeparator();
            updateTransactionsDisplayOrderToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem5 = new ToolStripSeparator();
            addSystemBillableItemsToolStripMenuItem = new ToolStripMenuItem();
            tsmExportBillableItemCodes = new ToolStripMenuItem();
            exportLaboratoryCalculationsToolStripMenuItem = new ToolStripMenuItem();
            exportCodesForReportTemplateToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem12 = new ToolStripSeparator();
            tsmiBetaReportFormat = new ToolStripMenuItem();
            lblDeleteTransaction = new Label();
            panTestSearch = new Panel();
            tbTestSearch = new MyTextBox();
            panFooter = new Panel();
            dgvTotals = new DataGridView();
            Action = new DataGridViewTextBoxColumn();
            Key = new DataGridViewTextBoxColumn();
            Label = new DataGridViewTextBoxColumn();
            webView = new WebView2();
            isFinalisedDataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
            isTaxApplicableDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            isInvoiceCreatedDataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
            isDeletedDataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
            isImportedDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            isLimitWarningEnabledDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            showOnReportDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            isWarningNotificationsEnabledDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            isManualEntryAllowedDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            isAutoCreatedDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            isRetestDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            isExcludedFromRunningTotalDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            panProgressBarContainer = new Panel();
            panProgressMax = new Panel();
            panProgressBar = new Panel();
            btnDownload = new Button();
            btnPrint = new Button();
            btnEmail = new Button();
            lblSpacer = new Label();
            ilIcons = new ImageList(components);
            cmsExcelReports = new ContextMenuStrip(components);
            sampleRegistraionFormToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem3 = new ToolStripSeparator();
            purityWorkingCardToolStripMenuItem = new ToolStripMenuItem();
            germinationEvaluationCardToolStripMenuItem = new ToolStripMenuItem();
            germinationPlantCardToolStripMenuItem = new ToolStripMenuItem();
            iSTAOICToolStripMenuItem = new ToolStripMenuItem();
            iSTABISSCToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            toolStripMenuItem6 = new ToolStripMenuItem();
            tmrMain = new Timer(components);
            btnRefresh = new Button();
            cmsCustomReports = new ContextMenuStrip(components);
            excelTemplatesToolStripMenuItem = new ToolStripMenuItem();
            pDFReportsToolStripMenuItem = new ToolStripMenuItem();
            cmsOptions = new ContextMenuStrip(components);
            duplicateDocumentToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem10 = new ToolStripSeparator();
            convertDocumentIntoAnEstimateToolStripMenuItem = new ToolStripMenuItem();
            convertDocumentIntoATemplateToolStripMenuItem = new ToolStripMenuItem();
            convertDocumentIntoALabTemplateToolStripMenuItem = new ToolStripMenuItem();
            createRecurringInvoiceFromCurrentDocumentToolStripMenuItem = new ToolStripMenuItem();
            createProformaInvoiceFromRecurringInvoiceToolStripMenuItem = new ToolStripMenuItem();
            addToProFormaInvoiceToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem9 = new ToolStripSeparator();
            changeClientToolStripMenuItem = new ToolStripMenuItem();
            hideLinkedDocumentsToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem11 = new ToolStripSeparator();
            exportTokensToolStripMenuItem = new ToolStripMenuItem();
            importValuesSeparatorToolStripMenuItem = new ToolStripSeparator();
            importValuesToolStripMenuItem = new ToolStripMenuItem();
            importValuesUpdateToolStripMenuItem = new ToolStripMenuItem();
            clearAndImportValuesToolStripMenuItem = new ToolStripMenuItem();
            isFinalisedDataGridViewCheckBoxColumn2 = new DataGridViewCheckBoxColumn();
            isTaxApplicableDataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
            isInvoiceCreatedDataGridViewCheckBoxColumn2 = new DataGridViewCheckBoxColumn();
            isDeletedDataGridViewCheckBoxColumn2 = new DataGridViewCheckBoxColumn();
            isImportedDataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
            isLimitWarningEnabledDataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
            showOnReportDataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
            isWarningNotificationsEnabledDataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
            isManualEntryAllowedDataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
            isAutoCreatedDataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
            isRetestDataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
            isExcludedFromRunningTotalDataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
            tabControl1 = new TabControl();
            tabPage1 = new TabPage();
            tabPage2 = new TabPage();
            tabControl2 = new TabControl();
            tabPage3 = new TabPage();
            tabPage4 = new TabPage();
            btnRecalculate = new Button();
            flpButtons = new FlowLayoutPanel();
            btnSignEmail = new Button();
            btnPrepareLabReport = new Button();
            panel4 = new Panel();
            btnDownloadText = new Button();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn5 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn6 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn7 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn8 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn9 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn10 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn11 = new DataGridViewTextBoxColumn();
            transactionIDDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            transactionTypeDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            affiliateDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            clientDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            invoiceDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            paymentDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            totalDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            totalIncTaxDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            createdAtDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            createdByDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            updatedAtDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            updatedByDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            legacyTransactionIDDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            billableItemDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            quantityDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            descriptionDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            unitPriceDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            interestRateDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            totalClientDebitInterestDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            batchDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            billableItemCodeDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            interfaceCodeDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            taxDescriptionDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            displayOrderDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            valueDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            companyDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            legacyInvoiceNumberDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            calculationDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            unitOfMeasureDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            excelCellDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            excelCellQCDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            lowerLimitWarningDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            lowerLimitReferenceDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            upperLimitReferenceDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            upperLimitWarningDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            departmentDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            qualityControlDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            sampleNumberDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            groupDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            calculationErrorDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            clientNotesDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            originalTotalDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            originalTotalIncTaxDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            inputTypeDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            estimateValueDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            claimedValueDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            actualValueDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn12 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn13 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn14 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn16 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn17 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn18 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn19 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn20 = new DataGridViewTextBoxColumn();
            transactionIDDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            transactionTypeDataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            affiliateDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            clientDataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            invoiceDataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            paymentDataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            totalDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            totalIncTaxDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            createdAtDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            createdByDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            updatedAtDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            updatedByDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            legacyTransactionIDDataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            billableItemDataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            quantityDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            descriptionDataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            unitPriceDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            interestRateDataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            totalClientDebitInterestDataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            batchDataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            billableItemCodeDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            interfaceCodeDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            taxDescriptionDataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            displayOrderDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            valueDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            companyDataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            legacyInvoiceNumberDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            calculationDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            unitOfMeasureDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            excelCellDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            excelCellQCDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            lowerLimitWarningDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            lowerLimitReferenceDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            upperLimitReferenceDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            upperLimitWarningDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            departmentDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            qualityControlDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            sampleNumberDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            groupDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            calculationErrorDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            clientNotesDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            originalTotalDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            originalTotalIncTaxDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            inputTypeDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            estimateValueDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            claimedValueDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            actualValueDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            cmsTransactions.SuspendLayout();
            panSearch.SuspendLayout();
            cmsSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)scMain).BeginInit();
            scMain.Panel1.SuspendLayout();
            scMain.Panel2.SuspendLayout();
            scMain.SuspendLayout();
            panLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)scLeft).BeginInit();
            scLeft.Panel1.SuspendLayout();
            scLeft.Panel2.SuspendLayout();
            scLeft.SuspendLayout();
            tcMain.SuspendLayout();
            tpGeneral2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvGeneral).BeginInit();
            tpClient.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvClientInformation).BeginInit();
            tpFinancial.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvFinancialSummary).BeginInit();
            tpDocument.SuspendLayout();
            tpInternal.SuspendLayout();
            panSearchItems.SuspendLayout();
            panBillableItems.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvBillableItems).BeginInit();
            cmsItems.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)billableItemBindingSource).BeginInit();
            panInvoiceHeading.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ibOptions).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ibRefreshClient).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ibDeleteInvoice).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ibRecycleClient).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ibLock).BeginInit();
            panRight.SuspendLayout();
            panTransactionHeading.SuspendLayout();
            tcTransactions.SuspendLayout();
            tpTransactions.SuspendLayout();
            panFilter.SuspendLayout();
            tcTransactionFilter.SuspendLayout();
            cmsGroup.SuspendLayout();
            tpAll.SuspendLayout();
            panTabIcon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ibTabFilter).BeginInit();
            panTransactions.SuspendLayout();
            panSearchTransactions.SuspendLayout();
            panTransactionsGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvTransactions).BeginInit();
            ((System.ComponentModel.ISupportInitialize)transactionBindingSource).BeginInit();
            panTransactionSearch.SuspendLayout();
            msAdmin.SuspendLayout();
            panTestSearch.SuspendLayout();
            panFooter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvTotals).BeginInit();
            ((System.ComponentModel.ISupportInitialize)webView).BeginInit();
            panProgressBarContainer.SuspendLayout();
            cmsExcelReports.SuspendLayout();
            cmsCustomReports.SuspendLayout();
            cmsOptions.SuspendLayout();
            flpButtons.SuspendLayout();
            SuspendLayout();
            //
            // cmsTransactions
            //
            cmsTransactions.ImageScalingSize = new Size(20, 20);
            cmsTransactions.Items.AddRange(new ToolStripItem[] { moveTransactionToTheTopToolStripMenuItem, moveTransactionToolStripMenuItem, moveTransactionBelowToolStripMenuItem, moveTransactionToThebottomToolStripMenuItem, toolStripMenuItem2, toggleCalculationColumnToolStripMenuItem, viewAllColumnsToolStripMenuItem, toolStripMenuItem7, resetQCAndValueFieldsToolStripMenuItem, updateBillableItemCalculationToolStripMenuItem, changeGroupToolStripMenuItem, toolStripMenuItemLab, copyValuesToOtherToolStripMenuItem, copyTransactionsToOtherSamplesToolStripMenuItem, toolStripMenuItem8, showSelectionToolStripMenuItem, hideSelectionToolStripMenuItem, increaseUnitPricePercentageToolStripMenuItem, createExcelReportTemplateToolStripMenuItem, exportRowsIntoExcelToolStripMenuItem, toolStripMenuItem13, cancelToolStripMenuItem });
            cmsTransactions.Name = "cmsTransactions";
            cmsTransactions.Size = new Size(254, 386);
            cmsTransactions.Opening += cmsTransactions_Opening;
            //
            // moveTransactionToTheTopToolStripMenuItem
            //
            moveTransactionToTheTopToolStripMenuItem.Name = "moveTransactionToTheTopToolStripMenuItem";
            moveTransactionToTheTopToolStripMenuItem.Size = new Size(253, 22);
            moveTransactionToTheTopToolStripMenuItem.Text = "Move to the &Top";
            moveTransactionToTheTopToolStripMenuItem.Click += moveTransactionToTheTopToolStripMenuItem_Click;
            //
            // moveTransactionToolStripMenuItem
            //
            moveTransactionToolStripMenuItem.Name = "moveTransactionToolStripMenuItem";
            moveTransactionToolStripMenuItem.Size = new Size(253, 22);
            moveTransactionToolStripMenuItem.Text = "&Move Above ...";
            moveTransactionToolStripMenuItem.Click += moveTransactionToolStripMenuItem_Click;
            //
            // moveTransactionBelowToolStripMenuItem
            //
            moveTransactionBelowToolStripMenuItem.Name = "moveTransactionBelowToolStripMenuItem";
            moveTransactionBelowToolStripMenuItem.Size = new Size(253, 22);
            moveTransactionBelowToolStripMenuItem.Text = "Move Belo&w ...";
            moveTransactionBelowToolStripMenuItem.Click += moveTransactionBelowToolStripMenuItem_Click;
            //
            // moveTransactionToThebottomToolStripMenuItem
            //
            moveTransactionToThebottomToolStripMenuItem.Name = "moveTransactionToThebottomToolStripMenuItem";
            moveTransactionToThebottomToolStripMenuItem.Size = new Size(253, 22);
            moveTransactionToThebottomToolStripMenuItem.Text = "Move to the &Bottom";
            moveTransactionToThebottomToolStripMenuItem.Click += moveTransactionToThebottomToolStripMenuItem_Click;
            //
            // toolStripMenuItem2
            //
            toolStripMenuItem2.Name = "toolStripMenuItem2";
            toolStripMenuItem2.Size = new Size(250, 6);
            //
            // toggleCalculationColumnToolStripMenuItem
            //
            toggleCalculationColumnToolStripMenuItem.Name = "toggleCalculationColumnToolStripMenuItem";
            toggleCalculationColumnToolStripMenuItem.Size = new Size(253, 22);
            toggleCalculationColumnToolStripMenuItem.Text = "&View/Hide Calculation Column";
            toggleCalculationColumnToolStripMenuItem.Click += toggleCalculationColumnToolStripMenuItem_Click;
            //
            // viewAllColumnsToolStripMenuItem
            //
            viewAllColumnsToolStripMenuItem.Name = "viewAllColumnsToolStripMenuItem";
            viewAllColumnsToolStripMenuItem.Size = new Size(253, 22);
            viewAllColumnsToolStripMenuItem.Text = "View &All Columns";
            viewAllColumnsToolStripMenuItem.Visible = false;
            viewAllColumnsToolStripMenuItem.Click += viewAllColumnsToolStripMenuItem_Click;
            //
            // toolStripMenuItem7
            //
            toolStripMenuItem7.Name = "toolStripMenuItem7";
            toolStripMenuItem7.Size = new Size(250, 6);
            //
            // resetQCAndValueFieldsToolStripMenuItem
            //
            resetQCAndValueFieldsToolStripMenuItem.Name = "resetQCAndValueFieldsToolStripMenuItem";
            resetQCAndValueFieldsToolStripMenuItem.Size = new Size(253, 22);
            resetQCAndValueFieldsToolStripMenuItem.Text = "Reset QC and Value fields";
            resetQCAndValueFieldsToolStripMenuItem.Click += resetQCAndValueFieldsToolStripMenuItem_Click;
            //
            // updateBillableItemCalculationToolStripMenuItem
            //
            updateBillableItemCalculationToolStripMenuItem.Name = "updateBillableItemCalculationToolStripMenuItem";
            updateBillableItemCalculationToolStripMenuItem.Size = new Size(253, 22);
            updateBillableItemCalculationToolStripMenuItem.Text = "&Update Billable Item Calculations";
            updateBillableItemCalculationToolStripMenuItem.Click += updateBillableItemCalculationToolStripMenuItem_Click;
            //
            // changeGroupToolStripMenuItem
            //
            changeGroupToolStripMenuItem.Name = "changeGroupToolStripMenuItem";
            changeGroupToolStripMenuItem.Size = new Size(253, 22);
            changeGroupToolStripMenuItem.Text = "&Change Group";
            changeGroupToolStripMenuItem.Click += changeGroupToolStripMenuItem_Click;
            //
            // toolStripMenuItemLab
            //
            toolStripMenuItemLab.Name = "toolStripMenuItemLab";
            toolStripMenuItemLab.Size = new Size(250, 6);
            toolStripMenuItemLab.Visible = false;
            //
            // copyValuesToOtherToolStripMenuItem
            //
            copyValuesToOtherToolStripMenuItem.Name = "copyValuesToOtherToolStripMenuItem";
            copyValuesToOtherToolStripMenuItem.Size = new Size(253, 22);
            copyValuesToOtherToolStripMenuItem.Text = "&Copy Test(s) to other Samples ";
            copyValuesToOtherToolStripMenuItem.Visible = false;
            copyValuesToOtherToolStripMenuItem.Click += copyValuesToOtherToolStripMenuItem_Click;
            //
            // copyTransactionsToOtherSamplesToolStripMenuItem
            //
            copyTransactionsToOtherSamplesToolStripMenuItem.Name = "copyTransactionsToOtherSamplesToolStripMenuItem";
            copyTransactionsToOtherSamplesToolStripMenuItem.Size = new Size(253, 22);
            copyTransactionsToOtherSamplesToolStripMenuItem.Text = "Duplicate Test(s) to other Samples";
            copyTransactionsToOtherSamplesToolStripMenuItem.Visible = false;
            copyTransactionsToOtherSamplesToolStripMenuItem.Click += copyTransactionsToOtherSamplesToolStripMenuItem_Click;
            //
            // toolStripMenuItem8
            //
            toolStripMenuItem8.Name = "toolStripMenuItem8";
            toolStripMenuItem8.Size = new Size(250, 6);
            //
            // showSelectionToolStripMenuItem
            //
            showSelectionToolStripMenuItem.Name = "showSelectionToolStripMenuItem";
            showSelectionToolStripMenuItem.Size = new Size(253, 22);
            showSelectionToolStripMenuItem.Text = "Show Selection";
            showSelectionToolStripMenuItem.Click += showSelectionToolStripMenuItem_Click;
            //
            // hideSelectionToolStripMenuItem
            //
            hideSelectionToolStripMenuItem.Name = "hideSelectionToolStripMenuItem";
            hideSelectionToolStripMenuItem.Size = new Size(253, 22);
            hideSelectionToolStripMenuItem.Text = "Hide Selection";
            hideSelectionToolStripMenuItem.Click += hideSelectionToolStripMenuItem_Click;
            //
            // increaseUnitPricePercentageToolStripMenuItem
            //
            increaseUnitPricePercentageToolStripMenuItem.Name = "increaseUnitPricePercentageToolStripMenuItem";
            increaseUnitPricePercentageToolStripMenuItem.Size = new Size(253, 22);
            increaseUnitPricePercentageToolStripMenuItem.Text = "&Increase Unit Price by Percentage";
            increaseUnitPricePercentageToolStripMenuItem.Click += increaseUnitPricePercentageToolStripMenuItem_Click;
            //
            // createExcelReportTemplateToolStripMenuItem
            //
            createExcelReportTemplateToolStripMenuItem.Name = "createExcelReportTemplateToolStripMenuItem";
            createExcelReportTemplateToolStripMenuItem.Size = new Size(253, 22);
            createExcelReportTemplateToolStripMenuItem.Text = "Create Excel Report Template";
            createExcelReportTemplateToolStripMenuItem.Click += createExcelReportTemplateToolStripMenuItem_Click;
            //
            // exportRowsIntoExcelToolStripMenuItem
            //
            exportRowsIntoExcelToolStripMenuItem.Name = "exportRowsIntoExcelToolStripMenuItem";
            exportRowsIntoExcelToolStripMenuItem.Size = new Size(253, 22);
            exportRowsIntoExcelToolStripMenuItem.Text = "Export Rows into Excel";
            exportRowsIntoExcelToolStripMenuItem.Click += exportRowsIntoExcelToolStripMenuItem_Click;
            //
            // toolStripMenuItem13
            //
            toolStripMenuItem13.Name = "toolStripMenuItem13";
            toolStripMenuItem13.Size = new Size(250, 6);
            //
            // cancelToolStripMenuItem
            //
            cancelToolStripMenuItem.Name = "cancelToolStripMenuItem";
            cancelToolStripMenuItem.Size = new Size(253, 22);
            cancelToolStripMenuItem.Text = "&Cancel";
            cancelToolStripMenuItem.Click += cancelToolStripMenuItem_Click;
            //
            // lblLoading
            //
            lblLoading.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblLoading.ForeColor = Color.FromArgb(64, 64, 64);
            lblLoading.Location = new Point(256, -1);
            lblLoading.Name = "lblLoading";
            lblLoading.Padding = new Padding(0, 4, 4, 4);
            lblLoading.Size = new Size(239, 24);
            lblLoading.TabIndex = 19;
            lblLoading.Text = "...";
            lblLoading.TextAlign = ContentAlignment.TopRight;
            //
            // panSearch
            //
            panSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panSearch.BackColor = Color.White;
            panSearch.BorderStyle = BorderStyle.Fixed3D;
            panSearch.Controls.Add(lblScannerStatus);
            panSearch.Controls.Add(tbSearch);
            panSearch.Location = new Point(3, 24);
            panSearch.Margin = new Padding(3, 2, 3, 2);
            panSearch.Name = "panSearch";
            panSearch.Size = new Size(492, 25);
            panSearch.TabIndex = 20;
            //
            // lblScannerStatus
            //
            lblScannerStatus.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblScannerStatus.Cursor = Cursors.Hand;
            lblScannerStatus.ForeColor = Color.FromArgb(64, 64, 64);
            lblScannerStatus.Location = new Point(331, 1);
            lblScannerStatus.Name = "lblScannerStatus";
            lblScannerStatus.Padding = new Padding(0, 2, 4, 4);
            lblScannerStatus.Size = new Size(154, 20);
            lblScannerStatus.TabIndex = 20;
            lblScannerStatus.Text = "...";
            lblScannerStatus.TextAlign = ContentAlignment.MiddleRight;
            lblScannerStatus.Click += lblScannerStatus_Click;
            //
            // tbSearch
            //
            tbSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbSearch.BorderStyle = BorderStyle.None;
            tbSearch.ContextMenuStrip = cmsSearch;
            tbSearch.DelayedTextChangedTimeout = 1000;
            tbSearch.ForeColor = Color.FromArgb(64, 64, 64);
            tbSearch.Location = new Point(5, 4);
            tbSearch.Margin = new Padding(4);
            tbSearch.Name = "tbSearch";
            tbSearch.Size = new Size(318, 15);
            tbSearch.TabIndex = 0;
            tbSearch.DelayedTextChanged += tbSearch_DelayedTextChanged;
            tbSearch.TextChanged += tbSearch_TextChanged;
            tbSearch.Enter += tbSearch_Enter;
            tbSearch.KeyDown += tbSearch_KeyDown;
            tbSearch.Leave += tbSearch_Leave;
            tbSearch.MouseUp += tbSearch_MouseUp;
            //
            // cmsSearch
            //
            cmsSearch.Items.AddRange(new ToolStripItem[] { importTestCodesToolStripMenuItem });
            cmsSearch.Name = "cmsSearch";
            cmsSearch.Size = new Size(171, 26);
            //
            // importTestCodesToolStripMenuItem
            //
            importTestCodesToolStripMenuItem.Name = "importTestCodesToolStripMenuItem";
            importTestCodesToolStripMenuItem.Size = new Size(170, 22);
            importTestCodesToolStripMenuItem.Text = "Import Test Codes";
            importTestCodesToolStripMenuItem.Click += importTestCodesToolStripMenuItem_Click;
            //
            // lblHeading
            //
            lblHeading.AutoSize = true;
            lblHeading.ForeColor = Color.FromArgb(64, 64, 64);
            lblHeading.Location = new Point(3, -1);
            lblHeading.Margin = new Padding(3, 2, 3, 2);
            lblHeading.Name = "lblHeading";
            lblHeading.Padding = new Padding(4, 4, 0, 4);
            lblHeading.Size = new Size(89, 24);
            lblHeading.TabIndex = 21;
            lblHeading.Text = "Search Items";
            lblHeading.Click += lblHeading_Click;
            //
            // scMain
            //
            scMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            scMain.BackColor = SystemColors.Control;
            scMain.Enabled = false;
            scMain.FixedPanel = FixedPanel.Panel1;
            scMain.Location = new Point(3, 10);
            scMain.Margin = new Padding(3, 2, 3, 2);
            scMain.Name = "scMain";
            //
            // scMain.Panel1
            //
            scMain.Panel1.Controls.Add(panLeft);
            //
            // scMain.Panel2
            //
            scMain.Panel2.Controls.Add(panRight);
            scMain.Size = new Size(1766, 597);
            scMain.SplitterDistance = 500;
            scMain.TabIndex = 25;
            scMain.SplitterMoving += scMain_SplitterMoving;
            scMain.SplitterMoved += scMain_SplitterMoved;
            //
            // panLeft
            //
            panLeft.Controls.Add(scLeft);
            panLeft.Controls.Add(panInvoiceHeading);
            panLeft.Dock = DockStyle.Fill;
            panLeft.Location = new Point(0, 0);
            panLeft.Margin = new Padding(3, 2, 3, 2);
            panLeft.Name = "panLeft";
            panLeft.Size = new Size(500, 597);
            panLeft.TabIndex = 19;
            panLeft.Visible = false;
            //
            // scLeft
            //
            scLeft.Dock = DockStyle.Fill;
            scLeft.Location = new Point(0, 22);
            scLeft.Name = "scLeft";
            scLeft.Orientation = Orientation.Horizontal;
            //
            // scLeft.Panel1
            //
            scLeft.Panel1.Controls.Add(tcMain);
            //
            // scLeft.Panel2
            //
            scLeft.Panel2.Controls.Add(panSearchItems);
            scLeft.Size = new Size(500, 575);
            scLeft.SplitterDistance = 284;
            scLeft.TabIndex = 38;
            //
            // tcMain
            //
            tcMain.Controls.Add(tpGeneral2);
            tcMain.Controls.Add(tpClient);
            tcMain.Controls.Add(tpFinancial);
            tcMain.Controls.Add(tpDocument);
            tcMain.Controls.Add(tpInternal);
            tcMain.Dock = DockStyle.Fill;
            tcMain.ItemSize = new Size(60, 30);
            tcMain.Location = new Point(0, 0);
            tcMain.Margin = new Padding(3, 2, 3, 2);
            tcMain.Name = "tcMain";
            tcMain.SelectedIndex = 0;
            tcMain.Size = new Size(500, 284);
            tcMain.TabIndex = 31;
            tcMain.MouseUp += tcMain_MouseUp;
            //
            // tpGeneral2
            //
            tpGeneral2.Controls.Add(dgvGeneral);
            tpGeneral2.Location = new Point(4, 34);
            tpGeneral2.Name = "tpGeneral2";
            tpGeneral2.Size = new Size(492, 246);
            tpGeneral2.TabIndex = 5;
            tpGeneral2.Text = "General";
            tpGeneral2.UseVisualStyleBackColor = true;
            //
            // dgvGeneral
            //
            dgvGeneral.AccessibleRole = AccessibleRole.TitleBar;
            dgvGeneral.AllowUserToAddRows = false;
            dgvGeneral.AllowUserToDeleteRows = false;
            dgvGeneral.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dgvGeneral.BackgroundColor = Color.White;
            dgvGeneral.BorderStyle = BorderStyle.None;
            dgvGeneral.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dgvGeneral.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgvGeneral.ColumnHeadersHeight = 30;
            dgvGeneral.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvGeneral.ColumnHeadersVisible = false;
            dgvGeneral.Columns.AddRange(new DataGridViewColumn[] { dataGridViewTextBoxColumn15, dataGridViewTextBoxColumn21 });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            dgvGeneral.DefaultCellStyle = dataGridViewCellStyle2;
            dgvGeneral.Dock = DockStyle.Fill;
            dgvGeneral.Location = new Point(0, 0);
            dgvGeneral.Margin = new Padding(3, 2, 3, 2);
            dgvGeneral.Name = "dgvGeneral";
            dgvGeneral.RowHeadersVisible = false;
            dgvGeneral.RowHeadersWidth = 51;
            dgvGeneral.RowTemplate.Height = 30;
            dgvGeneral.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvGeneral.Size = new Size(492, 246);
            dgvGeneral.TabIndex = 27;
            dgvGeneral.CellClick += dgvGeneral_CellClick;
            dgvGeneral.CellMouseMove += dgvGeneral_CellMouseMove;
            //
            // dataGridViewTextBoxColumn15
            //
            dataGridViewTextBoxColumn15.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn15.HeaderText = "Field";
            dataGridViewTextBoxColumn15.MinimumWidth = 6;
            dataGridViewTextBoxColumn15.Name = "dataGridViewTextBoxColumn15";
            dataGridViewTextBoxColumn15.ReadOnly = true;
            dataGridViewTextBoxColumn15.Width = 6;
            //
            // dataGridViewTextBoxColumn21
            //
            dataGridViewTextBoxColumn21.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewTextBoxColumn21.DefaultCellStyle = dataGridViewCellStyle3;
            dataGridViewTextBoxColumn21.HeaderText = "Value";
            dataGridViewTextBoxColumn21.MinimumWidth = 6;
            dataGridViewTextBoxColumn21.Name = "dataGridViewTextBoxColumn21";
            dataGridViewTextBoxColumn21.ReadOnly = true;
            //
            // tpClient
            //
            tpClient.Controls.Add(dgvClientInformation);
            tpClient.Location = new Point(4, 34);
            tpClient.Margin = new Padding(3, 2, 3, 2);
            tpClient.Name = "tpClient";
            tpClient.Size = new Size(492, 246);
            tpClient.TabIndex = 3;
            tpClient.Text = "Client";
            tpClient.UseVisualStyleBackColor = true;
            //
            // dgvClientInformation
            //
            dgvClientInformation.AccessibleRole = AccessibleRole.TitleBar;
            dgvClientInformation.AllowUserToAddRows = false;
            dgvClientInformation.AllowUserToDeleteRows = false;
            dgvClientInformation.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dgvClientInformation.BackgroundColor = Color.White;
            dgvClientInformation.BorderStyle = BorderStyle.None;
            dgvClientInformation.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = SystemColors.Control;
            dataGridViewCellStyle4.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle4.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
            dgvClientInformation.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            dgvClientInformation.ColumnHeadersHeight = 30;
            dgvClientInformation.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvClientInformation.ColumnHeadersVisible = false;
            dgvClientInformation.Columns.AddRange(new DataGridViewColumn[] { ClientField, ClientValue });
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = SystemColors.Window;
            dataGridViewCellStyle5.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle5.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle5.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = DataGridViewTriState.False;
            dgvClientInformation.DefaultCellStyle = dataGridViewCellStyle5;
            dgvClientInformation.Dock = DockStyle.Fill;
            dgvClientInformation.Location = new Point(0, 0);
            dgvClientInformation.Margin = new Padding(3, 2, 3, 2);
            dgvClientInformation.Name = "dgvClientInformation";
            dgvClientInformation.RowHeadersVisible = false;
            dgvClientInformation.RowHeadersWidth = 51;
            dgvClientInformation.RowTemplate.Height = 30;
            dgvClientInformation.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvClientInformation.Size = new Size(492, 246);
            dgvClientInformation.TabIndex = 26;
            //
            // ClientField
            //
            ClientField.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            ClientField.HeaderText = "Field";
            ClientField.MinimumWidth = 6;
            ClientField.Name = "ClientField";
            ClientField.Width = 6;
            //
            // ClientValue
            //
            ClientValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
        }
        #endregion
    }
}

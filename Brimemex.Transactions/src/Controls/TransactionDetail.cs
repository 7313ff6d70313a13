/*
 * Declares the state of the TransactionDetail user control: a Rectangle and two int row indices, a
 * decimal progress counter, and fields for its labels, panels, grids and their columns, binding
 * sources, tab pages, menus, buttons, a timer and a WebView2 browser. Only the Rectangle and the
 * counter have initializers. Every other field starts at its type default, which is null for each
 * control reference and 0 for the two ints. These are instance fields, so all code in the class
 * shares one set of controls and one set of drag and progress values per control instance. A
 * control field must be assigned before code reads it, or the read throws NullReferenceException.
 */
using FontAwesomeIcons;
using Brimemex.Core.Forms;
using Microsoft.Web.WebView2.WinForms;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Brimemex.Transactions.Controls
{
    /// <summary>
    /// Displays the details of a Transaction (Invoice / Certificate / Report / Proforma Invoice) including all billable items in an easy to see format 
    /// </summary>
    public partial class TransactionDetail : UserControl
    {
        /// <summary>
        /// Starts as Rectangle.Empty, which sits at the origin with zero width and height, so its
        /// Contains method returns false for every point until a real rectangle is stored.
        /// Rectangle is a struct, so storing one here copies the value; later changes to the source
        /// variable do not reach this field.
        /// </summary>
        private Rectangle dragBoxFromMouseDown = Rectangle.Empty;
        /// <summary>
        /// Has no initializer, so it holds 0 until it is set. 0 is also the index of the first
        /// DataGridView row, so a value of 0 alone does not show that a row was ever recorded.
        /// </summary>
        private int rowIndexFromMouseDown;
        /// <summary>
        /// Also defaults to 0. If it is filled from DataGridView.HitTest, that call reports a
        /// RowIndex of -1 for a point over the column headers or empty space, and indexing Rows
        /// with -1 throws ArgumentOutOfRangeException, so the value must be checked before it is
        /// used as an index.
        /// </summary>
        private int rowIndexOfItemUnderMouseToDrop;

        //the current progress value of the progress bar
        private decimal progressCounter = decimal.Zero;

        /// <summary>
        /// IContainer that non-control components, such as a timer or a context menu, can be added
        /// to. Disposing the container disposes each component that was added to it.
        /// </summary>
        private IContainer components;
        private Label lblLoading;
        private Panel panSearch;
        private MyTextBox tbSearch;
        /// <summary>
        /// A ContextMenuStrip appears only when it is assigned to a control's ContextMenuStrip
        /// property or opened with Show. Each of its items raises its own Click, and the menu
        /// closes after an item is chosen unless AutoClose is false.
        /// </summary>
        private ContextMenuStrip cmsSearch;
        private ToolStripMenuItem importTestCodesToolStripMenuItem;
        private Label lblHeading;
        /// <summary>
        /// SplitContainer throws if SplitterDistance is set outside the range from Panel1MinSize to
        /// the container width or height minus Panel2MinSize. When the control is very small, that
        /// range can be empty.
        /// </summary>
        private SplitContainer scMain;
        private Label lblClient;
        private Panel panFooter;
        private Panel panLeft;
        private Panel panRight;
        /// <summary>
        /// Its two text columns follow on the next lines. A DataGridView orders columns on screen
        /// by DisplayIndex, which need not match the order in which the fields are declared.
        /// </summary>
        private DataGridView dgvTotals;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        /// <summary>
        /// Rows of a grid bound through a BindingSource follow the order of the underlying list.
        /// Clicking a header sorts only when that list supports sorting, as an IBindingList with
        /// SupportsSorting true does.
        /// </summary>
        private DataGridView dgvBillableItems;
        /// <summary>
        /// A BindingSource sits between a list and the controls bound to it. Replacing its
        /// DataSource or calling ResetBindings makes every bound control read the data again, and
        /// its Position is the current item shared by all of them.
        /// </summary>
        private BindingSource billableItemBindingSource;
        /// <summary>
        /// Kept apart from billableItemBindingSource, so moving the current item in one does not
        /// move the other. Each source keeps its own Position, list and change events.
        /// </summary>
        private BindingSource transactionBindingSource;
        /// <summary>
        /// A Button raises Click for a mouse click, for Space or Enter while it has focus, and from
        /// PerformClick. It raises none of these while Enabled is false.
        /// </summary>
        private Button btnDownload;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        /// <summary>
        /// Its pages live in the TabPages collection in display order. Removing a page from that
        /// collection hides its tab without disposing the page or its child controls.
        /// </summary>
        private TabControl tcMain;
        private TabPage tpDocument;
        private TabPage tpInternal;
        private Button btnPrint;
        private Button btnEmail;
        private Label lblTransactionType;
        private TextBox tbInvoiceNotes;
        private TextBox tbInternalNotes;
        private Label lblEntityStatus;
        private Label lblSpacer;
        private Label lblDeleteTransaction;
        private Label lblScannerStatus;
        /// <summary>
        /// Separate TabControl from tcMain, so selecting a tab here raises Selected and
        /// SelectedIndexChanged only on this control, not on the other tab controls.
        /// </summary>
        private TabControl tcTransactionFilter;
        private TabControl tcTransactions;
        private TabPage tpTransactions;
        private Panel panTransactions;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private TabPage tpAll;
        private IconButton ibRecycleClient;
        private Panel panBillableItems;
        /// <summary>
        /// An ImageList scales every image it holds to its ImageSize, 16 by 16 pixels unless
        /// changed. Images can be fetched by index or by key, and an index outside the list throws.
        /// </summary>
        private ImageList ilIcons;
        private Label lblInvoiceID;
        /// <summary>
        /// System.Windows.Forms is imported, and any second imported Timer type would make this
        /// name ambiguous, so this can only be the WinForms timer. Its Tick runs on the UI thread
        /// and may touch the controls directly, but a slow Tick handler freezes the interface. Tick
        /// does not fire while Enabled is false.
        /// </summary>
        private Timer tmrMain;
        /// <summary>
        /// Three plain Panel fields stand in for a progress bar instead of a ProgressBar control: a
        /// container, an inner panel and a panel named for the maximum. Any visible progress
        /// depends on code sizing these panels.
        /// </summary>
        private Panel panProgressBarContainer;
        private Panel panProgressBar;
        private Panel panProgressMax;
        private Panel panInvoiceHeading;
        private IconButton ibDeleteInvoice;
        /// <summary>
        /// Holds the move and cancel items declared on the next lines. ToolStripSeparator entries
        /// elsewhere only draw a divider between items.
        /// </summary>
        private ContextMenuStrip cmsTransactions;
        private ToolStripMenuItem moveTransactionToolStripMenuItem;
        private ToolStripMenuItem moveTransactionToTheTopToolStripMenuItem;
        private ToolStripMenuItem moveTransactionBelowToolStripMenuItem;
        private ToolStripMenuItem moveTransactionToThebottomToolStripMenuItem;
        private ToolStripMenuItem cancelToolStripMenuItem;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn13;
        /// <summary>
        /// A check box cell's new value reaches the bound data only after the cell leaves edit mode
        /// or CommitEdit is called. A click alone does not yet change the underlying bool.
        /// </summary>
        private DataGridViewCheckBoxColumn isCreditDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn TaxAmount;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn14;
        private IconButton ibRefreshClient;
        private Panel panTestSearch;
        private MyTextBox tbTestSearch;
        private Panel panSearchTransactions;
        private Label lblTransactionsHeading;
        private Panel panSearchItems;
        private TabPage tpClient;
        /// <summary>
        /// Its two columns, declared next, lay the grid out as one column of field names and one
        /// column of values.
        /// </summary>
        private DataGridView dgvClientInformation;
        private DataGridViewTextBoxColumn ClientField;
        private DataGridViewTextBoxColumn ClientValue;
        private TabPage tpFinancial;
        private DataGridView dgvFinancialSummary;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn16;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn17;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn18;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn19;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn20;
        private DataGridViewTextBoxColumn FinancialDescription;
        private DataGridViewTextBoxColumn FinancialValue;
        private IconButton ibLock;
        private Button btnRefresh;
        private customDataGridView dgvTransactions;
        private ToolStripSeparator toolStripMenuItem2;
        private DataGridViewTextBoxColumn Action;
        private DataGridViewTextBoxColumn Key;
        /// <summary>
        /// This column field shares its name with the Label type used by other fields. C# looks up
        /// a name in a type position only among types, so declarations such as Label lblHeading
        /// still mean the WinForms label. In expressions inside this class, however, Label refers
        /// to this column, so a static member of the Label class needs its namespace-qualified
        /// name.
        /// </summary>
        private DataGridViewTextBoxColumn Label;
        private IconButton ibOptions;
        private ContextMenuStrip cmsExcelReports;
        private ToolStripMenuItem sampleRegistraionFormToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem purityWorkingCardToolStripMenuItem;
        private ToolStripMenuItem germinationEvaluationCardToolStripMenuItem;
        private ToolStripMenuItem germinationPlantCardToolStripMenuItem;
        private ToolStripMenuItem iSTAOICToolStripMenuItem;
        private ToolStripMenuItem iSTABISSCToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem toolStripMenuItem6;
        private ContextMenuStrip cmsCustomReports;
        private ToolStripMenuItem excelTemplatesToolStripMenuItem;
        private ToolStripMenuItem pDFReportsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem7;
        private ToolStripMenuItem updateBillableItemCalculationToolStripMenuItem;
        private TabPage tpGeneral2;
        private DataGridView dgvGeneral;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn15;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn21;
        private ContextMenuStrip cmsOptions;
        private ToolStripMenuItem hideLinkedDocumentsToolStripMenuItem;
        private ToolStripMenuItem convertDocumentIntoATemplateToolStripMenuItem;
        private ToolStripMenuItem duplicateDocumentToolStripMenuItem;
        private ToolStripMenuItem convertDocumentIntoAnEstimateToolStripMenuItem;
        private ToolStripMenuItem changeClientToolStripMenuItem;
        private Panel panTransactionSearch;
        /// <summary>
        /// Column objects for transaction and billable-item properties. A DataGridViewColumn can be
        /// in only one grid's Columns collection at a time, and adding it to a second grid throws
        /// InvalidOperationException, so each grid that shows the same property needs its own
        /// column object.
        /// </summary>
        private DataGridViewTextBoxColumn transactionIDDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn transactionTypeDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn affiliateDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn clientDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn invoiceDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn paymentDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn totalDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn totalIncTaxDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn createdAtDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn createdByDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn updatedAtDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn updatedByDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn legacyTransactionIDDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn billableItemDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn quantityDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn unitPriceDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn interestRateDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn totalClientDebitInterestDataGridViewTextBoxColumn1;
        private DataGridViewCheckBoxColumn isFinalisedDataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn batchDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn billableItemCodeDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn interfaceCodeDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn taxDescriptionDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn isTaxApplicableDataGridViewCheckBoxColumn;
        private DataGridViewCheckBoxColumn isInvoiceCreatedDataGridViewCheckBoxColumn1;
        private DataGridViewCheckBoxColumn isDeletedDataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn displayOrderDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn valueDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn companyDataGridViewTextBoxColumn1;
        private DataGridViewCheckBoxColumn isImportedDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn legacyInvoiceNumberDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn calculationDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn unitOfMeasureDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn excelCellDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn excelCellQCDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn isLimitWarningEnabledDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn lowerLimitWarningDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn lowerLimitReferenceDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn upperLimitReferenceDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn upperLimitWarningDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn showOnReportDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn departmentDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn isWarningNotificationsEnabledDataGridViewCheckBoxColumn;
        private DataGridViewCheckBoxColumn isManualEntryAllowedDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn qualityControlDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn sampleNumberDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn groupDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn calculationErrorDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn clientNotesDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn originalTotalDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn originalTotalIncTaxDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn isAutoCreatedDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn inputTypeDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn isRetestDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn estimateValueDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn claimedValueDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn actualValueDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn isExcludedFromRunningTotalDataGridViewCheckBoxColumn;
        private Panel panTransactionsGrid;
        /// <summary>
        /// Second full set of the columns above, each name ending in a suffix one higher. These are
        /// distinct objects, so they can belong to a different grid, and a change to one column's
        /// width, visibility or header text leaves its twin unchanged.
        /// </summary>
        private DataGridViewTextBoxColumn transactionIDDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn transactionTypeDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn affiliateDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn clientDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn invoiceDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn paymentDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn totalDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn totalIncTaxDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn createdAtDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn createdByDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn updatedAtDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn updatedByDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn legacyTransactionIDDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn billableItemDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn quantityDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn unitPriceDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn interestRateDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn totalClientDebitInterestDataGridViewTextBoxColumn2;
        private DataGridViewCheckBoxColumn isFinalisedDataGridViewCheckBoxColumn2;
        private DataGridViewTextBoxColumn batchDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn billableItemCodeDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn interfaceCodeDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn taxDescriptionDataGridViewTextBoxColumn2;
        private DataGridViewCheckBoxColumn isTaxApplicableDataGridViewCheckBoxColumn1;
        private DataGridViewCheckBoxColumn isInvoiceCreatedDataGridViewCheckBoxColumn2;
        private DataGridViewCheckBoxColumn isDeletedDataGridViewCheckBoxColumn2;
        private DataGridViewTextBoxColumn displayOrderDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn valueDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn companyDataGridViewTextBoxColumn2;
        private DataGridViewCheckBoxColumn isImportedDataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn legacyInvoiceNumberDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn calculationDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn unitOfMeasureDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn excelCellDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn excelCellQCDataGridViewTextBoxColumn1;
        private DataGridViewCheckBoxColumn isLimitWarningEnabledDataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn lowerLimitWarningDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn lowerLimitReferenceDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn upperLimitReferenceDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn upperLimitWarningDataGridViewTextBoxColumn1;
        private DataGridViewCheckBoxColumn showOnReportDataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn departmentDataGridViewTextBoxColumn1;
        private DataGridViewCheckBoxColumn isWarningNotificationsEnabledDataGridViewCheckBoxColumn1;
        private DataGridViewCheckBoxColumn isManualEntryAllowedDataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn qualityControlDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn sampleNumberDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn groupDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn calculationErrorDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn clientNotesDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn originalTotalDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn originalTotalIncTaxDataGridViewTextBoxColumn1;
        private DataGridViewCheckBoxColumn isAutoCreatedDataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn inputTypeDataGridViewTextBoxColumn1;
        private DataGridViewCheckBoxColumn isRetestDataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn estimateValueDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn claimedValueDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn actualValueDataGridViewTextBoxColumn1;
        private DataGridViewCheckBoxColumn isExcludedFromRunningTotalDataGridViewCheckBoxColumn1;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Panel panFilter;
        private TabControl tabControl2;
        private TabPage tabPage3;
        private TabPage tabPage4;
        private ToolStripMenuItem changeGroupToolStripMenuItem;
        private Panel panel2;
        private Panel panel1;
        private Panel panTabIcon;
        private IconButton ibTabFilter;
        /// <summary>
        /// The WebView2 control's CoreWebView2 stays null until initialization finishes, either
        /// through EnsureCoreWebView2Async or by setting Source. Calling navigation or script
        /// members on it earlier throws NullReferenceException, and the control must be used from
        /// the UI thread.
        /// </summary>
        private WebView2 webView;
        private Panel panTransactionHeading;
        /// <summary>
        /// Second SplitContainer, with the same SplitterDistance range rule as scMain. Its limits
        /// are measured against its own size, not the size of scMain.
        /// </summary>
        private SplitContainer scLeft;
        private ToolStripMenuItem toggleCalculationColumnToolStripMenuItem;
        private ToolStripMenuItem viewAllColumnsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem8;
        private Button btnRecalculate;
        /// <summary>
        /// A FlowLayoutPanel places its children in the order of its Controls collection. Hiding a
        /// button with Visible false closes the gap, so the remaining buttons shift without any
        /// position code.
        /// </summary>
        private FlowLayoutPanel flpButtons;
        private Button btnSignEmail;
        private Button btnPrepareLabReport;
        private DataGridViewTextBoxColumn BillableItemID;
        private DataGridViewTextBoxColumn Add;
        private DataGridViewTextBoxColumn codeDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn ddlLanguages;
        private DataGridViewTextBoxColumn Amount;
        private DataGridViewTextBoxColumn TaxDescription;
        private DataGridViewCheckBoxColumn IsItemTaxApplicable;
        private DataGridViewCheckBoxColumn IsBillable;
        private DataGridViewTextBoxColumn groupCodeDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn isDeletedDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn companyDataGridViewTextBoxColumn;
        private ToolStripSeparator toolStripMenuItem9;
        private ToolStripSeparator toolStripMenuItem10;
        private ToolStripMenuItem createRecurringInvoiceFromCurrentDocumentToolStripMenuItem;
        private ToolStripMenuItem createProformaInvoiceFromRecurringInvoiceToolStripMenuItem;
        private Panel panel4;
        /// <summary>
        /// A MenuStrip inside a user control is an ordinary child control. It is not a form's
        /// MainMenuStrip, so its items are not merged into an MDI parent menu.
        /// </summary>
        private MenuStrip msAdmin;
        private ToolStripMenuItem menuToolStripMenuItem;
        private ToolStripMenuItem createExcelNoAPIToolStripMenuItem;
        private ToolStripMenuItem refreshTransactionsToolStripMenuItem;
        private ToolStripMenuItem refreshTransactionsToolStripMenuItem1;
        private ToolStripMenuItem refreshBillableItemsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem hideLaboratoryColumnsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem updateTransactionsDisplayOrderToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem addSystemBillableItemsToolStripMenuItem;
        private ToolStripMenuItem tsmExportBillableItemCodes;
        private ToolStripMenuItem exportLaboratoryCalculationsToolStripMenuItem;
        private ToolStripMenuItem resetQCAndValueFieldsToolStripMenuItem;
        private Button btnDownloadText;
        private ToolStripMenuItem exportCodesForReportTemplateToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem11;
        private ToolStripMenuItem exportTokensToolStripMenuItem;
        private ToolStripSeparator importValuesSeparatorToolStripMenuItem;
        private ToolStripMenuItem importValuesToolStripMenuItem;
        private ToolStripMenuItem importValuesUpdateToolStripMenuItem;
        private ToolStripMenuItem clearAndImportValuesToolStripMenuItem;
        private ToolStripMenuItem copyValuesToOtherToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItemLab;
        private ToolStripMenuItem copyTransactionsToOtherSamplesToolStripMenuItem;
        /// <summary>
        /// When CheckOnClick is set, a ToolStripMenuItem flips its own Checked value before raising
        /// Click, so a Click handler already sees the new state.
        /// </summary>
        private ToolStripMenuItem tsmiBetaReportFormat;
        private ToolStripSeparator toolStripMenuItem12;
        /// <summary>
        /// A DataGridViewImageColumn shows a placeholder error image in cells whose value is null
        /// unless DefaultCellStyle.NullValue is changed. Rows without an image therefore need an
        /// explicit null image or a blank one.
        /// </summary>
        private DataGridViewImageColumn CalculationCheck;
        private DataGridViewTextBoxColumn DisplayOrder;
        private DataGridViewTextBoxColumn TransactionID;
        private DataGridViewTextBoxColumn Affiliate;
        private DataGridViewTextBoxColumn BillableItemCode;
        private DataGridViewTextBoxColumn Description;
        private DataGridViewTextBoxColumn Quantity;
        /// <summary>
        /// Second image column, with the same null-value rule as CalculationCheck. Each image
        /// column keeps its own DefaultCellStyle.
        /// </summary>
        private DataGridViewImageColumn CheckValue;
        private DataGridViewTextBoxColumn Value;
        private DataGridViewTextBoxColumn UnitOfMeasure;
        private DataGridViewTextBoxColumn UnitPrice;
        private DataGridViewTextBoxColumn Total;
        private DataGridViewCheckBoxColumn IsTaxApplicable;
        private DataGridViewTextBoxColumn TotalIncTax;
        private DataGridViewTextBoxColumn transactionTypeDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn clientDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn invoiceDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn paymentDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn QualityControl;
        private DataGridViewTextBoxColumn CreatedBy;
        private DataGridViewTextBoxColumn legacyTransactionIDDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn billableItemDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn interestRateDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn totalClientDebitInterestDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn isFinalisedDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn batchDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn taxDescriptionDataGridViewTextBoxColumn1;
        private DataGridViewCheckBoxColumn isInvoiceCreatedDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn ExcelCell;
        private DataGridViewTextBoxColumn ExcelCellQC;
        private DataGridViewTextBoxColumn InterfaceCode;
        private DataGridViewTextBoxColumn Calculation;
        private DataGridViewCheckBoxColumn ShowOnReport;
        private DataGridViewTextBoxColumn CreatedAt;
        /// <summary>
        /// Setting a column's Visible to false keeps it in Columns, and its cells still hold their
        /// values. Hidden columns can still be read from code.
        /// </summary>
        private DataGridViewTextBoxColumn CalculationError;
        private DataGridViewTextBoxColumn Department;
        private DataGridViewTextBoxColumn Group;
        private DataGridViewTextBoxColumn SampleNumber;
        private DataGridViewTextBoxColumn InputType;
        private DataGridViewTextBoxColumn AffiliateName;
        private DataGridViewTextBoxColumn EstimateValue;
        private DataGridViewTextBoxColumn ClaimedValue;
        private DataGridViewTextBoxColumn ActualValue;
        private ToolStripMenuItem addToProFormaInvoiceToolStripMenuItem;
        private ToolStripMenuItem convertDocumentIntoALabTemplateToolStripMenuItem;
        private ContextMenuStrip cmsItems;
        private ToolStripMenuItem addToAllSamplesToolStripMenuItem;
        private ContextMenuStrip cmsGroup;
        private ToolStripMenuItem duplicateSampleToolStripMenuItem1;
        private ToolStripSeparator duplicateSampleSeparator;
        private ToolStripMenuItem addNewSampleToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem13;
        private ToolStripMenuItem showSelectionToolStripMenuItem;
        private ToolStripMenuItem hideSelectionToolStripMenuItem;
        private ToolStripMenuItem increaseUnitPricePercentageToolStripMenuItem;
        private ToolStripMenuItem createExcelReportTemplateToolStripMenuItem;
        private ToolStripMenuItem exportRowsIntoExcelToolStripMenuItem;
        /// <summary>
        /// CheckBox.Checked is true both for CheckState.Checked and for CheckState.Indeterminate.
        /// When ThreeState is on, only CheckState tells those two apart.
        /// </summary>
        private CheckBox cbAddToAllSamples;
        private ToolStripMenuItem addNewGroupToolStripMenuItem;
    }
}

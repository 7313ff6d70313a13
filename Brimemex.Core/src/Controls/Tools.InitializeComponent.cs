/*
 * Builds the tabbed tool layout and wires button clicks to handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        /// <summary>
        /// Layout stays suspended until all controls are added and placed.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Tools));
            this.tcMain = new TabControl();
            this.tpInput = new TabPage();
            this.tbInput = new TextBox();
            this.tpOutput = new TabPage();
            this.tbOutputGeneral = new TextBox();
            this.tpMenu = new TabPage();
            this.tpDropdownDictionary = new TabPage();
            this.btnDropdownAlternative = new Button();
            this.tbDropdownInputAlternative = new TextBox();
            this.label1 = new Label();
            this.tbOutput = new TextBox();
            this.lblHeading = new Label();
            this.tbDropdownInput = new TextBox();
            this.btnDropdown = new Button();
            this.tpCopyCompany = new TabPage();
            this.label14 = new Label();
            this.lblDeleteNote = new Label();
            this.btnDelete = new Button();
            this.lblOtpPrompt = new Label();
            this.tbOtp = new TextBox();
            this.lblOtpCode = new Label();
            this.btnCopyBillableItems = new Button();
            this.btnCopyReports = new Button();
            this.btnImportBillableCodes = new Button();
            this.btnCopyInvoices = new Button();
            this.btnDeleteInvoices = new Button();
            this.btnCancelCopyInvoices = new Button();
            this.progressBarCopyInvoices = new ProgressBar();
            this.lblCopyInvoicesProgress = new Label();
            this.btnCloneInvoice = new Button();
            this.label9 = new Label();
            this.tbInvoiceID = new TextBox();
            this.btnImportClientNumbers = new Button();
            this.cbCreateOpeningBalances = new CheckBox();
            this.cbIncludeSubjects = new CheckBox();
            this.cbIncludeSpecies = new CheckBox();
            this.cbIncludeBreeds = new CheckBox();
            this.label4 = new Label();
            this.tbToAffiliateID = new TextBox();
            this.label5 = new Label();
            this.tbFromAffiliateID = new TextBox();
            this.cbIncludeStraws = new CheckBox();
            this.cbIncludeClients = new CheckBox();
            this.cbIncludeLocalizations = new CheckBox();
            this.label3 = new Label();
            this.tbToCompanyID = new TextBox();
            this.btnCopyFromCompany = new Button();
            this.label2 = new Label();
            this.tbFromCompanyID = new TextBox();
            this.tpCompanyClone = new TabPage();
            this.tbAffiliateIds = new TextBox();
            this.lblAffiliateIds = new Label();
            this.cbContinueOnError = new CheckBox();
            this.cbNotify = new CheckBox();
            this.cbForceRemove = new CheckBox();
            this.btnVerifyToCompany = new Button();
            this.btnOpenLogFolder = new Button();
            this.btnRemoveClone = new Button();
            this.cbDryRun = new CheckBox();
            this.lblCloneNote = new Label();
            this.lblCloneProgress = new Label();
            this.progressBarCloneCompany = new ProgressBar();
            this.btnCancelClone = new Button();
            this.btnCloneCompany = new Button();
            this.tbCloneToCompanyID = new TextBox();
            this.lblCloneTo = new Label();
            this.tbCloneFromCompanyID = new TextBox();
            this.lblCloneFrom = new Label();
            this.lblCloneClientID = new Label();
            this.tbCloneClientID = new TextBox();
            this.btnCloneClient = new Button();
            this.tpImportInterfaceResults = new TabPage();
            this.button1 = new Button();
            this.btnTemp = new Button();
            this.btnImportInterfaceResults = new Button();
            this.tpForms = new TabPage();
            this.tbTokens = new TextBox();
            this.tpFormBuilder = new TabPage();
            this.btnCreateForm = new Button();
            this.label8 = new Label();
            this.label7 = new Label();
            this.tbFormBuilderOutput = new TextBox();
            this.btnTransformInput = new Button();
            this.label6 = new Label();
            this.tbFormBuilderInput = new TextBox();
            this.tpSyncDNNUsers = new TabPage();
            this.btnSyncDNN = new Button();
            this.tpSybevan = new TabPage();
            this.lblSybevan = new Label();
            this.btnLoQCalcs = new Button();
            this.btnSybevanICP = new Button();
            this.tpHD = new TabPage();
            this.tbSchoolCode = new TextBox();
            this.label13 = new Label();
            this.tbClientID = new TextBox();
            this.label12 = new Label();
            this.tbHDToDate = new TextBox();
            this.label11 = new Label();
            this.tbHDFromDate = new TextBox();
            this.label10 = new Label();
            this.lblHD = new Label();
            this.btnSerialise = new Button();
            this.menuStrip1 = new MenuStrip();
            this.controlsToolStripMenuItem = new ToolStripMenuItem();
            this.coverLettersWIPToolStripMenuItem = new ToolStripMenuItem();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.btnCopyMissingInvoices = new Button();
            this.btnCopyMissingTemplates = new Button();
            this.btnReactivateTemplates = new Button();
            this.cmbTemplateLanguage = new ComboBox();
            this.lblTemplateLanguage = new Label();
            this.tbDaysToLookBack = new TextBox();
            this.lblDaysToLookBack = new Label();
            this.tcMain.SuspendLayout();
            this.tpInput.SuspendLayout();
            this.tpOutput.SuspendLayout();
            this.tpDropdownDictionary.SuspendLayout();
            this.tpCopyCompany.SuspendLayout();
            this.tpCompanyClone.SuspendLayout();
            this.tpImportInterfaceResults.SuspendLayout();
            this.tpForms.SuspendLayout();
            this.tpFormBuilder.SuspendLayout();
            this.tpSyncDNNUsers.SuspendLayout();
            this.tpSybevan.SuspendLayout();
            this.tpHD.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.tpInput);
            this.tcMain.Controls.Add(this.tpOutput);
            this.tcMain.Controls.Add(this.tpMenu);
            this.tcMain.Controls.Add(this.tpDropdownDictionary);
            this.tcMain.Controls.Add(this.tpCopyCompany);
            this.tcMain.Controls.Add(this.tpCompanyClone);
            this.tcMain.Controls.Add(this.tpImportInterfaceResults);
            this.tcMain.Controls.Add(this.tpForms);
            this.tcMain.Controls.Add(this.tpFormBuilder);
            this.tcMain.Controls.Add(this.tpSyncDNNUsers);
            this.tcMain.Controls.Add(this.tpSybevan);
            this.tcMain.Controls.Add(this.tpHD);
            this.tcMain.Dock = DockStyle.Fill;
            this.tcMain.ItemSize = new Size(71, 30);
            this.tcMain.Location = new Point(0, 24);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new Size(1401, 723);
            this.tcMain.TabIndex = 0;
            // 
            // tpInput
            // 
            this.tpInput.Controls.Add(this.tbInput);
            this.tpInput.Location = new Point(4, 34);
            this.tpInput.Name = "tpInput";
            this.tpInput.Size = new Size(1393, 685);
            this.tpInput.TabIndex = 2;
            this.tpInput.Text = "Input";
            this.tpInput.UseVisualStyleBackColor = true;
            // 
            // tbInput
            // 
            this.tbInput.Dock = DockStyle.Fill;
            this.tbInput.Location = new Point(0, 0);
            this.tbInput.Multiline = true;
            this.tbInput.Name = "tbInput";
            this.tbInput.ScrollBars = ScrollBars.Vertical;
            this.tbInput.Size = new Size(1393, 685);
            this.tbInput.TabIndex = 4;
            // 
            // tpOutput
            // 
            this.tpOutput.Controls.Add(this.tbOutputGeneral);
            this.tpOutput.Location = new Point(4, 34);
            this.tpOutput.Name = "tpOutput";
            this.tpOutput.Padding = new Padding(3);
            this.tpOutput.Size = new Size(1393, 685);
            this.tpOutput.TabIndex = 3;
            this.tpOutput.Text = "Output";
            this.tpOutput.UseVisualStyleBackColor = true;
            // 
            // tbOutputGeneral
            // 
            this.tbOutputGeneral.Dock = DockStyle.Fill;
            this.tbOutputGeneral.Location = new Point(3, 3);
            this.tbOutputGeneral.Multiline = true;
            this.tbOutputGeneral.Name = "tbOutputGeneral";
            this.tbOutputGeneral.ScrollBars = ScrollBars.Vertical;
            this.tbOutputGeneral.Size = new Size(1387, 679);
            this.tbOutputGeneral.TabIndex = 5;
            // 
            // tpMenu
            // 
            this.tpMenu.Location = new Point(4, 34);
            this.tpMenu.Name = "tpMenu";
            this.tpMenu.Size = new Size(1393, 685);
            this.tpMenu.TabIndex = 11;
            this.tpMenu.Text = "Menu Designer";
            this.tpMenu.UseVisualStyleBackColor = true;
            // 
            // tpDropdownDictionary
            // 
            this.tpDropdownDictionary.Controls.Add(this.btnDropdownAlternative);
            this.tpDropdownDictionary.Controls.Add(this.tbDropdownInputAlternative);
            this.tpDropdownDictionary.Controls.Add(this.label1);
            this.tpDropdownDictionary.Controls.Add(this.tbOutput);
            this.tpDropdownDictionary.Controls.Add(this.lblHeading);
            this.tpDropdownDictionary.Controls.Add(this.tbDropdownInput);
            this.tpDropdownDictionary.Controls.Add(this.btnDropdown);
            this.tpDropdownDictionary.Location = new Point(4, 34);
            this.tpDropdownDictionary.Name = "tpDropdownDictionary";
            this.tpDropdownDictionary.Padding = new Padding(3);
            this.tpDropdownDictionary.Size = new Size(1393, 685);
            this.tpDropdownDictionary.TabIndex = 0;
            this.tpDropdownDictionary.Text = "Dropdown Dictionary";
            this.tpDropdownDictionary.UseVisualStyleBackColor = true;
            // 
            // btnDropdownAlternative
            // 
            this.btnDropdownAlternative.Location = new Point(9, 397);
            this.btnDropdownAlternative.Name = "btnDropdownAlternative";
            this.btnDropdownAlternative.Size = new Size(190, 30);
            this.btnDropdownAlternative.TabIndex = 6;
            this.btnDropdownAlternative.Text = "Parse Text into Dropdowns";
            this.btnDropdownAlternative.UseVisualStyleBackColor = true;
            this.btnDropdownAlternative.Click += new EventHandler(this.btnDropdownAlternative_Click);
            // 
            // tbDropdownInputAlternative
            // 
            this.tbDropdownInputAlternative.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbDropdownInputAlternative.Location = new Point(9, 231);
            this.tbDropdownInputAlternative.Multiline = true;
            this.tbDropdownInputAlternative.Name = "tbDropdownInputAlternative";
            this.tbDropdownInputAlternative.ScrollBars = ScrollBars.Vertical;
            this.tbDropdownInputAlternative.Size = new Size(1381, 160);
            this.tbDropdownInputAlternative.TabIndex = 5;
            this.tbDropdownInputAlternative.Text = resources.GetString("tbDropdownInputAlternative.Text");
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(6, 439);
            this.label1.Name = "label1";
            this.label1.Size = new Size(45, 16);
            this.label1.TabIndex = 4;
            this.label1.Text = "Output";
            // 
            // tbOutput
            // 
            this.tbOutput.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbOutput.Location = new Point(9, 458);
            this.tbOutput.Multiline = true;
            this.tbOutput.Name = "tbOutput";
            this.tbOutput.ScrollBars = ScrollBars.Vertical;
            this.tbOutput.Size = new Size(1381, 245);
            this.tbOutput.TabIndex = 3;
            // 
            // lblHeading
            // 
            this.lblHeading.AutoSize = true;
            this.lblHeading.Location = new Point(6, 10);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new Size(988, 16);
            this.lblHeading.TabIndex = 2;
            this.lblHeading.Text = "Copy and paste rows and columns from Excel. Each column could contain more than one row. Each row will become a property to be used when a category is selected";
            // 
            // tbDropdownInput
            // 
            this.tbDropdownInput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbDropdownInput.Location = new Point(9, 29);
            this.tbDropdownInput.Multiline = true;
            this.tbDropdownInput.Name = "tbDropdownInput";
            this.tbDropdownInput.ScrollBars = ScrollBars.Vertical;
            this.tbDropdownInput.Size = new Size(1381, 160);
            this.tbDropdownInput.TabIndex = 1;
            this.tbDropdownInput.Text = resources.GetString("tbDropdownInput.Text");
            // 
            // btnDropdown
            // 
            this.btnDropdown.Location = new Point(9, 195);
            this.btnDropdown.Name = "btnDropdown";
            this.btnDropdown.Size = new Size(190, 30);
            this.btnDropdown.TabIndex = 0;
            this.btnDropdown.Text = "Parse Text into Dropdowns";
            this.btnDropdown.UseVisualStyleBackColor = true;
            this.btnDropdown.Click += new EventHandler(this.btnDropdown_Click);
            // 
            // tpCopyCompany
            // 
            this.tpCopyCompany.Controls.Add(this.label14);
            this.tpCopyCompany.Controls.Add(this.lblDeleteNote);
            this.tpCopyCompany.Controls.Add(this.btnDelete);
            this.tpCopyCompany.Controls.Add(this.lblOtpPrompt);
            this.tpCopyCompany.Controls.Add(this.tbOtp);
            this.tpCopyCompany.Controls.Add(this.lblOtpCode);
            this.tpCopyCompany.Controls.Add(this.btnCopyBillableItems);
            this.tpCopyCompany.Controls.Add(this.btnCopyReports);
            this.tpCopyCompany.Controls.Add(this.btnImportBillableCodes);
            this.tpCopyCompany.Controls.Add(this.btnCopyInvoices);
            this.tpCopyCompany.Controls.Add(this.btnDeleteInvoices);
            this.tpCopyCompany.Controls.Add(this.btnCancelCopyInvoices);
            this.tpCopyCompany.Controls.Add(this.progressBarCopyInvoices);
            this.tpCopyCompany.Controls.Add(this.lblCopyInvoicesProgress);
            this.tpCopyCompany.Controls.Add(this.btnCloneInvoice);
            this.tpCopyCompany.Controls.Add(this.label9);
            this.tpCopyCompany.Controls.Add(this.tbInvoiceID);
            this.tpCopyCompany.Controls.Add(this.btnImportClientNumbers);
            this.tpCopyCompany.Controls.Add(this.cbCreateOpeningBalances);
            this.tpCopyCompany.Controls.Add(this.cbIncludeSubjects);
            this.tpCopyCompany.Controls.Add(this.cbIncludeSpecies);
            this.tpCopyCompany.Controls.Add(this.cbIncludeBreeds);
            this.tpCopyCompany.Controls.Add(this.label4);
            this.tpCopyCompany.Controls.Add(this.tbToAffiliateID);
            this.tpCopyCompany.Controls.Add(this.label5);
            this.tpCopyCompany.Controls.Add(this.tbFromAffiliateID);
            this.tpCopyCompany.Controls.Add(this.cbIncludeStraws);
            this.tpCopyCompany.Controls.Add(this.cbIncludeClients);
            this.tpCopyCompany.Controls.Add(this.cbIncludeLocalizations);
            this.tpCopyCompany.Controls.Add(this.label3);
            this.tpCopyCompany.Controls.Add(this.tbToCompanyID);
            this.tpCopyCompany.Controls.Add(this.btnCopyFromCompany);
            this.tpCopyCompany.Controls.Add(this.label2);
            this.tpCopyCompany.Controls.Add(this.tbFromCompanyID);
            this.tpCopyCompany.Location = new Point(4, 34);
            this.tpCopyCompany.Name = "tpCopyCompany";
            this.tpCopyCompany.Padding = new Padding(3);
            this.tpCopyCompany.Size = new Size(1393, 685);
            this.tpCopyCompany.TabIndex = 1;
            this.tpCopyCompany.Text = "Copy Company";
            this.tpCopyCompany.UseVisualStyleBackColor = true;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new Point(14, 389);
            this.label14.Name = "label14";
            this.label14.Size = new Size(107, 16);
            this.label14.TabIndex = 33;
            this.label14.Text = "Not AI Reviewed";
            // 
            // lblDeleteNote
            // 
            this.lblDeleteNote.AutoSize = true;
            this.lblDeleteNote.ForeColor = Color.Gray;
            this.lblDeleteNote.Location = new Point(6, 441);
            this.lblDeleteNote.Name = "lblDeleteNote";
            this.lblDeleteNote.Size = new Size(0, 16);
            this.lblDeleteNote.TabIndex = 27;
            // 
            // btnDelete
            // 
            this.btnDelete.ForeColor = Color.FromArgb(192, 0, 0);
            this.btnDelete.Location = new Point(11, 504);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(140, 30);
            this.btnDelete.TabIndex = 26;
            this.btnDelete.Text = "Delete Company";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // lblOtpPrompt
            // 
            this.lblOtpPrompt.AutoSize = true;
            this.lblOtpPrompt.Location = new Point(157, 512);
            this.lblOtpPrompt.Name = "lblOtpPrompt";
            this.lblOtpPrompt.Size = new Size(136, 16);
            this.lblOtpPrompt.TabIndex = 29;
            this.lblOtpPrompt.Text = "Type code to confirm:";
            // 
            // tbOtp
            // 
            this.tbOtp.Location = new Point(306, 509);
            this.tbOtp.Name = "tbOtp";
            this.tbOtp.Size = new Size(60, 22);
            this.tbOtp.TabIndex = 30;
            // 
            // lblOtpCode
            // 
            this.lblOtpCode.AutoSize = true;
            this.lblOtpCode.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblOtpCode.ForeColor = Color.FromArgb(192, 0, 0);
            this.lblOtpCode.Location = new Point(371, 512);
            this.lblOtpCode.Name = "lblOtpCode";
            this.lblOtpCode.Size = new Size(0, 13);
            this.lblOtpCode.TabIndex = 31;
            // 
            // btnCopyBillableItems
            // 
            this.btnCopyBillableItems.Location = new Point(151, 278);
            this.btnCopyBillableItems.Name = "btnCopyBillableItems";
            this.btnCopyBillableItems.Size = new Size(197, 30);
            this.btnCopyBillableItems.TabIndex = 23;
            this.btnCopyBillableItems.Text = "Copy Billable Items";
            this.btnCopyBillableItems.UseVisualStyleBackColor = true;
            this.btnCopyBillableItems.Click += new EventHandler(this.btnCopyBillableItems_Click);
            // 
            // btnCopyReports
            // 
            this.btnCopyReports.Location = new Point(6, 278);
            this.btnCopyReports.Name = "btnCopyReports";
            this.btnCopyReports.Size = new Size(140, 30);
            this.btnCopyReports.TabIndex = 32;
            this.btnCopyReports.Text = "Copy Reports";
            this.btnCopyReports.UseVisualStyleBackColor = true;
            this.btnCopyReports.Click += new EventHandler(this.btnCopyReports_Click);
            // 
            // btnImportBillableCodes
            // 
            this.btnImportBillableCodes.Location = new Point(289, 420);
            this.btnImportBillableCodes.Name = "btnImportBillableCodes";
            this.btnImportBillableCodes.Size = new Size(200, 30);
            this.btnImportBillableCodes.TabIndex = 28;
            this.btnImportBillableCodes.Text = "Import List of Billable Codes";
            this.btnImportBillableCodes.UseVisualStyleBackColor = true;
            this.btnImportBillableCodes.Click += new EventHandler(this.btnImportBillableCodes_Click);
            // 
            // btnCopyInvoices
            // 
            this.btnCopyInvoices.Location = new Point(263, 468);
            this.btnCopyInvoices.Name = "btnCopyInvoices";
            this.btnCopyInvoices.Size = new Size(197, 30);
            this.btnCopyInvoices.TabIndex = 22;
            this.btnCopyInvoices.Text = "Copy Affiliate Invoices";
            this.btnCopyInvoices.UseVisualStyleBackColor = true;
            this.btnCopyInvoices.Click += new EventHandler(this.btnCopyInvoices_Click);
            // 
            // btnDeleteInvoices
            // 
            this.btnDeleteInvoices.Location = new Point(466, 468);
            this.btnDeleteInvoices.Name = "btnDeleteInvoices";
            this.btnDeleteInvoices.Size = new Size(140, 30);
            this.btnDeleteInvoices.TabIndex = 26;
            this.btnDeleteInvoices.Text = "Delete Invoices";
            this.btnDeleteInvoices.UseVisualStyleBackColor = true;
            this.btnDeleteInvoices.Click += new EventHandler(this.btnDeleteInvoices_Click);
            // 
            // btnCancelCopyInvoices
            // 
            this.btnCancelCopyInvoices.Location = new Point(612, 469);
            this.btnCancelCopyInvoices.Name = "btnCancelCopyInvoices";
            this.btnCancelCopyInvoices.Size = new Size(100, 28);
            this.btnCancelCopyInvoices.TabIndex = 27;
            this.btnCancelCopyInvoices.Text = "Cancel Copy";
            this.btnCancelCopyInvoices.UseVisualStyleBackColor = true;
            this.btnCancelCopyInvoices.Visible = false;
            this.btnCancelCopyInvoices.Click += new EventHandler(this.btnCancelCopyInvoices_Click);
            // 
            // progressBarCopyInvoices
            // 
            this.progressBarCopyInvoices.Location = new Point(718, 471);
            this.progressBarCopyInvoices.Name = "progressBarCopyInvoices";
            this.progressBarCopyInvoices.Size = new Size(400, 23);
            this.progressBarCopyInvoices.TabIndex = 24;
            this.progressBarCopyInvoices.Visible = false;
            // 
            // lblCopyInvoicesProgress
            // 
            this.lblCopyInvoicesProgress.AutoSize = true;
            this.lblCopyInvoicesProgress.Location = new Point(669, 508);
            this.lblCopyInvoicesProgress.Name = "lblCopyInvoicesProgress";
            this.lblCopyInvoicesProgress.Size = new Size(0, 16);
            this.lblCopyInvoicesProgress.TabIndex = 25;
            this.lblCopyInvoicesProgress.Visible = false;
            // 
            // btnCloneInvoice
            // 
            this.btnCloneInvoice.Location = new Point(117, 468);
            this.btnCloneInvoice.Name = "btnCloneInvoice";
            this.btnCloneInvoice.Size = new Size(140, 30);
            this.btnCloneInvoice.TabIndex = 21;
            this.btnCloneInvoice.Text = "Clone Invoice";
            this.btnCloneInvoice.UseVisualStyleBackColor = true;
            this.btnCloneInvoice.Click += new EventHandler(this.btnCloneInvoice_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(11, 453);
            this.label9.Name = "label9";
            this.label9.Size = new Size(63, 16);
            this.label9.TabIndex = 20;
            this.label9.Text = "InvoiceID";
            // 
            // tbInvoiceID
            // 
            this.tbInvoiceID.Location = new Point(11, 472);
            this.tbInvoiceID.Name = "tbInvoiceID";
            this.tbInvoiceID.Size = new Size(100, 22);
            this.tbInvoiceID.TabIndex = 19;
            this.tbInvoiceID.Text = "-1";
            // 
            // btnImportClientNumbers
            // 
            this.btnImportClientNumbers.Location = new Point(11, 420);
            this.btnImportClientNumbers.Name = "btnImportClientNumbers";
            this.btnImportClientNumbers.Size = new Size(272, 30);
            this.btnImportClientNumbers.TabIndex = 18;
            this.btnImportClientNumbers.Text = "Import Clients based on Client Numbers";
            this.btnImportClientNumbers.UseVisualStyleBackColor = true;
            this.btnImportClientNumbers.Click += new EventHandler(this.btnImportClientNumbers_Click);
            // 
            // cbCreateOpeningBalances
            // 
            this.cbCreateOpeningBalances.AutoSize = true;
            this.cbCreateOpeningBalances.Location = new Point(9, 216);
            this.cbCreateOpeningBalances.Name = "cbCreateOpeningBalances";
            this.cbCreateOpeningBalances.Size = new Size(180, 20);
            this.cbCreateOpeningBalances.TabIndex = 17;
            this.cbCreateOpeningBalances.Text = "Create Opening Balances";
            this.cbCreateOpeningBalances.UseVisualStyleBackColor = true;
            // 
            // cbIncludeSubjects
            // 
            this.cbIncludeSubjects.AutoSize = true;
            this.cbIncludeSubjects.Location = new Point(9, 164);
            this.cbIncludeSubjects.Name = "cbIncludeSubjects";
            this.cbIncludeSubjects.Size = new Size(124, 20);
            this.cbIncludeSubjects.TabIndex = 16;
            this.cbIncludeSubjects.Text = "Include Subjects";
            this.cbIncludeSubjects.UseVisualStyleBackColor = true;
            // 
            // cbIncludeSpecies
            // 
            this.cbIncludeSpecies.AutoSize = true;
            this.cbIncludeSpecies.Location = new Point(9, 112);
            this.cbIncludeSpecies.Name = "cbIncludeSpecies";
            this.cbIncludeSpecies.Size = new Size(122, 20);
            this.cbIncludeSpecies.TabIndex = 15;
            this.cbIncludeSpecies.Text = "Include Species";
            this.cbIncludeSpecies.UseVisualStyleBackColor = true;
            // 
            // cbIncludeBreeds
            // 
            this.cbIncludeBreeds.AutoSize = true;
            this.cbIncludeBreeds.Location = new Point(9, 138);
            this.cbIncludeBreeds.Name = "cbIncludeBreeds";
            this.cbIncludeBreeds.Size = new Size(116, 20);
            this.cbIncludeBreeds.TabIndex = 14;
            this.cbIncludeBreeds.Text = "Include Breeds";
            this.cbIncludeBreeds.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(376, 13);
            this.label4.Name = "label4";
            this.label4.Size = new Size(83, 16);
            this.label4.TabIndex = 12;
            this.label4.Text = "To AffiliateID";
            // 
            // tbToAffiliateID
            // 
            this.tbToAffiliateID.Location = new Point(376, 32);
            this.tbToAffiliateID.Name = "tbToAffiliateID";
            this.tbToAffiliateID.Size = new Size(100, 22);
            this.tbToAffiliateID.TabIndex = 11;
            this.tbToAffiliateID.Text = "511";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(248, 13);
            this.label5.Name = "label5";
            this.label5.Size = new Size(97, 16);
            this.label5.TabIndex = 10;
            this.label5.Text = "From AffiliateID";
            // 
            // tbFromAffiliateID
            // 
            this.tbFromAffiliateID.Location = new Point(248, 32);
            this.tbFromAffiliateID.Name = "tbFromAffiliateID";
            this.tbFromAffiliateID.Size = new Size(100, 22);
            this.tbFromAffiliateID.TabIndex = 9;
            this.tbFromAffiliateID.Text = "3";
            // 
            // cbIncludeStraws
            // 
            this.cbIncludeStraws.AutoSize = true;
            this.cbIncludeStraws.Location = new Point(9, 190);
            this.cbIncludeStraws.Name = "cbIncludeStraws";
            this.cbIncludeStraws.Size = new Size(112, 20);
            this.cbIncludeStraws.TabIndex = 8;
            this.cbIncludeStraws.Text = "Include Straws";
            this.cbIncludeStraws.UseVisualStyleBackColor = true;
            // 
            // cbIncludeClients
            // 
            this.cbIncludeClients.AutoSize = true;
            this.cbIncludeClients.Location = new Point(9, 86);
            this.cbIncludeClients.Name = "cbIncludeClients";
            this.cbIncludeClients.Size = new Size(112, 20);
            this.cbIncludeClients.TabIndex = 7;
            this.cbIncludeClients.Text = "Include Clients";
            this.cbIncludeClients.UseVisualStyleBackColor = true;
            // 
            // cbIncludeLocalizations
            // 
            this.cbIncludeLocalizations.AutoSize = true;
            this.cbIncludeLocalizations.Location = new Point(9, 60);
            this.cbIncludeLocalizations.Name = "cbIncludeLocalizations";
            this.cbIncludeLocalizations.Size = new Size(150, 20);
            this.cbIncludeLocalizations.TabIndex = 6;
            this.cbIncludeLocalizations.Text = "Include Localizations";
            this.cbIncludeLocalizations.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(134, 13);
            this.label3.Name = "label3";
            this.label3.Size = new Size(98, 16);
            this.label3.TabIndex = 4;
            this.label3.Text = "To CompanyID";
            // 
            // tbToCompanyID
            // 
            this.tbToCompanyID.Location = new Point(134, 32);
            this.tbToCompanyID.Name = "tbToCompanyID";
            this.tbToCompanyID.Size = new Size(100, 22);
            this.tbToCompanyID.TabIndex = 3;
            this.tbToCompanyID.Text = "274";
            // 
            // btnCopyFromCompany
            // 
            this.btnCopyFromCompany.Location = new Point(212, 206);
            this.btnCopyFromCompany.Name = "btnCopyFromCompany";
            this.btnCopyFromCompany.Size = new Size(140, 30);
            this.btnCopyFromCompany.TabIndex = 2;
            this.btnCopyFromCompany.Text = "Copy";
            this.btnCopyFromCompany.UseVisualStyleBackColor = true;
            this.btnCopyFromCompany.Click += new EventHandler(this.btnCopyFromCompany_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(6, 13);
            this.label2.Name = "label2";
            this.label2.Size = new Size(112, 16);
            this.label2.TabIndex = 1;
            this.label2.Text = "From CompanyID";
            // 
            // tbFromCompanyID
            // 
            this.tbFromCompanyID.Location = new Point(6, 32);
            this.tbFromCompanyID.Name = "tbFromCompanyID";
            this.tbFromCompanyID.Size = new Size(100, 22);
            this.tbFromCompanyID.TabIndex = 0;
            this.tbFromCompanyID.Text = "1";
            // 
            // tpCompanyClone
            // 
            this.tpCompanyClone.Controls.Add(this.btnCopyMissingInvoices);
            this.tpCompanyClone.Controls.Add(this.btnCopyMissingTemplates);
            this.tpCompanyClone.Controls.Add(this.btnReactivateTemplates);
            this.tpCompanyClone.Controls.Add(this.cmbTemplateLanguage);
            this.tpCompanyClone.Controls.Add(this.lblTemplateLanguage);
            this.tpCompanyClone.Controls.Add(this.tbDaysToLookBack);
            this.tpCompanyClone.Controls.Add(this.lblDaysToLookBack);
            this.tpCompanyClone.Controls.Add(this.tbAffiliateIds);
            this.tpCompanyClone.Controls.Add(this.lblAffiliateIds);
            this.tpCompanyClone.Controls.Add(this.cbContinueOnError);
            this.tpCompanyClone.Controls.Add(this.cbNotify);
            this.tpCompanyClone.Controls.Add(this.cbForceRemove);
            this.tpCompanyClone.Controls.Add(this.btnVerifyToCompany);
            this.tpCompanyClone.Controls.Add(this.btnOpenLogFolder);
            this.tpCompanyClone.Controls.Add(this.btnRemoveClone);
            this.tpCompanyClone.Controls.Add(this.cbDryRun);
            this.tpCompanyClone.Controls.Add(this.lblCloneNote);
            this.tpCompanyClone.Controls.Add(this.lblCloneProgress);
            this.tpCompanyClone.Controls.Add(this.progressBarCloneCompany);
            this.tpCompanyClone.Controls.Add(this.btnCancelClone);
            this.tpCompanyClone.Controls.Add(this.btnCloneCompany);
            this.tpCompanyClone.Controls.Add(this.tbCloneToCompanyID);
            this.tpCompanyClone.Controls.Add(this.lblCloneTo);
            this.tpCompanyClone.Controls.Add(this.tbCloneFromCompanyID);
            this.tpCompanyClone.Controls.Add(this.lblCloneFrom);
            this.tpCompanyClone.Controls.Add(this.lblCloneClientID);
            this.tpCompanyClone.Controls.Add(this.tbCloneClientID);
            this.tpCompanyClone.Controls.Add(this.btnCloneClient);
            this.tpCompanyClone.Location = new Point(4, 34);
            this.tpCompanyClone.Name = "tpCompanyClone";
            this.tpCompanyClone.Padding = new Padding(3);
            this.tpCompanyClone.Size = new Size(1393, 685);
            this.tpCompanyClone.TabIndex = 10;
            this.tpCompanyClone.Text = "Company Clone";
            this.tpCompanyClone.UseVisualStyleBackColor = true;
            // 
            // tbAffiliateIds
            // 
            this.tbAffiliateIds.Location = new Point(700, 33);
            this.tbAffiliateIds.Multiline = true;
            this.tbAffiliateIds.Name = "tbAffiliateIds";
            this.tbAffiliateIds.ScrollBars = ScrollBars.Vertical;
            this.tbAffiliateIds.Size = new Size(340, 250);
            this.tbAffiliateIds.TabIndex = 16;
            this.tbAffiliateIds.Text = "495 Sample Biotech Repository\r\n49 Dr John Smith\r\n497 Dr Jane Doe\r\n3 Greenfield\r\n449 Greenfield\r\n397 Hilltop Cattle Farm\r\n4 Peter Jones\r\n9 Unknown\r\n66 Contoso Supplies\r\n6 AB Brown";
            this.tbAffiliateIds.WordWrap = false;
            // 
            // lblAffiliateIds
            // 
            this.lblAffiliateIds.AutoSize = true;
            this.lblAffiliateIds.Location = new Point(700, 13);
            this.lblAffiliateIds.Name = "lblAffiliateIds";
            this.lblAffiliateIds.Size = new Size(328, 16);
            this.lblAffiliateIds.TabIndex = 15;
            this.lblAffiliateIds.Text = "Affiliate IDs — clone only these (blank = all). Clone only.";
            // 
            // cbContinueOnError
            // 
            this.cbContinueOnError.AutoSize = true;
            this.cbContinueOnError.Location = new Point(340, 133);
            this.cbContinueOnError.Name = "cbContinueOnError";
            this.cbContinueOnError.Size = new Size(345, 20);
            this.cbContinueOnError.TabIndex = 17;
            this.cbContinueOnError.Text = "Continue on error (per-section commit, skip, stop at 30)";
            this.cbContinueOnError.UseVisualStyleBackColor = true;
            // 
            // cbNotify
            // 
            this.cbNotify.AutoSize = true;
            this.cbNotify.Location = new Point(340, 107);
            this.cbNotify.Name = "cbNotify";
            this.cbNotify.Size = new Size(327, 20);
            this.cbNotify.TabIndex = 14;
            this.cbNotify.Text = "Pushover updates (start / end / errors / every 5 min)";
            this.cbNotify.UseVisualStyleBackColor = true;
            // 
            // cbForceRemove
            // 
            this.cbForceRemove.AutoSize = true;
            this.cbForceRemove.ForeColor = Color.FromArgb(192, 0, 0);
            this.cbForceRemove.Location = new Point(14, 278);
            this.cbForceRemove.Name = "cbForceRemove";
            this.cbForceRemove.Size = new Size(293, 20);
            this.cbForceRemove.TabIndex = 13;
            this.cbForceRemove.Text = "Force remove (ignore the 'not a clone' check)";
            this.cbForceRemove.UseVisualStyleBackColor = true;
            this.cbForceRemove.Visible = false;
            // 
            // btnVerifyToCompany
            // 
            this.btnVerifyToCompany.Location = new Point(290, 32);
            this.btnVerifyToCompany.Name = "btnVerifyToCompany";
            this.btnVerifyToCompany.Size = new Size(160, 26);
            this.btnVerifyToCompany.TabIndex = 12;
            this.btnVerifyToCompany.Text = "Verify To Company";
            this.btnVerifyToCompany.UseVisualStyleBackColor = true;
            this.btnVerifyToCompany.Click += new EventHandler(this.btnVerifyToCompany_Click);
            // 
            // btnOpenLogFolder
            // 
            this.btnOpenLogFolder.Location = new Point(244, 240);
            this.btnOpenLogFolder.Name = "btnOpenLogFolder";
            this.btnOpenLogFolder.Size = new Size(160, 32);
            this.btnOpenLogFolder.TabIndex = 11;
            this.btnOpenLogFolder.Text = "Open Log Folder";
            this.btnOpenLogFolder.UseVisualStyleBackColor = true;
            this.btnOpenLogFolder.Click += new EventHandler(this.btnOpenLogFolder_Click);
            // 
            // btnRemoveClone
            // 
            this.btnRemoveClone.ForeColor = Color.FromArgb(192, 0, 0);
            this.btnRemoveClone.Location = new Point(14, 240);
            this.btnRemoveClone.Name = "btnRemoveClone";
            this.btnRemoveClone.Size = new Size(220, 32);
            this.btnRemoveClone.TabIndex = 10;
            this.btnRemoveClone.Text = "Remove Cloned Company";
            this.btnRemoveClone.UseVisualStyleBackColor = true;
            this.btnRemoveClone.Click += new EventHandler(this.btnRemoveClone_Click);
            // 
            // cbDryRun
            // 
            this.cbDryRun.AutoSize = true;
            this.cbDryRun.Location = new Point(340, 81);
            this.cbDryRun.Name = "cbDryRun";
            this.cbDryRun.Size = new Size(289, 20);
            this.cbDryRun.TabIndex = 9;
            this.cbDryRun.Text = "Dry run (validate and roll back, save nothing)";
            this.cbDryRun.UseVisualStyleBackColor = true;
            // 
            // lblCloneNote
            // 
            this.lblCloneNote.AutoSize = true;
            this.lblCloneNote.ForeColor = Color.Gray;
            this.lblCloneNote.Location = new Point(14, 320);
            this.lblCloneNote.Name = "lblCloneNote";
            this.lblCloneNote.Size = new Size(919, 16);
            this.lblCloneNote.TabIndex = 8;
            this.lblCloneNote.Text = "Clones an entire company into the target by source CompanyID. Affiliates are created dynamically. The target company should already exist and be empty.";
            // 
            // lblCloneProgress
            // 
            this.lblCloneProgress.AutoSize = true;
            this.lblCloneProgress.Location = new Point(14, 150);
            this.lblCloneProgress.Name = "lblCloneProgress";
            this.lblCloneProgress.Size = new Size(0, 16);
            this.lblCloneProgress.TabIndex = 7;
            this.lblCloneProgress.Visible = false;
            // 
            // progressBarCloneCompany
            // 
            this.progressBarCloneCompany.Location = new Point(17, 211);
            this.progressBarCloneCompany.Name = "progressBarCloneCompany";
            this.progressBarCloneCompany.Size = new Size(387, 23);
            this.progressBarCloneCompany.TabIndex = 6;
            this.progressBarCloneCompany.Visible = false;
            // 
            // btnCancelClone
            // 
            this.btnCancelClone.Location = new Point(224, 76);
            this.btnCancelClone.Name = "btnCancelClone";
            this.btnCancelClone.Size = new Size(100, 30);
            this.btnCancelClone.TabIndex = 5;
            this.btnCancelClone.Text = "Cancel";
            this.btnCancelClone.UseVisualStyleBackColor = true;
            this.btnCancelClone.Visible = false;
            this.btnCancelClone.Click += new EventHandler(this.btnCancelClone_Click);
            // 
            // btnCloneCompany
            // 
            this.btnCloneCompany.Location = new Point(14, 75);
            this.btnCloneCompany.Name = "btnCloneCompany";
            this.btnCloneCompany.Size = new Size(200, 32);
            this.btnCloneCompany.TabIndex = 4;
            this.btnCloneCompany.Text = "Clone Company";
            this.btnCloneCompany.UseVisualStyleBackColor = true;
            this.btnCloneCompany.Click += new EventHandler(this.btnCloneCompany_Click);
            // 
            // tbCloneToCompanyID
            // 
            this.tbCloneToCompanyID.Location = new Point(160, 35);
            this.tbCloneToCompanyID.Name = "tbCloneToCompanyID";
            this.tbCloneToCompanyID.Size = new Size(120, 22);
            this.tbCloneToCompanyID.TabIndex = 3;
            this.tbCloneToCompanyID.Text = "274";
            // 
            // lblCloneTo
            // 
            this.lblCloneTo.AutoSize = true;
            this.lblCloneTo.Location = new Point(160, 16);
            this.lblCloneTo.Name = "lblCloneTo";
            this.lblCloneTo.Size = new Size(98, 16);
            this.lblCloneTo.TabIndex = 2;
            this.lblCloneTo.Text = "To CompanyID";
            // 
            // tbCloneFromCompanyID
            // 
            this.tbCloneFromCompanyID.Location = new Point(14, 35);
            this.tbCloneFromCompanyID.Name = "tbCloneFromCompanyID";
            this.tbCloneFromCompanyID.Size = new Size(120, 22);
            this.tbCloneFromCompanyID.TabIndex = 1;
            this.tbCloneFromCompanyID.Text = "1";
            // 
            // lblCloneFrom
            // 
            this.lblCloneFrom.AutoSize = true;
            this.lblCloneFrom.Location = new Point(14, 16);
            this.lblCloneFrom.Name = "lblCloneFrom";
            this.lblCloneFrom.Size = new Size(112, 16);
            this.lblCloneFrom.TabIndex = 0;
            this.lblCloneFrom.Text = "From CompanyID";
            // 
            // lblCloneClientID
            // 
            this.lblCloneClientID.AutoSize = true;
            this.lblCloneClientID.Location = new Point(460, 16);
            this.lblCloneClientID.Name = "lblCloneClientID";
            this.lblCloneClientID.Size = new Size(150, 16);
            this.lblCloneClientID.TabIndex = 18;
            this.lblCloneClientID.Text = "Clients: paste list on the Input tab (one per row)";
            // 
            // tbCloneClientID
            // 
            this.tbCloneClientID.Location = new Point(460, 35);
            this.tbCloneClientID.Name = "tbCloneClientID";
            this.tbCloneClientID.Size = new Size(110, 22);
            this.tbCloneClientID.TabIndex = 19;
            this.tbCloneClientID.Visible = false;
            // 
            // btnCloneClient
            // 
            this.btnCloneClient.Location = new Point(460, 31);
            this.btnCloneClient.Name = "btnCloneClient";
            this.btnCloneClient.Size = new Size(120, 28);
            this.btnCloneClient.TabIndex = 20;
            this.btnCloneClient.Text = "Clone Clients";
            this.btnCloneClient.UseVisualStyleBackColor = true;
            this.btnCloneClient.Click += new EventHandler(this.btnCloneClient_Click);
            // 
            // tpImportInterfaceResults
            // 
            this.tpImportInterfaceResults.Controls.Add(this.button1);
            this.tpImportInterfaceResults.Controls.Add(this.btnTemp);
            this.tpImportInterfaceResults.Controls.Add(this.btnImportInterfaceResults);
            this.tpImportInterfaceResults.Location = new Point(4, 34);
            this.tpImportInterfaceResults.Name = "tpImportInterfaceResults";
            this.tpImportInterfaceResults.Padding = new Padding(3);
            this.tpImportInterfaceResults.Size = new Size(1393, 685);
            this.tpImportInterfaceResults.TabIndex = 4;
            this.tpImportInterfaceResults.Text = "Import Interface Results";
            this.tpImportInterfaceResults.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Enabled = false;
            this.button1.Location = new Point(353, 6);
            this.button1.Name = "button1";
            this.button1.Size = new Size(180, 30);
            this.button1.TabIndex = 5;
            this.button1.Text = "Update Filters (Notes)";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // btnTemp
            // 
            this.btnTemp.Enabled = false;
            this.btnTemp.Location = new Point(192, 6);
            this.btnTemp.Name = "btnTemp";
            this.btnTemp.Size = new Size(155, 30);
            this.btnTemp.TabIndex = 4;
            this.btnTemp.Text = "Find Filter Prefixes";
            this.btnTemp.UseVisualStyleBackColor = true;
            this.btnTemp.Click += new EventHandler(this.btnTemp_Click);
            // 
            // btnImportInterfaceResults
            // 
            this.btnImportInterfaceResults.Location = new Point(6, 6);
            this.btnImportInterfaceResults.Name = "btnImportInterfaceResults";
            this.btnImportInterfaceResults.Size = new Size(180, 30);
            this.btnImportInterfaceResults.TabIndex = 3;
            this.btnImportInterfaceResults.Text = "Import Interface Results";
            this.btnImportInterfaceResults.UseVisualStyleBackColor = true;
            this.btnImportInterfaceResults.Click += new EventHandler(this.btnImportInterfaceResults_Click);
            // 
            // tpForms
            // 
            this.tpForms.Controls.Add(this.tbTokens);
            this.tpForms.Location = new Point(4, 34);
            this.tpForms.Name = "tpForms";
            this.tpForms.Padding = new Padding(3);
            this.tpForms.Size = new Size(1393, 685);
            this.tpForms.TabIndex = 5;
            this.tpForms.Text = "Form Tokens";
            this.tpForms.UseVisualStyleBackColor = true;
            // 
            // tbTokens
            // 
            this.tbTokens.Dock = DockStyle.Fill;
            this.tbTokens.Location = new Point(3, 3);
            this.tbTokens.Multiline = true;
            this.tbTokens.Name = "tbTokens";
            this.tbTokens.ScrollBars = ScrollBars.Vertical;
            this.tbTokens.Size = new Size(1387, 679);
            this.tbTokens.TabIndex = 5;
            this.tbTokens.Text = resources.GetString("tbTokens.Text");
            // 
            // tpFormBuilder
            // 
            this.tpFormBuilder.Controls.Add(this.btnCreateForm);
            this.tpFormBuilder.Controls.Add(this.label8);
            this.tpFormBuilder.Controls.Add(this.label7);
            this.tpFormBuilder.Controls.Add(this.tbFormBuilderOutput);
            this.tpFormBuilder.Controls.Add(this.btnTransformInput);
            this.tpFormBuilder.Controls.Add(this.label6);
            this.tpFormBuilder.Controls.Add(this.tbFormBuilderInput);
            this.tpFormBuilder.Location = new Point(4, 34);
            this.tpFormBuilder.Name = "tpFormBuilder";
            this.tpFormBuilder.Size = new Size(1393, 685);
            this.tpFormBuilder.TabIndex = 9;
            this.tpFormBuilder.Text = "Form Builder";
            this.tpFormBuilder.UseVisualStyleBackColor = true;
            // 
            // btnCreateForm
            // 
            this.btnCreateForm.Location = new Point(100, 258);
            this.btnCreateForm.Name = "btnCreateForm";
            this.btnCreateForm.Size = new Size(104, 30);
            this.btnCreateForm.TabIndex = 9;
            this.btnCreateForm.Text = "Create Form";
            this.btnCreateForm.UseVisualStyleBackColor = true;
            this.btnCreateForm.Click += new EventHandler(this.btnCreateForm_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(210, 258);
            this.label8.Name = "label8";
            this.label8.Size = new Size(523, 16);
            this.label8.TabIndex = 8;
            this.label8.Text = "Note: Title Case will be applied ignoring commin 1,2,3 letter words like a, of, and, the etc.";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(3, 334);
            this.label7.Name = "label7";
            this.label7.Size = new Size(45, 16);
            this.label7.TabIndex = 7;
            this.label7.Text = "Output";
            // 
            // tbFormBuilderOutput
            // 
            this.tbFormBuilderOutput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbFormBuilderOutput.Location = new Point(6, 353);
            this.tbFormBuilderOutput.Multiline = true;
            this.tbFormBuilderOutput.Name = "tbFormBuilderOutput";
            this.tbFormBuilderOutput.ScrollBars = ScrollBars.Vertical;
            this.tbFormBuilderOutput.Size = new Size(1381, 186);
            this.tbFormBuilderOutput.TabIndex = 6;
            // 
            // btnTransformInput
            // 
            this.btnTransformInput.Location = new Point(6, 258);
            this.btnTransformInput.Name = "btnTransformInput";
            this.btnTransformInput.Size = new Size(88, 30);
            this.btnTransformInput.TabIndex = 5;
            this.btnTransformInput.Text = "Transform";
            this.btnTransformInput.UseVisualStyleBackColor = true;
            this.btnTransformInput.Click += new EventHandler(this.btnTransformInput_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(3, 9);
            this.label6.Name = "label6";
            this.label6.Size = new Size(769, 16);
            this.label6.TabIndex = 4;
            this.label6.Text = "Description <TAB> Code <TAB> Sub1 <TAB> Sub2 <TAB> Sub3 <TAB> Sub4... (Subs consists of a Description <COMMA> Code)";
            // 
            // tbFormBuilderInput
            // 
            this.tbFormBuilderInput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbFormBuilderInput.Location = new Point(6, 28);
            this.tbFormBuilderInput.Multiline = true;
            this.tbFormBuilderInput.Name = "tbFormBuilderInput";
            this.tbFormBuilderInput.ScrollBars = ScrollBars.Vertical;
            this.tbFormBuilderInput.Size = new Size(1381, 224);
            this.tbFormBuilderInput.TabIndex = 3;
            this.tbFormBuilderInput.Text = resources.GetString("tbFormBuilderInput.Text");
            // 
            // tpSyncDNNUsers
            // 
            this.tpSyncDNNUsers.Controls.Add(this.btnSyncDNN);
            this.tpSyncDNNUsers.Location = new Point(4, 34);
            this.tpSyncDNNUsers.Name = "tpSyncDNNUsers";
            this.tpSyncDNNUsers.Padding = new Padding(3);
            this.tpSyncDNNUsers.Size = new Size(1393, 685);
            this.tpSyncDNNUsers.TabIndex = 6;
            this.tpSyncDNNUsers.Text = "Sync DNN Users";
            this.tpSyncDNNUsers.UseVisualStyleBackColor = true;
            // 
            // btnSyncDNN
            // 
            this.btnSyncDNN.Location = new Point(6, 6);
            this.btnSyncDNN.Name = "btnSyncDNN";
            this.btnSyncDNN.Size = new Size(258, 23);
            this.btnSyncDNN.TabIndex = 0;
            this.btnSyncDNN.Text = "Create Brimemex user base from DNN";
            this.btnSyncDNN.UseVisualStyleBackColor = true;
            this.btnSyncDNN.Click += new EventHandler(this.btnSyncDNN_Click);
            // 
            // tpSybevan
            // 
            this.tpSybevan.Controls.Add(this.lblSybevan);
            this.tpSybevan.Controls.Add(this.btnLoQCalcs);
            this.tpSybevan.Controls.Add(this.btnSybevanICP);
            this.tpSybevan.Location = new Point(4, 34);
            this.tpSybevan.Name = "tpSybevan";
            this.tpSybevan.Padding = new Padding(3);
            this.tpSybevan.Size = new Size(1393, 685);
            this.tpSybevan.TabIndex = 7;
            this.tpSybevan.Text = "Sybevan";
            this.tpSybevan.UseVisualStyleBackColor = true;
            // 
            // lblSybevan
            // 
            this.lblSybevan.AutoSize = true;
            this.lblSybevan.Location = new Point(192, 13);
            this.lblSybevan.Name = "lblSybevan";
            this.lblSybevan.Size = new Size(16, 16);
            this.lblSybevan.TabIndex = 6;
            this.lblSybevan.Text = "...";
            // 
            // btnLoQCalcs
            // 
            this.btnLoQCalcs.Location = new Point(6, 42);
            this.btnLoQCalcs.Name = "btnLoQCalcs";
            this.btnLoQCalcs.Size = new Size(180, 30);
            this.btnLoQCalcs.TabIndex = 5;
            this.btnLoQCalcs.Text = "Update LoQ calculations";
            this.btnLoQCalcs.UseVisualStyleBackColor = true;
            this.btnLoQCalcs.Click += new EventHandler(this.btnLoQCalcs_Click);
            // 
            // btnSybevanICP
            // 
            this.btnSybevanICP.Location = new Point(6, 6);
            this.btnSybevanICP.Name = "btnSybevanICP";
            this.btnSybevanICP.Size = new Size(180, 30);
            this.btnSybevanICP.TabIndex = 4;
            this.btnSybevanICP.Text = "Fix ICP";
            this.btnSybevanICP.UseVisualStyleBackColor = true;
            this.btnSybevanICP.Click += new EventHandler(this.btnSybevanICP_Click);
            // 
            // tpHD
            // 
            this.tpHD.Controls.Add(this.tbSchoolCode);
            this.tpHD.Controls.Add(this.label13);
            this.tpHD.Controls.Add(this.tbClientID);
            this.tpHD.Controls.Add(this.label12);
            this.tpHD.Controls.Add(this.tbHDToDate);
            this.tpHD.Controls.Add(this.label11);
            this.tpHD.Controls.Add(this.tbHDFromDate);
            this.tpHD.Controls.Add(this.label10);
            this.tpHD.Controls.Add(this.lblHD);
            this.tpHD.Controls.Add(this.btnSerialise);
            this.tpHD.Location = new Point(4, 34);
            this.tpHD.Name = "tpHD";
            this.tpHD.Size = new Size(1393, 685);
            this.tpHD.TabIndex = 8;
            this.tpHD.Text = "HD Assessments";
            this.tpHD.UseVisualStyleBackColor = true;
            // 
            // tbSchoolCode
            // 
            this.tbSchoolCode.Location = new Point(12, 168);
            this.tbSchoolCode.Name = "tbSchoolCode";
            this.tbSchoolCode.Size = new Size(180, 22);
            this.tbSchoolCode.TabIndex = 15;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(9, 149);
            this.label13.Name = "label13";
            this.label13.Size = new Size(219, 16);
            this.label13.TabIndex = 14;
            this.label13.Text = "School Code (Ralnofen = E, DORRABEX = '')";
            // 
            // tbClientID
            // 
            this.tbClientID.Location = new Point(12, 121);
            this.tbClientID.Name = "tbClientID";
            this.tbClientID.Size = new Size(180, 22);
            this.tbClientID.TabIndex = 13;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new Point(9, 102);
            this.label12.Name = "label12";
            this.label12.Size = new Size(245, 16);
            this.label12.TabIndex = 12;
            this.label12.Text = "Client ID (11168 = DORRABEX ;11169 = Ralnofen)";
            // 
            // tbHDToDate
            // 
            this.tbHDToDate.Location = new Point(222, 77);
            this.tbHDToDate.Name = "tbHDToDate";
            this.tbHDToDate.Size = new Size(180, 22);
            this.tbHDToDate.TabIndex = 11;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(198, 83);
            this.label11.Name = "label11";
            this.label11.Size = new Size(18, 16);
            this.label11.TabIndex = 10;
            this.label11.Text = "to";
            // 
            // tbHDFromDate
            // 
            this.tbHDFromDate.Location = new Point(12, 77);
            this.tbHDFromDate.Name = "tbHDFromDate";
            this.tbHDFromDate.Size = new Size(180, 22);
            this.tbHDFromDate.TabIndex = 9;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(9, 58);
            this.label10.Name = "label10";
            this.label10.Size = new Size(80, 16);
            this.label10.TabIndex = 8;
            this.label10.Text = "Date Range";
            // 
            // lblHD
            // 
            this.lblHD.AutoSize = true;
            this.lblHD.Location = new Point(198, 20);
            this.lblHD.Name = "lblHD";
            this.lblHD.Size = new Size(16, 16);
            this.lblHD.TabIndex = 7;
            this.lblHD.Text = "...";
            // 
            // btnSerialise
            // 
            this.btnSerialise.Location = new Point(12, 13);
            this.btnSerialise.Name = "btnSerialise";
            this.btnSerialise.Size = new Size(180, 30);
            this.btnSerialise.TabIndex = 5;
            this.btnSerialise.Text = "Export Forms - Serialise";
            this.btnSerialise.UseVisualStyleBackColor = true;
            this.btnSerialise.Click += new EventHandler(this.btnSerialise_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.controlsToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(1401, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // controlsToolStripMenuItem
            // 
            this.controlsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.coverLettersWIPToolStripMenuItem});
            this.controlsToolStripMenuItem.Name = "controlsToolStripMenuItem";
            this.controlsToolStripMenuItem.Size = new Size(64, 20);
            this.controlsToolStripMenuItem.Text = "&Controls";
            // 
            // coverLettersWIPToolStripMenuItem
            // 
            this.coverLettersWIPToolStripMenuItem.Name = "coverLettersWIPToolStripMenuItem";
            this.coverLettersWIPToolStripMenuItem.Size = new Size(167, 22);
            this.coverLettersWIPToolStripMenuItem.Text = "Cover Letters WIP";
            this.coverLettersWIPToolStripMenuItem.Click += new EventHandler(this.coverLettersWIPToolStripMenuItem_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(61, 4);
            // 
            // btnCopyMissingInvoices
            // 
            this.btnCopyMissingInvoices.Location = new Point(17, 352);
            this.btnCopyMissingInvoices.Name = "btnCopyMissingInvoices";
            this.btnCopyMissingInvoices.Size = new Size(200, 32);
            this.btnCopyMissingInvoices.TabIndex = 18;
            this.btnCopyMissingInvoices.Text = "Clone missing Invoices";
            this.btnCopyMissingInvoices.UseVisualStyleBackColor = true;
            this.btnCopyMissingInvoices.Click += new EventHandler(this.btnCopyMissingInvoices_Click);
            // 
            // btnCopyMissingTemplates
            // 
            this.btnCopyMissingTemplates.Location = new Point(17, 392);
            this.btnCopyMissingTemplates.Name = "btnCopyMissingTemplates";
            this.btnCopyMissingTemplates.Size = new Size(200, 32);
            this.btnCopyMissingTemplates.TabIndex = 21;
            this.btnCopyMissingTemplates.Text = "Clone missing Templates";
            this.btnCopyMissingTemplates.UseVisualStyleBackColor = true;
            this.btnCopyMissingTemplates.Click += new EventHandler(this.btnCopyMissingTemplates_Click);
            // 
            // btnReactivateTemplates
            // 
            this.btnReactivateTemplates.Location = new Point(17, 432);
            this.btnReactivateTemplates.Name = "btnReactivateTemplates";
            this.btnReactivateTemplates.Size = new Size(200, 32);
            this.btnReactivateTemplates.TabIndex = 24;
            this.btnReactivateTemplates.Text = "Reactivate matching Templates";
            this.btnReactivateTemplates.UseVisualStyleBackColor = true;
            this.btnReactivateTemplates.Click += new EventHandler(this.btnReactivateTemplates_Click);
            // 
            // cmbTemplateLanguage
            // 
            this.cmbTemplateLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTemplateLanguage.FormattingEnabled = true;
            this.cmbTemplateLanguage.Location = new Point(370, 396);
            this.cmbTemplateLanguage.Name = "cmbTemplateLanguage";
            this.cmbTemplateLanguage.Size = new Size(180, 24);
            this.cmbTemplateLanguage.TabIndex = 22;
            // 
            // lblTemplateLanguage
            // 
            this.lblTemplateLanguage.AutoSize = true;
            this.lblTemplateLanguage.Location = new Point(235, 399);
            this.lblTemplateLanguage.Name = "lblTemplateLanguage";
            this.lblTemplateLanguage.Size = new Size(120, 16);
            this.lblTemplateLanguage.TabIndex = 23;
            this.lblTemplateLanguage.Text = "Template language";
            // 
            // tbDaysToLookBack
            // 
            this.tbDaysToLookBack.Location = new Point(370, 357);
            this.tbDaysToLookBack.Name = "tbDaysToLookBack";
            this.tbDaysToLookBack.Size = new Size(60, 22);
            this.tbDaysToLookBack.TabIndex = 19;
            this.tbDaysToLookBack.Text = "21";
            // 
            // lblDaysToLookBack
            // 
            this.lblDaysToLookBack.AutoSize = true;
            this.lblDaysToLookBack.Location = new Point(235, 360);
            this.lblDaysToLookBack.Name = "lblDaysToLookBack";
            this.lblDaysToLookBack.Size = new Size(120, 16);
            this.lblDaysToLookBack.TabIndex = 20;
            this.lblDaysToLookBack.Text = "Days to look back";
            // 
            // Tools
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tcMain);
            this.Controls.Add(this.menuStrip1);
            this.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Margin = new Padding(4);
            this.Name = "Tools";
            this.Size = new Size(1401, 747);
            this.Load += new EventHandler(this.Tools_Load);
            this.tcMain.ResumeLayout(false);
            this.tpInput.ResumeLayout(false);
            this.tpInput.PerformLayout();
            this.tpOutput.ResumeLayout(false);
            this.tpOutput.PerformLayout();
            this.tpDropdownDictionary.ResumeLayout(false);
            this.tpDropdownDictionary.PerformLayout();
            this.tpCopyCompany.ResumeLayout(false);
            this.tpCopyCompany.PerformLayout();
            this.tpCompanyClone.ResumeLayout(false);
            this.tpCompanyClone.PerformLayout();
            this.tpImportInterfaceResults.ResumeLayout(false);
            this.tpForms.ResumeLayout(false);
            this.tpForms.PerformLayout();
            this.tpFormBuilder.ResumeLayout(false);
            this.tpFormBuilder.PerformLayout();
            this.tpSyncDNNUsers.ResumeLayout(false);
            this.tpSybevan.ResumeLayout(false);
            this.tpSybevan.PerformLayout();
            this.tpHD.ResumeLayout(false);
            this.tpHD.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

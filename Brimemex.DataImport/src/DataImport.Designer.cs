namespace Brimemex.DataImport.Forms
{
    partial class DataImport
    {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gbMain = new System.Windows.Forms.GroupBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpFenmerio = new System.Windows.Forms.TabPage();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.tpLog = new System.Windows.Forms.TabPage();
            this.tpDataCleaning = new System.Windows.Forms.TabPage();
            this.btnImportSkuld = new System.Windows.Forms.Button();
            this.btnImportBullOwners = new System.Windows.Forms.Button();
            this.btnImportEienaar = new System.Windows.Forms.Button();
            this.btnDeleteImportedTransactions = new System.Windows.Forms.Button();
            this.btnDeleteImportedInvoices = new System.Windows.Forms.Button();
            this.btnDeleteAgeAnalysis = new System.Windows.Forms.Button();
            this.btnDeleteSubjects = new System.Windows.Forms.Button();
            this.btnDeleteStraws = new System.Windows.Forms.Button();
            this.btnDeleteBreeds = new System.Windows.Forms.Button();
            this.btnDeleteStrawMovements = new System.Windows.Forms.Button();
            this.btnDeleteNotes = new System.Windows.Forms.Button();
            this.btnDeleteSubjectMovements = new System.Windows.Forms.Button();
            this.btnResetBatchGUID = new System.Windows.Forms.Button();
            this.btnIndex = new System.Windows.Forms.Button();
            this.btnFenmerioCycle = new System.Windows.Forms.Button();
            this.btnImportStrawsBulls = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.btnBullRecon = new System.Windows.Forms.Button();
            this.btnAltaro = new System.Windows.Forms.Button();
            this.btnCreateTransactionGroups = new System.Windows.Forms.Button();
            this.btnCreateTransactionGroupsArchive = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.btnImportCSV = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.btnImportClients = new System.Windows.Forms.Button();
            this.btnAddStorage = new System.Windows.Forms.Button();
            this.btnDeleteStorage = new System.Windows.Forms.Button();
            this.lblFenmerioFeedback = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tbTriggerCode = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.dtStorageTransactionDate = new System.Windows.Forms.DateTimePicker();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.tbLog = new System.Windows.Forms.TextBox();
            this.ofdCSV = new System.Windows.Forms.OpenFileDialog();
            this.gbMain.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tpFenmerio.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tpDataCleaning.SuspendLayout();
            this.tpLog.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbMain
            // 
            this.gbMain.Controls.Add(this.tabControl1);
            this.gbMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbMain.Name = "gbMain";
            this.gbMain.Text = "Data Import";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tpFenmerio);
            this.tabControl1.Controls.Add(this.tpGeneral);
            this.tabControl1.Controls.Add(this.tpDataCleaning);
            this.tabControl1.Controls.Add(this.tpLog);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            // 
            // tpFenmerio
            // 
            this.tpFenmerio.Controls.Add(this.btnFenmerioCycle);
            this.tpFenmerio.Controls.Add(this.btnImportStrawsBulls);
            this.tpFenmerio.Controls.Add(this.button2);
            this.tpFenmerio.Controls.Add(this.button4);
            this.tpFenmerio.Controls.Add(this.button1);
            this.tpFenmerio.Controls.Add(this.btnBullRecon);
            this.tpFenmerio.Controls.Add(this.btnAltaro);
            this.tpFenmerio.Controls.Add(this.btnCreateTransactionGroups);
            this.tpFenmerio.Controls.Add(this.btnCreateTransactionGroupsArchive);
            this.tpFenmerio.Controls.Add(this.button5);
            this.tpFenmerio.Controls.Add(this.btnImportSkuld);
            this.tpFenmerio.Controls.Add(this.btnImportBullOwners);
            this.tpFenmerio.Controls.Add(this.btnImportEienaar);
            this.tpFenmerio.Controls.Add(this.lblFenmerioFeedback);
            this.tpFenmerio.Controls.Add(this.label1);
            this.tpFenmerio.Controls.Add(this.tbTriggerCode);
            this.tpFenmerio.Name = "tpFenmerio";
            this.tpFenmerio.Padding = new System.Windows.Forms.Padding(3);
            this.tpFenmerio.Text = "Fenmerio";
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.btnImportCSV);
            this.tpGeneral.Controls.Add(this.button3);
            this.tpGeneral.Controls.Add(this.btnImportClients);
            this.tpGeneral.Controls.Add(this.btnAddStorage);
            this.tpGeneral.Controls.Add(this.btnDeleteStorage);
            this.tpGeneral.Controls.Add(this.label2);
            this.tpGeneral.Controls.Add(this.dtStorageTransactionDate);
            this.tpGeneral.Controls.Add(this.textBox1);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Text = "General";
            // 
            // tpDataCleaning
            // 
            this.tpDataCleaning.Controls.Add(this.btnDeleteImportedTransactions);
            this.tpDataCleaning.Controls.Add(this.btnDeleteImportedInvoices);
            this.tpDataCleaning.Controls.Add(this.btnDeleteAgeAnalysis);
            this.tpDataCleaning.Controls.Add(this.btnDeleteSubjects);
            this.tpDataCleaning.Controls.Add(this.btnDeleteStraws);
            this.tpDataCleaning.Controls.Add(this.btnDeleteBreeds);
            this.tpDataCleaning.Controls.Add(this.btnDeleteStrawMovements);
            this.tpDataCleaning.Controls.Add(this.btnDeleteNotes);
            this.tpDataCleaning.Controls.Add(this.btnDeleteSubjectMovements);
            this.tpDataCleaning.Controls.Add(this.btnResetBatchGUID);
            this.tpDataCleaning.Controls.Add(this.btnIndex);
            this.tpDataCleaning.Name = "tpDataCleaning";
            this.tpDataCleaning.Padding = new System.Windows.Forms.Padding(3);
            this.tpDataCleaning.Text = "Data Cleaning";
            // 
            // tpLog
            // 
            this.tpLog.Controls.Add(this.tbLog);
            this.tpLog.Name = "tpLog";
            this.tpLog.Padding = new System.Windows.Forms.Padding(3);
            this.tpLog.Text = "Log";
            // 
            // btnFenmerioCycle
            // 
            this.btnFenmerioCycle.Location = new System.Drawing.Point(12, 12);
            this.btnFenmerioCycle.Name = "btnFenmerioCycle";
            this.btnFenmerioCycle.Size = new System.Drawing.Size(210, 30);
            this.btnFenmerioCycle.Text = "Fenmerio Invoices && Transactions";
            this.btnFenmerioCycle.Click += new System.EventHandler(this.btnFenmerioCycle_Click);
            // 
            // btnImportStrawsBulls
            // 
            this.btnImportStrawsBulls.Location = new System.Drawing.Point(12, 48);
            this.btnImportStrawsBulls.Name = "btnImportStrawsBulls";
            this.btnImportStrawsBulls.Size = new System.Drawing.Size(210, 30);
            this.btnImportStrawsBulls.Text = "Import Bulls, Straws && Notes";
            this.btnImportStrawsBulls.Click += new System.EventHandler(this.btnImportStrawsBulls_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(12, 84);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(210, 30);
            this.button2.Text = "Full Fenmerio Import";
            this.button2.Click += new System.EventHandler(this.button2_Click_1);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(12, 120);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(210, 30);
            this.button4.Text = "Import Straw Notes";
            this.button4.Click += new System.EventHandler(this.button4_Click_1);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(12, 156);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(210, 30);
            this.button1.Text = "Import Billable Items";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnBullRecon
            // 
            this.btnBullRecon.Location = new System.Drawing.Point(12, 192);
            this.btnBullRecon.Name = "btnBullRecon";
            this.btnBullRecon.Size = new System.Drawing.Size(210, 30);
            this.btnBullRecon.Text = "Bull Recon";
            this.btnBullRecon.Click += new System.EventHandler(this.btnBullRecon_Click);
            // 
            // btnAltaro
            // 
            this.btnAltaro.Location = new System.Drawing.Point(12, 228);
            this.btnAltaro.Name = "btnAltaro";
            this.btnAltaro.Size = new System.Drawing.Size(210, 30);
            this.btnAltaro.Text = "Altaro";
            this.btnAltaro.Click += new System.EventHandler(this.btnAltaro_Click);
            // 
            // btnCreateTransactionGroups
            // 
            this.btnCreateTransactionGroups.Location = new System.Drawing.Point(240, 12);
            this.btnCreateTransactionGroups.Name = "btnCreateTransactionGroups";
            this.btnCreateTransactionGroups.Size = new System.Drawing.Size(210, 30);
            this.btnCreateTransactionGroups.Text = "Archive Transaction Groups";
            this.btnCreateTransactionGroups.Click += new System.EventHandler(this.btnCreateTransactionGroups_Click);
            // 
            // btnCreateTransactionGroupsArchive
            // 
            this.btnCreateTransactionGroupsArchive.Location = new System.Drawing.Point(240, 48);
            this.btnCreateTransactionGroupsArchive.Name = "btnCreateTransactionGroupsArchive";
            this.btnCreateTransactionGroupsArchive.Size = new System.Drawing.Size(210, 30);
            this.btnCreateTransactionGroupsArchive.Text = "Create Transaction Groups";
            this.btnCreateTransactionGroupsArchive.Click += new System.EventHandler(this.btnCreateTransactionGroupsArchive_Click);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(240, 156);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(210, 30);
            this.button5.Text = "Import Travel Fees";
            this.button5.Click += new System.EventHandler(this.button5_Click_1);
            // 
            // btnImportSkuld
            // 
            this.btnImportSkuld.Location = new System.Drawing.Point(240, 192);
            this.btnImportSkuld.Name = "btnImportSkuld";
            this.btnImportSkuld.Size = new System.Drawing.Size(210, 30);
            this.btnImportSkuld.Text = "Import Skuld Invoices";
            this.btnImportSkuld.Click += new System.EventHandler(this.Button4_Click);
            // 
            // btnImportBullOwners
            // 
            this.btnImportBullOwners.Location = new System.Drawing.Point(240, 228);
            this.btnImportBullOwners.Name = "btnImportBullOwners";
            this.btnImportBullOwners.Size = new System.Drawing.Size(210, 30);
            this.btnImportBullOwners.Text = "Import Bulls from Owners";
            this.btnImportBullOwners.Click += new System.EventHandler(this.Button5_Click);
            // 
            // btnImportEienaar
            // 
            this.btnImportEienaar.Location = new System.Drawing.Point(240, 264);
            this.btnImportEienaar.Name = "btnImportEienaar";
            this.btnImportEienaar.Size = new System.Drawing.Size(210, 30);
            this.btnImportEienaar.Text = "Import Owners as Movements";
            this.btnImportEienaar.Click += new System.EventHandler(this.btnImportEienaar_Click);
            // 
            // btnDeleteImportedTransactions
            // 
            this.btnDeleteImportedTransactions.Location = new System.Drawing.Point(12, 12);
            this.btnDeleteImportedTransactions.Name = "btnDeleteImportedTransactions";
            this.btnDeleteImportedTransactions.Size = new System.Drawing.Size(210, 30);
            this.btnDeleteImportedTransactions.Text = "Delete Imported Transactions";
            this.btnDeleteImportedTransactions.Click += new System.EventHandler(this.btnDeleteImportedTransactions_Click);
            // 
            // btnDeleteImportedInvoices
            // 
            this.btnDeleteImportedInvoices.Location = new System.Drawing.Point(12, 48);
            this.btnDeleteImportedInvoices.Name = "btnDeleteImportedInvoices";
            this.btnDeleteImportedInvoices.Size = new System.Drawing.Size(210, 30);
            this.btnDeleteImportedInvoices.Text = "Delete Imported Invoices";
            this.btnDeleteImportedInvoices.Click += new System.EventHandler(this.btnDeleteImportedInvoices_Click);
            // 
            // btnDeleteAgeAnalysis
            // 
            this.btnDeleteAgeAnalysis.Location = new System.Drawing.Point(12, 84);
            this.btnDeleteAgeAnalysis.Name = "btnDeleteAgeAnalysis";
            this.btnDeleteAgeAnalysis.Size = new System.Drawing.Size(210, 30);
            this.btnDeleteAgeAnalysis.Text = "Delete Age Analysis";
            this.btnDeleteAgeAnalysis.Click += new System.EventHandler(this.btnDeleteAgeAnalysis_Click);
            // 
            // btnDeleteSubjects
            // 
            this.btnDeleteSubjects.Location = new System.Drawing.Point(12, 120);
            this.btnDeleteSubjects.Name = "btnDeleteSubjects";
            this.btnDeleteSubjects.Size = new System.Drawing.Size(210, 30);
            this.btnDeleteSubjects.Text = "Delete Subjects";
            this.btnDeleteSubjects.Click += new System.EventHandler(this.btnDeleteSubjects_Click);
            // 
            // btnDeleteStraws
            // 
            this.btnDeleteStraws.Location = new System.Drawing.Point(12, 156);
            this.btnDeleteStraws.Name = "btnDeleteStraws";
            this.btnDeleteStraws.Size = new System.Drawing.Size(210, 30);
            this.btnDeleteStraws.Text = "Delete Straws";
            this.btnDeleteStraws.Click += new System.EventHandler(this.btnDeleteStraws_Click);
            // 
            // btnDeleteBreeds
            // 
            this.btnDeleteBreeds.Location = new System.Drawing.Point(12, 192);
            this.btnDeleteBreeds.Name = "btnDeleteBreeds";
            this.btnDeleteBreeds.Size = new System.Drawing.Size(210, 30);
            this.btnDeleteBreeds.Text = "Delete Breeds";
            this.btnDeleteBreeds.Click += new System.EventHandler(this.btnDeleteBreeds_Click);
            // 
            // btnDeleteStrawMovements
            // 
            this.btnDeleteStrawMovements.Location = new System.Drawing.Point(240, 12);
            this.btnDeleteStrawMovements.Name = "btnDeleteStrawMovements";
            this.btnDeleteStrawMovements.Size = new System.Drawing.Size(210, 30);
            this.btnDeleteStrawMovements.Text = "Delete Straw Movements";
            this.btnDeleteStrawMovements.Click += new System.EventHandler(this.btnDeleteStrawMovements_Click);
            // 
            // btnDeleteNotes
            // 
            this.btnDeleteNotes.Location = new System.Drawing.Point(240, 48);
            this.btnDeleteNotes.Name = "btnDeleteNotes";
            this.btnDeleteNotes.Size = new System.Drawing.Size(210, 30);
            this.btnDeleteNotes.Text = "Delete Notes";
            this.btnDeleteNotes.Click += new System.EventHandler(this.btnDeleteNotes_Click);
            // 
            // btnDeleteSubjectMovements
            // 
            this.btnDeleteSubjectMovements.Location = new System.Drawing.Point(240, 84);
            this.btnDeleteSubjectMovements.Name = "btnDeleteSubjectMovements";
            this.btnDeleteSubjectMovements.Size = new System.Drawing.Size(210, 30);
            this.btnDeleteSubjectMovements.Text = "Delete Subject Movements";
            this.btnDeleteSubjectMovements.Click += new System.EventHandler(this.button6_Click_1);
            // 
            // btnResetBatchGUID
            // 
            this.btnResetBatchGUID.Location = new System.Drawing.Point(240, 120);
            this.btnResetBatchGUID.Name = "btnResetBatchGUID";
            this.btnResetBatchGUID.Size = new System.Drawing.Size(210, 30);
            this.btnResetBatchGUID.Text = "Reset Fenmerio Batch GUIDs";
            this.btnResetBatchGUID.Click += new System.EventHandler(this.btnResetBatchGUID_Click);
            // 
            // btnIndex
            // 
            this.btnIndex.Location = new System.Drawing.Point(240, 156);
            this.btnIndex.Name = "btnIndex";
            this.btnIndex.Size = new System.Drawing.Size(210, 30);
            this.btnIndex.Text = "Index All Tables";
            this.btnIndex.Click += new System.EventHandler(this.btnIndex_Click);
            // 
            // btnImportCSV
            // 
            this.btnImportCSV.Location = new System.Drawing.Point(12, 12);
            this.btnImportCSV.Name = "btnImportCSV";
            this.btnImportCSV.Size = new System.Drawing.Size(210, 30);
            this.btnImportCSV.Text = "Import CSV Billable Items";
            this.btnImportCSV.Click += new System.EventHandler(this.btnImportCSV_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(12, 48);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(210, 30);
            this.button3.Text = "Hash Invoices";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // btnImportClients
            // 
            this.btnImportClients.Location = new System.Drawing.Point(12, 84);
            this.btnImportClients.Name = "btnImportClients";
            this.btnImportClients.Size = new System.Drawing.Size(210, 30);
            this.btnImportClients.Text = "Import Clients from Clipboard";
            this.btnImportClients.Click += new System.EventHandler(this.btnImportClients_Click);
            // 
            // btnAddStorage
            // 
            this.btnAddStorage.Location = new System.Drawing.Point(12, 176);
            this.btnAddStorage.Name = "btnAddStorage";
            this.btnAddStorage.Size = new System.Drawing.Size(210, 30);
            this.btnAddStorage.Text = "Add Storage Invoices";
            this.btnAddStorage.Click += new System.EventHandler(this.btnAddStorage_Click);
            // 
            // btnDeleteStorage
            // 
            this.btnDeleteStorage.Location = new System.Drawing.Point(12, 212);
            this.btnDeleteStorage.Name = "btnDeleteStorage";
            this.btnDeleteStorage.Size = new System.Drawing.Size(210, 30);
            this.btnDeleteStorage.Text = "Delete Storage Invoices";
            this.btnDeleteStorage.Click += new System.EventHandler(this.btnDeleteStorage_Click);
            // 
            // lblFenmerioFeedback
            // 
            this.lblFenmerioFeedback.Location = new System.Drawing.Point(240, 88);
            this.lblFenmerioFeedback.Name = "lblFenmerioFeedback";
            this.lblFenmerioFeedback.AutoSize = true;
            this.lblFenmerioFeedback.Text = "";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(240, 112);
            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.Text = "Trigger Code";
            // 
            // tbTriggerCode
            // 
            this.tbTriggerCode.Location = new System.Drawing.Point(240, 130);
            this.tbTriggerCode.Name = "tbTriggerCode";
            this.tbTriggerCode.Size = new System.Drawing.Size(210, 20);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 124);
            this.label2.Name = "label2";
            this.label2.AutoSize = true;
            this.label2.Text = "Storage Transaction Date";
            // 
            // dtStorageTransactionDate
            // 
            this.dtStorageTransactionDate.Location = new System.Drawing.Point(12, 144);
            this.dtStorageTransactionDate.Name = "dtStorageTransactionDate";
            this.dtStorageTransactionDate.Size = new System.Drawing.Size(210, 20);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(240, 12);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(210, 20);
            // 
            // tbLog
            // 
            this.tbLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbLog.Multiline = true;
            this.tbLog.Name = "tbLog";
            this.tbLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            // 
            // ofdCSV
            // 
            this.ofdCSV.Filter = "CSV files|*.csv;*.txt|All files|*.*";
            // 
            // DataImport
            // 
            this.ClientSize = new System.Drawing.Size(500, 380);
            this.Controls.Add(this.gbMain);
            this.Name = "DataImport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DataImport";
            this.Load += new System.EventHandler(this.DataImport_Load);
            this.tpFenmerio.ResumeLayout(false);
            this.tpFenmerio.PerformLayout();
            this.tpGeneral.ResumeLayout(false);
            this.tpGeneral.PerformLayout();
            this.tpDataCleaning.ResumeLayout(false);
            this.tpLog.ResumeLayout(false);
            this.tpLog.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.gbMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TabPage tpDataCleaning;
        private System.Windows.Forms.Button btnImportSkuld;
        private System.Windows.Forms.Button btnImportBullOwners;
        private System.Windows.Forms.Button btnImportEienaar;
        private System.Windows.Forms.Button btnDeleteImportedTransactions;
        private System.Windows.Forms.Button btnDeleteImportedInvoices;
        private System.Windows.Forms.Button btnDeleteAgeAnalysis;
        private System.Windows.Forms.Button btnDeleteSubjects;
        private System.Windows.Forms.Button btnDeleteStraws;
        private System.Windows.Forms.Button btnDeleteBreeds;
        private System.Windows.Forms.Button btnDeleteStrawMovements;
        private System.Windows.Forms.Button btnDeleteNotes;
        private System.Windows.Forms.Button btnDeleteSubjectMovements;
        private System.Windows.Forms.Button btnResetBatchGUID;
        private System.Windows.Forms.Button btnIndex;
    }
}

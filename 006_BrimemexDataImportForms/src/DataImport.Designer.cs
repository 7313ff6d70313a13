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
            this.ClientSize = new System.Drawing.Size(500, 340);
            this.Controls.Add(this.gbMain);
            this.Name = "DataImport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DataImport";
            this.Load += new System.EventHandler(this.DataImport_Load);
            this.tpFenmerio.ResumeLayout(false);
            this.tpFenmerio.PerformLayout();
            this.tpGeneral.ResumeLayout(false);
            this.tpGeneral.PerformLayout();
            this.tpLog.ResumeLayout(false);
            this.tpLog.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.gbMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

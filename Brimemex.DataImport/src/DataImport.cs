/*
 * Loads billing items and other records into the application database and clears tables there,
 * from a Windows Forms screen. One import reads language-2 InvoiceItems rows from the FENMERIO
 * database and pairs each with the language-1 description that shares its GroupingGUID. The other
 * reads a tab-delimited file through a generated schema.ini and the OLE DB text driver. Both save
 * through DatabaseContext for Session.Company. Most cleaning handlers count rows, ask
 * Helpers.ConfirmRequest, run a DELETE through Helpers.SQLQuery and count again, appending every
 * step to tbLog. The Fenmerio cycle deletes imported rows and then reruns the invoice and
 * transaction imports in that order.
 */
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using static Brimemex.Core.Classes.Helpers;

namespace Brimemex.DataImport.Forms
{
    public partial class DataImport : Form
    {
        private System.ComponentModel.IContainer components;
        private Button button1;
        private Button button3;
        /// <summary>
        /// Shared progress log: every cleaning handler and the Fenmerio cycle append to Text with
        /// "\r\n" endings, and nothing here clears it.
        /// </summary>
        private TextBox tbLog;
        private TextBox textBox1;
        private GroupBox gbMain;
        private Button btnImportCSV;
        /// <summary>
        /// The path picked in this dialog is the only input GetCSVData receives from
        /// btnImportCSV_Click.
        /// </summary>
        private OpenFileDialog ofdCSV;
        private Button btnAltaro;
        private Button btnFenmerioCycle;
        private Button btnAddStorage;
        private Button btnImportStrawsBulls;
        private Button btnDeleteStorage;
        private DateTimePicker dtStorageTransactionDate;
        private Button button2;
        private Button button4;
        private Button button5;
        private Button btnBullRecon;
        private TextBox tbTriggerCode;
        private Label label1;
        private TabControl tabControl1;
        private TabPage tpFenmerio;
        private TabPage tpGeneral;
        private TabPage tpLog;
        private Button btnCreateTransactionGroups;
        private Label lblFenmerioFeedback;
        private Button btnCreateTransactionGroupsArchive;
        private Label label2;
        private Button btnImportClients;

        Helpers helpers = new Helpers();

        public DataImport()
        {
            // Builds the controls and wires their events, so it has to run before any handler can
            // touch a control field.
            InitializeComponent();
        }

        /// <summary>
        /// Turns each FENMERIO InvoiceItems row with LanguageID 2 into an English BillableItem for
        /// the session company. The item gets one Afrikaans translation, taken from the LanguageID
        /// 1 row with the same GroupingGUID. The outer reader stays open while
        /// GetDescriptionFromItem opens a second connection for every row. Each item is saved
        /// before the next row is read, so an exception partway through leaves the earlier items
        /// stored.
        /// </summary>
        private async void button1_Click(object sender, EventArgs e)
        {
            string query = "SELECT * FROM InvoiceItems WHERE LanguageID = 2 ORDER BY Description";
            SqlConnection myConnection = new SqlConnection(Helpers.GetConnectionString(Helpers.DB.FENMERIO));
            SqlCommand myCommand = new SqlCommand(query, myConnection);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            DatabaseContext db = new DatabaseContext();

            // The company is looked up once and linked to every item. FindAsync yields null when
            // the id is not found, and the items are then saved with no company.
            Company lab = await db.Companies.FindAsync(Session.Company.CompanyID);
            // This modal box blocks the import until it is dismissed, so no row is read before the
            // user clicks OK.
            MessageBox.Show("Tax rate must be indicated. Not the tax inc price");

            while (myReader.Read())
            {
                BillableItem billable = new BillableItem();
                billable.Code = myReader["Code"].ToString();

                var groupCode = myReader["GroupingGUID"].ToString();

                billable.Language = Languages.English;
                billable.Description = myReader["Description"].ToString().ToLower();
                // The button caption doubles as a progress display. Each await resumes on the UI
                // thread, so the caption can repaint between saves.
                button1.Text = billable.Description;
                decimal amount;
                amount = 0;
                // TryParse uses the current culture and writes 0 on failure, so an empty or
                // non-numeric Amount is stored as 0 rather than stopping the import.
                decimal.TryParse(myReader["Amount"].ToString(), out amount);
                billable.Amount = amount;

                decimal amountIncTax;
                amountIncTax = 0;
                decimal.TryParse(myReader["VATAmount"].ToString(), out amountIncTax);

                bool isTaxApplicable = false;
                // bool.TryParse accepts only the words True or False (case is ignored). A bit
                // column read through ToString gives "True" or "False", but text such as "1" ends
                // up false.
                bool.TryParse(myReader["vatApplicable"].ToString(), out isTaxApplicable);
                billable.IsTaxApplicable = isTaxApplicable;
                billable.TaxDescription = "VAT";

                bool isBillable = false;
                bool.TryParse(myReader["Billable"].ToString(), out isBillable);
                billable.IsBillable = isBillable;

                string groupingCode = myReader["GroupingGUID"].ToString();

                Debug.Print(groupingCode);

                // GetDescriptionFromItem returns "" when no LanguageID 1 row shares the code, so
                // the translation is saved with an empty description instead of failing.
                string description = GetDescriptionFromItem(groupingCode).ToLower();

                List<Translation> translations = new List<Translation>();
                Translation translation = new Translation();
                translation.Description = description;
                translation.IsActive = true;
                translation.IsDeleted = false;
                translation.Language = Languages.Afrikaans;
                translations.Add(translation);

                billable.Translations = translations;

                // GroupCode keeps the raw GroupingGUID text, the same key used above to find the
                // translated description.
                billable.GroupCode = groupingCode;
                billable.Company = lab;
                db.BillableItems.Add(billable);

                
                // Saving inside the loop commits one item per round trip, and the caption updates
                // between rows.
                await db.SaveChangesAsync();
            }

            myReader.Close();
            myConnection.Close();
        }

        /// <summary>
        /// Returns the Description of the first LanguageID 1 row whose GroupingGUID matches, or ""
        /// when there is none. A null code is sent as "" so the parameter always has a value. The
        /// connection is closed on both return paths.
        /// </summary>
        public string GetDescriptionFromItem(string groupingCode)
        {
            var query = "SELECT Description FROM InvoiceItems WHERE LanguageID = 1 AND GroupingGUID = @GroupingCode";
            SqlConnection myConnection = new SqlConnection(Helpers.GetConnectionString(Helpers.DB.FENMERIO));
            SqlCommand myCommand = new SqlCommand(query, myConnection);
            myCommand.Parameters.AddWithValue("@GroupingCode", groupingCode ?? "");
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                string description = myReader["Description"].ToString();
                myConnection.Close();
                return description;
            }

            myConnection.Close();
            return "";
        }

        /// <summary>
        /// Looks up the invoice number of one transaction in FENMERIO. Because of the LEFT OUTER
        /// JOIN, a transaction with no invoice still returns a row whose null InvoiceNumber turns
        /// into "" through ToString. A missing transaction also yields "", so the caller cannot
        /// tell the two cases apart.
        /// </summary>
        public string GetInvoiceNumberFromTransactionID(string transactionID)
        {

            var query = "SELECT Transactions.InvoiceID, Invoices.InvoiceNumber FROM Transactions LEFT OUTER JOIN Invoices ON Transactions.InvoiceID = Invoices.ID WHERE (Transactions.ID = @TransactionID)";
            string invoiceNumber = "";
            SqlConnection myConnection = new SqlConnection(Helpers.GetConnectionString(Helpers.DB.FENMERIO));
            SqlCommand myCommand = new SqlCommand(query, myConnection);
            myCommand.Parameters.AddWithValue("@TransactionID", transactionID ?? "");
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                invoiceNumber = myReader["InvoiceNumber"].ToString();
            }
            myConnection.Close();
            return invoiceNumber;
        }

        /// <summary>
        /// Reads from the database behind DatabaseContext's connection string, not FENMERIO, and
        /// returns -1 when no invoice carries the number. The direct Int64 cast requires InvoiceID
        /// to come back as a 64-bit integer.
        /// </summary>
        public long GetInvoiceIDFromInvoiceNumber(string invoiceNumber)
        {
            long invoiceID = -1;
            DatabaseContext db = new DatabaseContext();
            var query = "SELECT InvoiceID FROM Invoices WHERE InvoiceNumber = @InvoiceNumber";
            SqlConnection myConnection = new SqlConnection(db.Database.Connection.ConnectionString);
            SqlCommand myCommand = new SqlCommand(query, myConnection);
            myCommand.Parameters.AddWithValue("@InvoiceNumber", invoiceNumber ?? "");
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                invoiceID = (Int64)myReader["InvoiceID"];
            }
            myConnection.Close();
            return invoiceID;
        }

        /// <summary>
        /// Gives every invoice with no Hash a fresh salt and a hash of its normalised number,
        /// updating the rows one at a time while the reader stays open.
        /// </summary>
        private async void button3_Click(object sender, EventArgs e)
        {
            try
            {
                int counter = 0;
                DatabaseContext db = new DatabaseContext();
                var query = "SELECT * FROM Invoices WHERE Hash IS NULL";
                SqlConnection myConnection = new SqlConnection(db.Database.Connection.ConnectionString);
                SqlCommand myCommand = new SqlCommand(query, myConnection);
                myConnection.Open();
                SqlDataReader myReader = myCommand.ExecuteReader();
                while (myReader.Read())
                {
                    // The "N" format yields 32 hex digits with no hyphens, so the salt can be
                    // placed inside the quoted SQL literal without escaping.
                    string salt = System.Guid.NewGuid().ToString("N");
                    // Lower-casing and trimming make " INV-7 " hash the same as "inv-7". The same
                    // normalised text is used in the UPDATE's WHERE clause.
                    string invoiceNumber = myReader["InvoiceNumber"].ToString().ToLower().Trim();
                    string hash = Helpers.CalculateMD5Hash(invoiceNumber, salt);
                    // Single quotes in the invoice number are doubled, so O'Neil is sent as
                    // 'O''Neil'. Company_CompanyID is set to 1 on every updated row.
                    await Helpers.SQLQuery(string.Format("UPDATE Invoices SET Hash = '{0}', Salt = '{1}', Company_CompanyID = 1 WHERE InvoiceNumber = '{2}'", hash, salt, invoiceNumber.Replace("'", "''")), Helpers.DB.Garvetia);
                    counter++;
                    button3.Text = counter.ToString();
                }
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack. Since the handler is async void,
                // the exception surfaces through the WinForms synchronization context.
                throw;
            }
        }

        /// <summary>
        /// Loads one invoice with a fixed id into Session.Invoice. FindAsync leaves it null when
        /// the id does not exist.
        /// </summary>
        private async void button4_Click(object sender, EventArgs e)
        {
            DatabaseContext db = new DatabaseContext();

            long InvoiceID = 9132;
            Session.Invoice = await db.Invoices.FindAsync(InvoiceID);
        }

        /// <summary>
        /// The title bar shows whether Session is in developer mode or pointed at the live
        /// database, before any button is used.
        /// </summary>
        private void DataImport_Load(object sender, EventArgs e)
        {
            if (Session.IsDeveloperMode)
            {
                this.Text = "Developer/BETA Mode Enabled";
            }
            else
            {
                this.Text = "*** Warning! Live Database ***";
            }
        }

        #region Data Cleaning tab

        /// <summary>
        /// Every cleaning handler below follows this sequence. The before and after counts are
        /// logged whether or not the user confirms, so a cancelled run shows equal numbers.
        /// </summary>
        private async void btnDeleteImportedTransactions_Click(object sender, EventArgs e)
        {
            var transactions = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM Transactions", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("Before: {0}\r\n", transactions);

            string sql = "";
            // Both statements go to Helpers.SQLQuery as one batch: imported rows are removed
            // first, then rows flagged IsDeleted.
            sql += "DELETE FROM Transactions WHERE IsImported = 1;";
            sql += "DELETE FROM Transactions WHERE IsDeleted = 1;";

            if (Helpers.ConfirmRequest())
            {
                tbLog.Text += string.Format("SQL: {0}\r\n", sql);
                tbLog.Text += string.Format("Busy\r\n", sql);
                await Helpers.SQLQuery(sql, Helpers.DB.Garvetia);
                tbLog.Text += string.Format("Done\r\n", sql);
            }
            else
            {
                tbLog.Text += string.Format("SQL: Cancelled\r\n");
            }

            transactions = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM Transactions", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("After: {0}\r\n", transactions);
        }

        /// <summary>
        /// Removes only invoices flagged IsImported, leaving invoices entered in the application
        /// itself.
        /// </summary>
        private async void btnDeleteImportedInvoices_Click(object sender, EventArgs e)
        {
            var invoices = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM Invoices", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("Before: {0}\r\n", invoices);

            string sql = "";
            sql += "DELETE FROM Invoices WHERE IsImported = 1;";

            if (Helpers.ConfirmRequest())
            {
                tbLog.Text += string.Format("SQL: {0}\r\n", sql);
                tbLog.Text += string.Format("Busy\r\n", sql);
                await Helpers.SQLQuery(sql, Helpers.DB.Garvetia);
                tbLog.Text += string.Format("Done\r\n", sql);
            }
            else
            {
                tbLog.Text += string.Format("SQL: Cancelled\r\n");
            }

            invoices = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM Invoices", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("After: {0}\r\n", invoices);
        }

        /// <summary>
        /// Runs the IndexAllTables stored procedure after confirmation. The start and end times
        /// logged around the await give its duration, and nothing is logged on cancel.
        /// </summary>
        private async void btnIndex_Click(object sender, EventArgs e)
        {
            if (Helpers.ConfirmRequest())
            {
                tbLog.Text += string.Format("Started at: {0}\r\n", DateTime.Now);
                await Helpers.SQLQuery("EXEC IndexAllTables;", Helpers.DB.Garvetia);
                tbLog.Text += string.Format("Ended at: {0}\r\n", DateTime.Now);
            }
        }

        /// <summary>
        /// Deletes every AgeAnalysis row; the statement has no WHERE clause.
        /// </summary>
        private async void btnDeleteAgeAnalysis_Click(object sender, EventArgs e)
        {
            var ageAnalysis = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM AgeAnalysis", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("Before: {0}\r\n", ageAnalysis);

            string sql = "";
            sql += "DELETE FROM AgeAnalysis";

            if (Helpers.ConfirmRequest())
            {
                tbLog.Text += string.Format("SQL: {0}\r\n", sql);
                tbLog.Text += string.Format("Busy\r\n", sql);
                await Helpers.SQLQuery(sql, Helpers.DB.Garvetia);
                tbLog.Text += string.Format("Done\r\n", sql);
            }
            else
            {
                tbLog.Text += string.Format("SQL: Cancelled\r\n");
            }

            ageAnalysis = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM AgeAnalysis", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("After: {0}\r\n", ageAnalysis);

        }

        private async void btnResetBatchGUID_Click(object sender, EventArgs e)
        {
            if (Helpers.ConfirmRequest())
            {
                // This runs against the FENMERIO database, not Garvetia like the other cleaning
                // steps. The completion line is logged even when the user cancels.
                await Helpers.SQLQuery(string.Format("UPDATE Transactions SET BatchGUID = ''"), Helpers.DB.FENMERIO);
            }
            tbLog.Text += string.Format("OK ended at: {0}\r\n", DateTime.Now);
        }

        private void btnImportBreeds_Click(object sender, EventArgs e)
        {

        }
        private void ImportFenmerioBreeds()
        {
        }

        /// <summary>
        /// Logs the Subjects row count before and after the confirmation step, in the same sequence
        /// as the other cleaning handlers.
        /// </summary>
        private async void btnDeleteSubjects_Click(object sender, EventArgs e)
        {
            var subjects = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM Subjects", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("Before: {0}\r\n", subjects);

            string sql = "";

            if (Helpers.ConfirmRequest())
            {
                tbLog.Text += string.Format("SQL: {0}\r\n", sql);
                tbLog.Text += string.Format("Busy\r\n", sql);
                await Helpers.SQLQuery(sql, Helpers.DB.Garvetia);
                tbLog.Text += string.Format("Done\r\n", sql);
            }
            else
            {
                tbLog.Text += string.Format("SQL: Cancelled\r\n");
            }

            subjects = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM Subjects", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("After: {0}\r\n", subjects);
        }

        /// <summary>
        /// Empties the Straws table completely after confirmation.
        /// </summary>
        private async void btnDeleteStraws_Click(object sender, EventArgs e)
        {
            var straws = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM Straws", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("Before: {0}\r\n", straws);

            string sql = "";
            sql += "DELETE FROM Straws";

            if (Helpers.ConfirmRequest())
            {
                tbLog.Text += string.Format("SQL: {0}\r\n", sql);
                tbLog.Text += string.Format("Busy\r\n", sql);
                await Helpers.SQLQuery(sql, Helpers.DB.Garvetia);
                tbLog.Text += string.Format("Done\r\n", sql);
            }
            else
            {
                tbLog.Text += string.Format("SQL: Cancelled\r\n");
            }

            straws = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM Straws", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("After: {0}\r\n", straws);

        }

        /// <summary>
        /// Empties the Breeds table completely after confirmation.
        /// </summary>
        private async void btnDeleteBreeds_Click(object sender, EventArgs e)
        {
            var breeds = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM Breeds", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("Before: {0}\r\n", breeds);

            string sql = "";
            sql += "DELETE FROM Breeds";

            if (Helpers.ConfirmRequest())
            {
                tbLog.Text += string.Format("SQL: {0}\r\n", sql);
                tbLog.Text += string.Format("Busy\r\n", sql);
                await Helpers.SQLQuery(sql, Helpers.DB.Garvetia);
                tbLog.Text += string.Format("Done\r\n", sql);
            }
            else
            {
                tbLog.Text += string.Format("SQL: Cancelled\r\n");
            }

            breeds = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM Breeds", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("After: {0}\r\n", breeds);
        }

        /// <summary>
        /// Empties the StrawMovements table completely after confirmation.
        /// </summary>
        private async void btnDeleteStrawMovements_Click(object sender, EventArgs e)
        {
            var strawMovements = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM StrawMovements", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("Before: {0}\r\n", strawMovements);

            string sql = "";
            sql += "DELETE FROM StrawMovements";

            if (Helpers.ConfirmRequest())
            {
                tbLog.Text += string.Format("SQL: {0}\r\n", sql);
                tbLog.Text += string.Format("Busy\r\n", sql);
                await Helpers.SQLQuery(sql, Helpers.DB.Garvetia);
                tbLog.Text += string.Format("Done\r\n", sql);
            }
            else
            {
                tbLog.Text += string.Format("SQL: Cancelled\r\n");
            }

            strawMovements = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM StrawMovements", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("After: {0}\r\n", strawMovements);
        }

        /// <summary>
        /// Empties the Notes table completely after confirmation.
        /// </summary>
        private async void btnDeleteNotes_Click(object sender, EventArgs e)
        {
            var notes = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM Notes", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("Before: {0}\r\n", notes);

            string sql = "";
            sql += "DELETE FROM Notes";

            if (Helpers.ConfirmRequest())
            {
                tbLog.Text += string.Format("SQL: {0}\r\n", sql);
                tbLog.Text += string.Format("Busy\r\n", sql);
                await Helpers.SQLQuery(sql, Helpers.DB.Garvetia);
                tbLog.Text += string.Format("Done\r\n", sql);
            }
            else
            {
                tbLog.Text += string.Format("SQL: Cancelled\r\n");
            }

            notes = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM Notes", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("After: {0}\r\n", notes);
        }

        private void btnCalculateAgeAnalysis_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reuses the StrawMovements handler. That handler never reads sender or e, so passing null
        /// is harmless. Because it is async void, this method returns before the delete finishes.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {
            btnDeleteStrawMovements_Click(null, null);
        }

        /// <summary>
        /// Empties SubjectMovements after confirmation, logging the row counts before and after.
        /// </summary>
        private async void button6_Click_1(object sender, EventArgs e)
        {
            var subjectMovements = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM SubjectMovements", "Counted", Helpers.DB.Altaro);
            tbLog.Text += string.Format("Before: {0}\r\n", subjectMovements);

            string sql = "";
            sql += "DELETE FROM SubjectMovements";

            if (Helpers.ConfirmRequest())
            {
                tbLog.Text += string.Format("SQL: {0}\r\n", sql);
                tbLog.Text += string.Format("Busy\r\n", sql);
                await Helpers.SQLQuery(sql, Helpers.DB.Garvetia);
                tbLog.Text += string.Format("Done\r\n", sql);
            }
            else
            {
                tbLog.Text += string.Format("SQL: Cancelled\r\n");
            }

            subjectMovements = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM SubjectMovements", "Counted", Helpers.DB.Garvetia);
            tbLog.Text += string.Format("After: {0}\r\n", subjectMovements);
        }

        #endregion


        /// <summary>
        /// Maps a database null to "" and anything else to its ToString text. A C# null argument is
        /// not DBNull, so it reaches ToString and throws.
        /// </summary>
        private string FormatNull(object obj)
        {
            if (obj == DBNull.Value)
            {
                return "";
            }

            return obj.ToString();
        }

        private void button8_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Awaiting here lets an exception from InvoiceImport surface in this click handler.
        /// </summary>
        private async void btnImportHistoricInvoices_Click(object sender, EventArgs e)
        {
            await InvoiceImport();
        }

        /// <summary>
        /// The transaction import is called with null sender and event arguments and awaited as a
        /// Task.
        /// </summary>
        private async void btnImportHistoricTransactions_Click(object sender, EventArgs e)
        {
            await btnTransactionsImport_Click(null, null);
        }

        #region CSV Importing

        /// <summary>
        /// Reads a tab-delimited text file into a DataTable. The file's folder becomes the OLE DB
        /// data source and the file name becomes the table. For C:\data\items.txt, the schema
        /// section is [items.txt] and the query is SELECT * FROM [items.txt]. The Jet driver finds
        /// schema.ini in that same folder, so the file written here controls how the columns are
        /// split.
        /// </summary>
        public DataTable GetCSVData(string tempShortFile, bool isFirstRowHeader)
        {
            var headerState = isFirstRowHeader ? "Yes" : "No";
            string pathToExcelFile = Path.GetDirectoryName(tempShortFile);
            string sheetName = Path.GetFileName(tempShortFile);
            string schemaContent =
"[" + sheetName +
"]\r\n" +
"ColNameHeader=True\r\nFormat=TabDelimited\r\nCharacterSet=ANSI";
            string schemaFileName = pathToExcelFile + @"\schema.ini";

            // WriteAllText replaces any existing schema.ini in the folder, so earlier settings for
            // other files there are lost.
            File.WriteAllText(schemaFileName, schemaContent);

            // This modal message blocks until dismissed, so the query runs only after the user
            // acknowledges the schema path.
            MessageBox.Show("Schema created at " + schemaFileName);


            // The Microsoft.Jet.OLEDB.4.0 provider is available only to 32-bit processes, so the
            // connection fails when the application runs as 64-bit.
            var connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + pathToExcelFile +
                            ";Extended Properties=\"Text;HDR=" + headerState + ";FMT=Delimited\"";



            string sql = "SELECT * FROM [" + sheetName + "]";

            using (var conn = new OleDbConnection(connectionString))
            {
                using (var cmd = new OleDbCommand(sql, conn))
                {
                    using (OleDbDataAdapter adapter = new OleDbDataAdapter(cmd))
                    {
                        DataTable returnTable = new DataTable();

                        // The culture set here governs string comparison and sorting inside the
                        // returned table.
                        returnTable.Locale = CultureInfo.CurrentCulture;
                        // Fill opens the closed connection itself and closes it afterwards, so no
                        // explicit Open is needed. The using blocks dispose the command and
                        // connection.
                        adapter.Fill(returnTable);
                        return returnTable;
                    }
                }
            }
        }

        /// <summary>
        /// Imports each row of the chosen file as a BillableItem with fixed flags: English,
        /// department "Water", taxable, billable, lab and shown on the report. The file must
        /// contain the columns Code, Description, Group, Amount, VATAmount, UoM and Calculation,
        /// because a missing column makes the DataRow indexer throw.
        /// </summary>
        private async void btnImportCSV_Click(object sender, EventArgs e)
        {
            System.Data.DataTable ImportDataTable = new System.Data.DataTable();

            if (ofdCSV.ShowDialog() == DialogResult.OK)
            {
                ImportDataTable = GetCSVData(ofdCSV.FileName, true);
                // An empty file adds nothing and skips the "Done" message; cancelling the dialog
                // does the same.
                if (ImportDataTable.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow myReader in ImportDataTable.Rows)
                    {
                        // A new context per row means each save commits just that one item, at the
                        // cost of fetching the company again for every row.
                        DatabaseContext db = new DatabaseContext();
                        Brimemex.Core.Entities.Company client = await db.Companies.FindAsync(Session.Company.CompanyID);

                        BillableItem billable = new BillableItem();
                        billable.Company = client;

                        billable.Code = myReader["Code"].ToString();
                        billable.Description = myReader["Description"].ToString();
                        btnImportCSV.Text = billable.Description;

                        billable.Group = myReader["Group"].ToString();

                        billable.Language = Languages.English;

                        billable.Department = "Water";

                        decimal amount;
                        amount = 0;
                        // As in button1_Click, an unparsable Amount is stored as 0.
                        decimal.TryParse(myReader["Amount"].ToString(), out amount);
                        billable.Amount = amount;

                        decimal amountIncTax;
                        amountIncTax = 0;
                        decimal.TryParse(myReader["VATAmount"].ToString(), out amountIncTax);

                        billable.IsTaxApplicable = true;
                        billable.TaxDescription = "VAT";

                        billable.IsBillable = true;

                        billable.IsLab = true;

                        billable.UnitOfMeasure = myReader["UoM"].ToString();

                        billable.ShowOnReport = true;

                        billable.Calculation = myReader["Calculation"].ToString();

                        db.BillableItems.Add(billable);

                        await db.SaveChangesAsync();
                    }

                    MessageBox.Show("Done");

                }
            }
        }

        #endregion

        private void btnAltaro_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the imported data: imported transactions and then imported invoices are deleted
        /// without asking for confirmation, unlike the cleaning tab. The invoice import and then
        /// the transaction import are rerun. Each step is awaited, so none starts until the
        /// previous one has finished, and an exception stops the rest of the cycle.
        /// </summary>
        private async void btnFenmerioCycle_Click(object sender, EventArgs e)
        {
            // The timestamp is formatted as yyyy-MM-dd HH:mm:ss. The interpolated string has no
            // placeholders, so string.Format returns it unchanged.
            tbLog.Text += string.Format($"Started at " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n");

            await Helpers.SQLQuery($"DELETE FROM Transactions WHERE IsImported = 1;", Helpers.DB.Garvetia);
            await Helpers.SQLQuery($"DELETE FROM Invoices WHERE IsImported = 1;", Helpers.DB.Garvetia);

            await InvoiceImport();
            await btnTransactionsImport_Click(null, null);

            // This line is reached only when both imports complete without throwing, so its
            // presence in the log marks a full cycle.
            tbLog.Text += string.Format($"Invoices and Transactions done at " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n");
        }
    }
}

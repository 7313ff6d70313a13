/*
 * Two button handlers move data between a legacy source database (Helpers.DB.Access) and the
 * Entity Framework DatabaseContext, reporting progress in the form's controls. The recon handler
 * first blanks ReconNote on every Subject. It then walks each legacy Bul owner row and marks the
 * Subject whose LegacyID matches as 'OK', or logs the ID when no Subject matches. The import
 * handler streams rows from BrimemexImportTransactions in invoice-number order and builds one
 * Transaction per row. It links invoice, client, affiliate, billable item and transaction type by
 * lookups, and saves each row through its own fresh context. Both handlers compute the same linear
 * time-remaining estimate from the elapsed time per finished row.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Invoice = Brimemex.Core.Entities.Invoice;
using Affiliate = Brimemex.Core.Entities.Affiliate;

namespace Brimemex.DataImport.Forms
{
    public partial class DataImport : Form
    {
        private async void btnBullRecon_Click(object sender, EventArgs e)
        {
            // One context serves the whole loop; it only reads Subjects, because the ReconNote
            // writes go through raw SQL instead of tracked entities.
            DatabaseContext db = new DatabaseContext();

            // Nothing runs, not even the ReconNote reset, unless the user confirms.
            if (Helpers.ConfirmRequest())
            {
                // The reset must come before the loop so that, afterwards, an empty ReconNote
                // marks a Subject that no legacy Bul row matched.
                await Helpers.SQLQuery("UPDATE Subjects SET ReconNote = '';", Helpers.DB.Dalvolix);
                decimal rowsDone = 0;
                try
                {
                    // A bull with several owner rows appears once per owner, so its Subject can be
                    // checked and marked more than once.
                    DataTable dtBulls = await Helpers.GetDataTableAsync("SELECT Bul.ID,  Bul.Bul_No,  Bul.Ras ,Klient.Nommer AS Kliente_No FROM Eienaar INNER JOIN Bul ON Eienaar.Bul = Bul.ID INNER JOIN Klient ON Eienaar.Klient = Klient.ID", Helpers.DB.Access);

                    decimal rowsCount = dtBulls.Rows.Count;

                    tbLog.Text += string.Format("Subject (Bul) recon started at {0}. Total of {1} records to recon\r\n", DateTime.Now, rowsCount);
                    DateTime recStart = DateTime.Now;

                    foreach (DataRow row in dtBulls.Rows)
                    {
                        // The (int) cast unboxes, so the ID column must arrive as Int32 or an
                        // InvalidCastException is thrown.
                        var legacyID = Convert.ToInt64((int)row["ID"]);

                        Subject subject = await db.Subjects.FirstOrDefaultAsync(s => s.LegacyID == legacyID);

                        if (subject != null)
                        {
                            await Helpers.SQLQuery(string.Format("UPDATE Subjects SET ReconNote = 'OK' WHERE LegacyID = {0}",legacyID) , Helpers.DB.Dalvolix);
                        }
                        else
                        {
                            // The log name includes the start time to the minute, so every miss
                            // from one run lands in the same log.
                            await Helpers.LogAsync(string.Format(@"FenmerioRecon {0}", recStart.ToString(@"yyyyMMdd-HHmm")), string.Format("Bul.ID:{0} not found in EF", legacyID));

                        }

                        rowsDone = rowsDone + 1;
                        decimal percent = rowsDone / rowsCount;

                        DateTime recCurrent = DateTime.Now;

                        // Elapsed seconds per finished row times rows left gives the seconds
                        // remaining. Example: 20 s for 10 of 100 rows gives 20/10*90 = 180 s,
                        // shown as "10.00% - 0:3:0 left".
                        TimeSpan recRemaining = TimeSpan.FromMinutes(Convert.ToDouble((decimal)recCurrent.Subtract(recStart).TotalSeconds / rowsDone * (rowsCount - rowsDone) / 60));

                        int hours = recRemaining.Hours;
                        int minutes = recRemaining.Minutes;
                        int seconds = recRemaining.Seconds;

                        this.btnBullRecon.Text = string.Format("{0} - {1}:{2}:{3} left", percent.ToString("0.00%"), hours, minutes, seconds);

                    }
                    tbLog.Text += string.Format("Ended at: {0}\r\n", DateTime.Now);

                }
                catch (Exception ex)
                {
                    // rowsDone is only incremented after a row finishes, so this reports how many
                    // rows completed before the failing one, not a Bul ID.
                    MessageBox.Show(@"Error in ID " + rowsDone.ToString());
                    MessageBox.Show(ex.ToString());

                }
            }
        }


        private async Task btnTransactionsImport_Click(object sender, EventArgs e)
        {

            
            string invoiceNumber = "";

            decimal rowsDone = 0;

            try
            {
                string whereClientCodeRestriction = "";

                string rowsCountString = await Helpers.SQLCommandStringReader(@"SELECT COUNT(*) AS Counted FROM BrimemexImportTransactions WHERE LegacyTransactionID IS NOT NULL " + whereClientCodeRestriction, "Counted", Helpers.DB.Access);
                decimal rowsCount;
                // If the count string does not parse, TryParse leaves rowsCount at 0.
                decimal.TryParse(rowsCountString, out rowsCount);

                tbLog.Text += string.Format("Transaction import started at {0}. Total of {1} records to import\r\n", DateTime.Now, rowsCount);

                // The WHERE clause matches the count query above, so the total and the rows read
                // agree.
                string sqlSource = @"SELECT * FROM BrimemexImportTransactions WHERE LegacyTransactionID IS NOT NULL " + whereClientCodeRestriction + " ORDER BY InvoiceNumber";

                SqlConnection conSource = new SqlConnection(Helpers.GetConnectionString(Helpers.DB.Access));
                SqlCommand sqlCmdSource = new SqlCommand(sqlSource, conSource);
                // The timeout is in seconds, allowing the source query up to an hour.
                sqlCmdSource.CommandTimeout = 3600;
                conSource.Open();

                SqlDataReader dtrSource = sqlCmdSource.ExecuteReader();

                DateTime recStart = DateTime.Now;
                while (dtrSource.Read())
                {

                    // A new context per row keeps the change tracker holding only this row's
                    // entities. Add still marks the new transaction as added even with automatic
                    // change detection off.
                    var db = new DatabaseContext();
                    db.Configuration.AutoDetectChangesEnabled = false;
                    db.Configuration.ValidateOnSaveEnabled = false;

                    Company company = await db.Companies.FindAsync(1);

                    Transaction transaction = new Transaction();

                    // Unlike the recon loop, the counter is incremented before the row's work, so
                    // the error message below names the row in progress.
                    rowsDone = rowsDone + 1;
                    decimal percent = rowsDone / rowsCount;


                    DateTime recCurrent = DateTime.Now;

                    TimeSpan recRemaining = TimeSpan.FromMinutes(Convert.ToDouble((decimal)recCurrent.Subtract(recStart).TotalSeconds / rowsDone * (rowsCount - rowsDone) / 60));

                    int hours = recRemaining.Hours;
                    int minutes = recRemaining.Minutes;
                    int seconds = recRemaining.Seconds;

                    this.gbMain.Text = string.Format("{0} - {1}:{2}:{3} left", percent.ToString("0.00%"), hours, minutes, seconds);


                    transaction.LegacyTransactionID = Int64.Parse(dtrSource["LegacyTransactionID"].ToString());
                    transaction.Invoice = null;


                    invoiceNumber = FormatNull(dtrSource["InvoiceNumber"]);

                    if (invoiceNumber != "")
                    {
                        // When no invoice matches, Invoice stays null and IsInvoiceCreated keeps
                        // its default.
                        Invoice invoice = db.Invoices.FirstOrDefault(i => i.InvoiceNumber == invoiceNumber);


                        if (invoice != null)
                        {
                            transaction.Invoice = invoice;
                            transaction.IsInvoiceCreated = true;
                        }
                    }

                    transaction.Company = company;
                    transaction.Payment = null;


                    var clientNumber = FormatNull(dtrSource["ClientCode"]);
                    Client client = db.Clients.FirstOrDefault(c => c.ClientNumber == clientNumber);

                    if (client == null)
                    {
                        // The transaction is still saved without a client; the note records the
                        // unmatched code.
                        transaction.ClientNotes += @"ERROR - ClientCode: " + clientNumber + " not found. Client not linked to this transaction. ";
                    }
                    else
                    {
                        transaction.Client = client;
                    }


                    var AffName = FormatNull(dtrSource["Rekening"]);

                    if (AffName == "")
                    {
                        AffName = "Pieter";
                    }

                    // The affiliate may be null when no LegacyName matches, and it is assigned as
                    // is.
                    Affiliate affiliate = db.Affiliates.FirstOrDefault(a => a.LegacyName == AffName);
                    transaction.Affiliate = affiliate;



                    // These direct casts throw when the column is DBNull or of a different type,
                    // which aborts the rest of the import.
                    transaction.CreatedAt = (DateTime)dtrSource["TransactionDate"];
                    transaction.IsImported = true;
                    transaction.CreatedBy = "Imported";
                    transaction.IsDeleted = false;

                    transaction.IsFinalised = true;


                    transaction.LegacyInvoiceNumber = FormatNull(dtrSource["InvoiceNumber"]);

                    transaction.InterestRate = 0;
                    transaction.TotalClientDebitInterest = 0;

                    transaction.BillableItemCode = FormatNull(dtrSource["ItemCode"]);

                    transaction.IsFinalised = true;

                    bool isCredit = (Boolean)dtrSource["Krediet"];

                    transaction.IsTaxApplicable = (Boolean)dtrSource["BTW_Betaalbaar"];

                    var vatpercentagestring = dtrSource["BTW_Koers"].ToString();

                    transaction.Description = FormatNull(FormatNull(dtrSource["Beskrywing"]));
                    transaction.Quantity = (int)dtrSource["Hoeveelheid"];

                    Decimal unitPrice;

                    // A value that fails to parse leaves unitPrice at 0 rather than stopping the
                    // row.
                    Decimal.TryParse(dtrSource["Eenheids_Prys"].ToString(), out unitPrice);

                    transaction.UnitPrice = unitPrice;


                    Decimal originalTotal;
                    Decimal.TryParse(dtrSource["Bedrag"].ToString(), out originalTotal);

                    // Total is rounded to two places, while OriginalTotal below keeps the
                    // unrounded amount. Example: 10.005 gives Total 10.00 but OriginalTotal
                    // 10.005.
                    transaction.Total = Math.Round(originalTotal, 2);



                    if (transaction.IsTaxApplicable == true)
                    {
                        transaction.TaxDescription = "VAT";
                        // Example: Total 100.00 gives TotalIncTax 114.00.
                        transaction.TotalIncTax = Math.Round(transaction.Total * Convert.ToDecimal(1.14), 2);
                        transaction.OriginalTotal = float.Parse((originalTotal).ToString());
                        transaction.OriginalTotalIncTax = float.Parse((originalTotal * Convert.ToDecimal(1.14)).ToString());
                    }
                    else
                    {
                        transaction.TaxDescription = "NO VAT";
                        transaction.TotalIncTax = transaction.Total;
                        transaction.OriginalTotal = float.Parse((originalTotal).ToString());
                        transaction.OriginalTotalIncTax = float.Parse((originalTotal).ToString());
                    }

                    // A zero tax rate overrides the taxable flag, so both including-tax values
                    // fall back to the plain totals.
                    if (vatpercentagestring == "0")
                    {
                        transaction.TotalIncTax = transaction.Total;
                        transaction.OriginalTotalIncTax = float.Parse((originalTotal).ToString());
                        transaction.TaxDescription = "NO VAT";
                    }


                    // Negation runs after the tax step, so the tax-inclusive values are negated
                    // too. Example: 50 taxable credit gives Total -50, TotalIncTax -57.00.
                    if (isCredit == true)
                    {
                        transaction.UnitPrice = transaction.UnitPrice * -1;
                        transaction.Total = transaction.Total * -1;
                        transaction.TotalIncTax = transaction.TotalIncTax * -1;
                        transaction.OriginalTotal = transaction.OriginalTotal * -1;
                        transaction.OriginalTotalIncTax = transaction.OriginalTotalIncTax * -1;

                    }


                    var BCode = transaction.BillableItemCode; ;
                    BillableItem billableItem = db.BillableItems.FirstOrDefault(b => b.Code == BCode);

                    if (billableItem == null)
                    {
                        // Without a matching billable item, both TransactionType and the
                        // description fallback are skipped.
                        transaction.ClientNotes += "ERROR - BillableItemCode: " + transaction.BillableItemCode + " not found. ";
                    }
                    else
                    {
                        transaction.BillableItem = billableItem;

                        if (transaction.Description == "")
                        {
                            // Only an empty legacy description is replaced, using the billable
                            // item's description in upper case.
                            transaction.Description = transaction.BillableItem.Description.ToUpper();
                        }

                        TransactionType transactionType;

                        // INV is the default; each later check overrides it, so the last matching
                        // flag wins. Example: an item flagged both IsPayment and IsCredit ends as
                        // CRE. SingleOrDefault throws if two types share a code.
                        transactionType = db.TransactionTypes.SingleOrDefault(t => t.Code == @"INV");

                        if (transaction.BillableItem.IsPayment == true)
                        {
                            transactionType = db.TransactionTypes.SingleOrDefault(t => t.Code == @"PAY");
                        }

                        if (transaction.BillableItem.IsJournal == true)
                        {
                            transactionType = db.TransactionTypes.SingleOrDefault(t => t.Code == @"JOU");
                        }

                        if (transaction.BillableItem.IsDiscount == true)
                        {
                            transactionType = db.TransactionTypes.SingleOrDefault(t => t.Code == @"CRE");
                        }

                        if (transaction.BillableItem.IsCredit == true)
                        {
                            transactionType = db.TransactionTypes.SingleOrDefault(t => t.Code == @"CRE");
                        }
                        
                        transaction.TransactionType = transactionType;
                    }

                    db.Transactions.Add(transaction);
                    // Saving inside the loop commits each row before the next is read.
                    await db.SaveChangesAsync();
                }

                tbLog.Text += string.Format("Ended at: {0}\r\n", DateTime.Now);

            }
            catch (Exception ex)
            {
                // rowsDone and invoiceNumber are declared outside the try, so this message names the
                // row being processed when the import stopped. Rows before it are already saved,
                // because each row is saved on its own.
                MessageBox.Show(@"Error in row ID: " + rowsDone.ToString() + "\r\nInvoice Number: " + invoiceNumber + "\r\nPress OK for more");
                MessageBox.Show(ex.ToString());

            }
        }
    }
}

/*
 * Copies legacy records into the application's Entity Framework database from a Windows Forms
 * screen: two handlers turn bull rows from the Ran database into Subject entities, and a third
 * turns non-credit Skuld rows into Invoice entities. Each source row gets its own DatabaseContext,
 * in which the session's company and any matching client or breed are looked up before the new
 * entity is added and saved on its own. Progress and estimated time left are written to the gbMain
 * caption after each row, and start and end times are appended to tbLog. Button6_Click resumes
 * after the highest LegacyID already stored, while Button5_Click imports every owner row it reads.
 */
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using System;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using Invoice = Brimemex.Core.Entities.Invoice;

namespace Brimemex.DataImport.Forms
{
    public partial class DataImport : Form
    {
		#region Data Import

		/// <summary>
		/// Imports only bulls not yet copied: it reads the largest Subject LegacyID and then pulls
		/// only Bul rows whose ID is above it, so a rerun carries on from there. Each row is saved
		/// separately, so rows saved before a failure stay saved, and the first exception leaves
		/// the loop and is reported.
		/// </summary>
		private async Task Button6_Click(object sender, EventArgs e)
        {
            DataTable dataTable;
            decimal totalRows;
            decimal rowsDone;
            rowsDone = 0m;
            try
            {
                // The resume point comes from the Brimemex database, while the bull rows below
                // come from the Ran database.
                long maxLegacyID = Convert.ToInt64(await Helpers.SQLCommandReader("SELECT MAX(LegacyID) AS MaxID FROM [BrimemexCore].[dbo].[Subjects]", "MaxID", Helpers.DB.Brimemex));
                // DISTINCT collapses repeated bundle rows for the same bull and client, but a bull
                // tied to several clients still gives one row per client. The Bul_No IS NOT NULL
                // filter drops bundle rows whose left join found no bull, although Kliente_No can
                // still be null.
                dataTable = await Helpers.GetDataTableAsync("SELECT Distinct Bul.Bul_No, Bul.Ras, Klient.Nommer AS Kliente_No, Bul.ID FROM Strooitjie_Bundel LEFT OUTER JOIN Bul ON Strooitjie_Bundel.Bul = Bul.ID LEFT OUTER JOIN Klient ON Strooitjie_Bundel.Klient = Klient.ID WHERE Bul.Bul_No IS NOT NULL AND Bul.ID > " + maxLegacyID.ToString() + " ORDER BY Bul.Bul_No ", Helpers.DB.Ran);
                totalRows = Convert.ToDecimal(dataTable.Rows.Count);
                this.tbLog.Text = this.tbLog.Text + string.Format("Subject (Bul) import started at {0}. Total of {1} records to import\r\n", DateTime.Now, totalRows);
                DateTime now = DateTime.Now;
                foreach (DataRow row in dataTable.Rows)
                {
                    // A new context per row keeps only one subject in the change tracker, and
                    // switching off automatic change detection and validation lets Add and
                    // SaveChangesAsync skip those passes.
                    DatabaseContext databaseContext = new DatabaseContext();
                    databaseContext.Configuration.AutoDetectChangesEnabled = false;
                    databaseContext.Configuration.ValidateOnSaveEnabled = false;
                    // The company is fetched again in this row's context so the subject references
                    // an entity tracked by the same context that saves it.
                    Company company = await databaseContext.Companies.FindAsync(Session.Company.CompanyID);
                    Subject subject = new Subject();
                    rowsDone++;
                    // The division only runs inside the loop, so an empty result never divides by
                    // zero. At that point rowsDone is at least 1.
                    decimal fractionDone = rowsDone / totalRows;
                    DateTime dateTime = DateTime.Now;
                    TimeSpan elapsed = dateTime.Subtract(now);
                    // Average seconds per row times rows remaining, divided by 60, gives minutes.
                    // For example, 30 s after 10 of 100 rows gives 3 s × 90 = 270 s, which is 4.5
                    // minutes.
                    TimeSpan timeLeft = TimeSpan.FromMinutes(Convert.ToDouble((decimal)elapsed.TotalSeconds / rowsDone * (totalRows - rowsDone) / 60m));
                    int hours = timeLeft.Hours;
                    int minutes = timeLeft.Minutes;
                    int seconds = timeLeft.Seconds;
                    // The example above shows as "10.00% - 0:4:30 left", because the time parts
                    // are not zero-padded.
                    this.gbMain.Text = string.Format("{0} - {1}:{2}:{3} left", fractionDone.ToString("0.00%"), hours, minutes, seconds);
                    subject.Company = company;
                    subject.IDNumber = this.FormatNull(row["Bul_No"]);
                    subject.IsActive = true;
                    subject.IsVisible = true;
                    subject.IsImported = true;
                    subject.IsDeleted = false;
                    subject.CreatedAt = DateTime.Now;
                    subject.CreatedBy = "Imported";
                    // LegacyID keeps the source Bul.ID, which is the value the MAX query reads
                    // back on the next run.
                    subject.LegacyID = Convert.ToInt64(row["ID"]);
                    string clientNumber = this.FormatNull(row["Kliente_No"]);
                    // With no client of that number, FirstOrDefault gives null and the subject's
                    // Client stays null.
                    Client client = databaseContext.Clients.FirstOrDefault(c => c.ClientNumber == clientNumber);
                    subject.Client = client;
                    // A DBNull Ras makes Convert.ToInt64 throw, which ends the loop through the
                    // catch, while a Ras with no matching Breed.LegacyID only leaves Breed null.
                    long breedID = Convert.ToInt64(row["Ras"]);
                    Breed breed = databaseContext.Breeds.FirstOrDefault(b => b.LegacyID == breedID);
                    subject.Breed = breed;
                    databaseContext.Subjects.Add(subject);
                    await databaseContext.SaveChangesAsync();
                }
                this.tbLog.Text = this.tbLog.Text + string.Format("Ended at: {0}\r\n", DateTime.Now);
            }
            catch (Exception exception)
            {
                // rowsDone has already been incremented for the failing row, so it gives that row's
                // 1-based position, not its Bul.ID.
                MessageBox.Show(string.Concat("Error in ID ", rowsDone.ToString()));
                MessageBox.Show(exception.ToString());
            }
        }

        /// <summary>
        /// Imports a subject for every owner row in Eienaar, without the resume filter, DISTINCT or
        /// ordering of Button6_Click. A bull listed with several owners therefore yields one
        /// Subject per owner, each with the same LegacyID and its own client.
        /// </summary>
        private async void Button5_Click(object sender, EventArgs e)
        {
            DataTable dataTable;
            decimal totalRows;
            decimal rowsDone;
            rowsDone = 0m;
            try
            {
                // The INNER JOINs keep only owner rows whose bull and client both exist in the
                // legacy tables.
                dataTable = await Helpers.GetDataTableAsync("SELECT Bul.ID,  Bul.Bul_No,  Bul.Ras ,Klient.Nommer AS Kliente_No FROM Eienaar INNER JOIN Bul ON Eienaar.Bul = Bul.ID INNER JOIN Klient ON Eienaar.Klient = Klient.ID", Helpers.DB.Ran);
                totalRows = Convert.ToDecimal(dataTable.Rows.Count);
                this.tbLog.Text = this.tbLog.Text + string.Format("Subject (Bul) import started at {0}. Total of {1} records to import\r\n", DateTime.Now, totalRows);
                DateTime now = DateTime.Now;
                foreach (DataRow row in dataTable.Rows)
                {
                    DatabaseContext databaseContext = new DatabaseContext();
                    databaseContext.Configuration.AutoDetectChangesEnabled = false;
                    databaseContext.Configuration.ValidateOnSaveEnabled = false;
                    Company company = await databaseContext.Companies.FindAsync(Session.Company.CompanyID);
                    Subject subject = new Subject();
                    rowsDone++;
                    decimal fractionDone = rowsDone / totalRows;
                    DateTime dateTime = DateTime.Now;
                    TimeSpan elapsed = dateTime.Subtract(now);
                    TimeSpan timeLeft = TimeSpan.FromMinutes(Convert.ToDouble((decimal)elapsed.TotalSeconds / rowsDone * (totalRows - rowsDone) / 60m));
                    int hours = timeLeft.Hours;
                    int minutes = timeLeft.Minutes;
                    int seconds = timeLeft.Seconds;
                    this.gbMain.Text = string.Format("{0} - {1}:{2}:{3} left", fractionDone.ToString("0.00%"), hours, minutes, seconds);
                    subject.Company = company;
                    subject.IDNumber = this.FormatNull(row["Bul_No"]);
                    subject.IsActive = true;
                    subject.IsVisible = true;
                    subject.IsImported = true;
                    subject.IsDeleted = false;
                    subject.CreatedAt = DateTime.Now;
                    subject.CreatedBy = "Imported";
                    subject.LegacyID = Convert.ToInt64(row["ID"]);
                    string clientNumber = this.FormatNull(row["Kliente_No"]);
                    // Lookups run against the target database, so clients and breeds must already
                    // be imported for these links to be filled.
                    Client client = databaseContext.Clients.FirstOrDefault(c => c.ClientNumber == clientNumber);
                    subject.Client = client;
                    long breedID = Convert.ToInt64(row["Ras"]);
                    Breed breed = databaseContext.Breeds.FirstOrDefault(b => b.LegacyID == breedID);
                    subject.Breed = breed;
                    databaseContext.Subjects.Add(subject);
                    await databaseContext.SaveChangesAsync();
                }
                this.tbLog.Text = this.tbLog.Text + string.Format("Ended at: {0}\r\n", DateTime.Now);
            }
            catch (Exception exception)
            {
                MessageBox.Show(string.Concat("Error in ID ", rowsDone.ToString()));
                MessageBox.Show(exception.ToString());
            }
        }

        /// <summary>
        /// Imports non-credit Skuld rows as invoices, streaming them through a SqlDataReader on a
        /// connection string stored under the DataConnection setting. Unlike the subject imports,
        /// save errors are caught inside the loop, so a bad row is reported and skipped while the
        /// rest continue.
        /// </summary>
        private async void Button4_Click(object sender, EventArgs e)
        {
            // The invoice prefix comes from companyCode on this newly constructed Setting, and
            // nothing here loads it from the database.
            Setting setting = new Setting();
            string sourceConnectionString = await Helpers.SQLCommandReader("SELECT userVal FROM [BrimemexCore].[dbo].[Settings] WHERE [userKey] = 'DataConnection'", "userVal", Helpers.DB.Brimemex);
            // The connection and reader stay open for the whole loop, while each row's save goes
            // through its own DatabaseContext.
            using (SqlConnection connection = new SqlConnection(sourceConnectionString))
            {
                connection.Open();
                // Ordering by Factuur_No means the first row with a given number is saved plainly,
                // and any later row with the same number meets the duplicate check below.
                using (SqlCommand command = new SqlCommand("SELECT Id, Factuur_No, Klient, Bul, Stamp_nommer, Datum, Beeste_Handeling, Krediet, Weergawe, Kredietfaktuur_No, Onderhandelaar, Saamvoeg_Ind, Na_Verskeping, ID_No, LBoekkeur, SBoekkeur, LBoekdatum, SBoekdatum, SKldntNo, VG, MV, Database_Version, TimeStamp, LNr_date, SNr_date, Oor_Ind, Filter_Ind, Cancelled_By, Swearing, Hek, Decflock FROM Skuld WHERE Krediet = 'Non' ORDER BY Factuur_No", connection))
                {
                    using (SqlDataReader sqlDataReader = command.ExecuteReader())
                    {
                        DateTime now = DateTime.Now;
                        decimal totalRows = Convert.ToDecimal(sqlDataReader.RecordsAffected);
                        decimal rowsDone = 0m;
                        while (sqlDataReader.Read())
                        {
                            DatabaseContext databaseContext = new DatabaseContext();
                            databaseContext.Configuration.AutoDetectChangesEnabled = false;
                            databaseContext.Configuration.ValidateOnSaveEnabled = false;
                            Company company = await databaseContext.Companies.FindAsync(Session.Company.CompanyID);
                            Invoice invoice = new Invoice();
                            rowsDone++;
                            decimal fractionDone = rowsDone / totalRows;
                            DateTime dateTime = DateTime.Now;
                            TimeSpan elapsed = dateTime.Subtract(now);
                            TimeSpan timeLeft = TimeSpan.FromMinutes(Convert.ToDouble((decimal)elapsed.TotalSeconds / rowsDone * (totalRows - rowsDone) / 60m));
                            int hours = timeLeft.Hours;
                            int minutes = timeLeft.Minutes;
                            int seconds = timeLeft.Seconds;
                            this.gbMain.Text = string.Format("{0} - {1}:{2}:{3} left", fractionDone.ToString("0.00%"), hours, minutes, seconds);
                            invoice.Company = company;
                            // Factuur_No 4521 becomes the company code followed by "INV0004521",
                            // and numbers longer than seven digits print in full.
                            string invoiceNumber = setting.companyCode + "INV" + Convert.ToInt64(sqlDataReader["Factuur_No"]).ToString("0000000");
                            Console.WriteLine(invoiceNumber);
                            invoice.InvoiceNumber = invoiceNumber;
                            // Klient is used as the primary key of Clients, and FindAsync returns
                            // null when no client has that key, leaving the invoice without a
                            // client.
                            Client client = await databaseContext.Clients.FindAsync(Convert.ToInt64(sqlDataReader["Klient"]));
                            invoice.Client = client;
                            invoice.CashInvoice = false;
                            invoice.Liquidation = false;
                            // These conversions run outside the try below, so a DBNull in a flag
                            // column or in Datum is not caught in this method and ends the import.
                            invoice.Mediator = Convert.ToBoolean(sqlDataReader["MV"]);
                            invoice.Deceased = Convert.ToBoolean(sqlDataReader["Decflock"]);
                            invoice.Consolidated = Convert.ToBoolean(sqlDataReader["Saamvoeg_Ind"]);
                            invoice.IsPaid = false;
                            invoice.IsActive = true;
                            invoice.IsImported = true;
                            invoice.IsDeleted = false;
                            // Datum serves as both the creation date and the transaction date, so
                            // the invoice keeps the source date rather than the import time.
                            invoice.CreatedAt = Convert.ToDateTime(sqlDataReader["Datum"]);
                            invoice.CreatedBy = "Imported";
                            invoice.TransactionDate = Convert.ToDateTime(sqlDataReader["Datum"]);
                            try
                            {
                                try
                                {
                                    // When the number already exists, a trailing "!" is appended
                                    // so both invoices are kept, turning "…INV0004521" into
                                    // "…INV0004521!".
                                    Invoice existingInvoice = await databaseContext.Invoices.FirstOrDefaultAsync(m => m.InvoiceNumber == invoiceNumber);
                                    if (existingInvoice == null)
                                    {
                                        databaseContext.Invoices.Add(invoice);
                                        await databaseContext.SaveChangesAsync();
                                    }
                                    else
                                    {
                                        invoiceNumber = setting.companyCode + "INV" + Convert.ToInt64(sqlDataReader["Factuur_No"]).ToString("0000000") + "!";
                                        Console.WriteLine(invoiceNumber);
                                        invoice.InvoiceNumber = invoiceNumber;
                                        databaseContext.Invoices.Add(invoice);
                                        await databaseContext.SaveChangesAsync();
                                    }
                                }
                                catch (Exception exception)
                                {
                                    // A failure that carries an inner exception gets one more save
                                    // under the "!" number.
                                    if (exception.InnerException != null)
                                    {
                                        invoiceNumber = setting.companyCode + "INV" + Convert.ToInt64(sqlDataReader["Factuur_No"]).ToString("0000000") + "!";
                                        Console.WriteLine(invoiceNumber);
                                        invoice.InvoiceNumber = invoiceNumber;
                                        databaseContext.Invoices.Add(invoice);
                                        try
                                        {
                                            await databaseContext.SaveChangesAsync();
                                        }
                                        catch (Exception retryException)
                                        {
                                            // A failed retry is only shown, and the loop moves on
                                            // without importing this row.
                                            MessageBox.Show(retryException.ToString());
                                        }
                                    }
                                    else
                                    {
                                        // A failure without an inner exception shows the full text
                                        // and then the message, and the row is skipped.
                                        MessageBox.Show(exception.ToString());
                                        MessageBox.Show(exception.Message);
                                    }
                                }
                            }
                            finally
                            {
                                // Each row's context is disposed whether its save worked, was
                                // retried or failed, before the next row's context is created.
                                if (databaseContext != null)
                                {
                                    databaseContext.Dispose();
                                }
                            }
                        }
                        // The end time is logged once the reader has no more rows.
                        this.tbLog.Text = this.tbLog.Text + string.Format("Ended at: {0}\r\n", DateTime.Now);
                    }
                }
            }
        }
        #endregion
    }
}

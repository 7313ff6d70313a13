/*
 * Copies legacy invoices and notes from the database reached through
 * Helpers.DB.Server2DBConnection into the application's entity model, showing progress in the
 * group box caption and the log text box. InvoiceImport counts the qualifying rows and then
 * streams them in invoice-number order, building one Invoice per run of rows that share a number.
 * It links each invoice to its client, contact, email notification profile and affiliate, saves
 * it, then recalculates its totals and metadata. NoteImport loads every legacy note into a
 * DataTable and adds one Note per row, linking a client by number when there is one. Both methods
 * use a fresh DatabaseContext per row, and any exception ends the run with a message box.
 */
namespace Brimemex.DataImport.Forms
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using Brimemex.Core.Classes;
    using Brimemex.Core.Entities;

    using Invoice = Brimemex.Core.Entities.Invoice;
    using System.Data.SqlClient;
    using System.Data.Entity;

    public partial class DataImport : Form
    {


        /// <summary>
        /// Rows are ordered by InvoiceNumber, and an invoice is created only when a row's number
        /// differs from the previous one, so consecutive rows with the same number produce one
        /// invoice built from the first of them; Counter counts rows, not invoices.
        /// </summary>
        private async Task InvoiceImport()
        {
            // Holds the last invoice number started; a row whose formatted number equals it,
            // including an empty number at the start, creates nothing.
            string invoiceNumber = "";
            decimal Counter = 0;

            try
            {
                this.tbLog.Text += string.Format("Invoice Importing Started at: {0}\r\n", DateTime.Now);
                // Uses the same WHERE clause as the main query so Total matches the rows the loop
                // reads; if parsing fails, Total stays 0.
                string invoiceTotals = await Helpers.SQLCommandStringReader("SELECT COUNT(*) Counted FROM BrimemexImportInvoices WHERE LegacyInvoiceID IS NOT NULL AND LegacyTransactionID IS NOT NULL", "Counted", Helpers.DB.Server2DBConnection);
                decimal Total = 0;
                decimal.TryParse(invoiceTotals, out Total);

                DatabaseContext context = new DatabaseContext();
                // The company 1 settings row supplies the template for every imported invoice;
                // SingleOrDefault throws if more than one row matches.
                var settings = context.Settings.SingleOrDefault(s => s.Company.CompanyID == 1);
                string invoiceTemplate = settings.InvoiceTemplate;

                string invoiceCmdString = "SELECT * FROM BrimemexImportInvoices WHERE LegacyInvoiceID IS NOT NULL AND LegacyTransactionID IS NOT NULL ORDER BY InvoiceNumber ASC";
                SqlConnection invoiceConn = new SqlConnection(Helpers.GetConnectionString(Helpers.DB.Server2DBConnection));
                SqlCommand invocieCmd = new SqlCommand(invoiceCmdString, invoiceConn);
                // 3600 seconds gives the streaming query up to one hour.
                invocieCmd.CommandTimeout = 3600; // seconds

                invoiceConn.Open();
                SqlDataReader invoiceRdr = invocieCmd.ExecuteReader();
                DateTime startTime = DateTime.Now;

                while (invoiceRdr.Read())
                {
                    // A new context per row keeps tracked entities from building up across the
                    // run, and turning off change detection and validation lightens Add and
                    // SaveChanges.
                    DatabaseContext importContext = new DatabaseContext();
                    importContext.Configuration.AutoDetectChangesEnabled = false;
                    importContext.Configuration.ValidateOnSaveEnabled = false;

                    Counter++;
                    if (this.FormatNull(invoiceRdr["InvoiceNumber"]) != invoiceNumber)
                    {
                        invoiceNumber = this.FormatNull(invoiceRdr["InvoiceNumber"]);
                        // Example: Counter 250 of Total 1000 gives 25.00%; after 100 s that is 0.4
                        // s per row times 750 rows left, or 300 s, shown as "25.00% - 0:5:0 left"
                        // with unpadded fields.
                        decimal dPercentage = Counter / Total;
                        TimeSpan elapsed = DateTime.Now.Subtract(startTime);
                        TimeSpan timeLeft = TimeSpan.FromMinutes(Convert.ToDouble(((decimal)elapsed.TotalSeconds / Counter) * (Total - Counter) / 60));
                        this.gbMain.Text = string.Format("{0} - {1}:{2}:{3} left", dPercentage.ToString("0.00%"), timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);

                        Invoice invoice = new Invoice();
                        invoice.Company = await importContext.Companies.FindAsync(1);
                        invoice.TransactionType = importContext.TransactionTypes.SingleOrDefault(t => t.Code == "INV");
                        invoice.Template = settings.InvoiceTemplate;
                        invoice.InvoiceNumber = invoiceNumber;
                        // long.Parse throws on a non-numeric value, and the outer catch then stops
                        // the whole import.
                        invoice.LegacyID = long.Parse(invoiceRdr["LegacyInvoiceID"].ToString());
                        // Direct casts throw InvalidCastException if the column holds DBNull.
                        invoice.InvoiceCreatedAt = (DateTime)invoiceRdr["InvoiceDate"];
                        invoice.TransactionDate = (DateTime)invoiceRdr["InvoiceDate"];
                        invoice.CreatedAt = DateTime.Now;
                        invoice.CreatedBy = "Imported";
                        invoice.IsImported = true;
                        invoice.IsProforma = false;
                        invoice.InternalNotes = "Imported from FenmerioOld DB. ";

                        // The legacy Printed flag decides IsExternallyCreated.
                        if ((bool)invoiceRdr["Printed"] == true)
                        {
                            invoice.IsExternallyCreated = true;
                        }
                        else
                        {
                            invoice.IsExternallyCreated = false;
                        }

                        // Stays false unless a matching client supplies its own setting.
                        invoice.IsTaxApplicable = false;

                        string clientnumber = this.FormatNull(invoiceRdr["ClientCode"]);
                        // With duplicate client numbers, FirstOrDefault links only the first
                        // match.
                        var client = importContext.Clients.FirstOrDefault(c => c.ClientNumber == clientnumber);

                        if (client == null)
                        {
                            // Replaces the default note text instead of appending, while the
                            // affiliate error below appends.
                            invoice.InternalNotes = "ERROR - ClientCode: " + clientnumber + " not found. Client not linked to this transaction. ";
                        }
                        else
                        {
                            invoice.Client = client;
                            invoice.ClientDetails = client.CompanyName;
                            invoice.IsTaxApplicable = client.IsTaxApplicable;

                            var contacts = client.Contacts;
                            Contact communicationContact = null;

                            // The loop keeps the last contact with category All. A TransactReceive
                            // contact is searched for only when no All contact exists.
                            foreach (var con in contacts)
                            {
                                if (con.CommunicationCategory == Core.Entities.CommunicationCategories.All)
                                {
                                    communicationContact = con;
                                }
                            }

                            if (communicationContact == null)
                            {
                                foreach (var con in contacts)
                                {
                                    if (con.CommunicationCategory == Core.Entities.CommunicationCategories.TransactReceive)
                                    {
                                        communicationContact = con;
                                    }
                                }
                            }

                            if (communicationContact != null)
                            {
                                invoice.Contact = communicationContact;
                                var notificationProfiles = communicationContact.NotificationProfiles;
                                // The last email profile wins; with none, NotificationProfile and
                                // RecipientEmail stay unset.
                                foreach (var n in notificationProfiles)
                                {
                                    if (n.CommunicationType == Core.Entities.CommunicationTypes.Email)
                                    {
                                        invoice.NotificationProfile = n;
                                        invoice.RecipientEmail = n.NumberOrAddress;
                                    }
                                }
                            }
                        }

                        // When Rekening is empty, the affiliate name comes from the invoice
                        // number's first character: S, H or J each map to a name, and any other
                        // character falls back to the same name as H.
                        string AffName = this.FormatNull(invoiceRdr["Rekening"]);
                        if (AffName == "")
                        {
                            if (invoiceNumber.ToUpper().IndexOf('S') == 0) { AffName = "SIS"; }
                            else if (invoiceNumber.ToUpper().IndexOf('H') == 0) { AffName = "Hugo"; }
                            else if (invoiceNumber.ToUpper().IndexOf('J') == 0) { AffName = "Jonas"; }
                            else { AffName = "Hugo"; }
                        }

                        var aff = importContext.Affiliates.FirstOrDefault(a => a.LegacyName == AffName);
                        if (aff == null)
                        {
                            invoice.InternalNotes += "ERROR - Affiliate: " + AffName + " not found/linked to this invoice. ";
                        }
                        else
                        {
                            invoice.Affiliate = aff;
                        }

                        // Follows IsTaxApplicable, which is false when no client was found.
                        if (invoice.IsTaxApplicable)
                        {
                            invoice.TaxDescription = "VAT";
                        }
                        else
                        {
                            invoice.TaxDescription = "NO VAT";
                        }

                        // The salt is a fresh 32-character hex GUID. It is stored with the hash of
                        // the lower-cased, trimmed invoice number, so the hash can be recomputed
                        // later.
                        var salt = Guid.NewGuid().ToString("N");
                        var hash = Helpers.CalculateMD5Hash(invoice.InvoiceNumber.ToLower().Trim(), salt);
                        invoice.Hash = hash;
                        invoice.Salt = salt;

                        importContext.Invoices.Add(invoice);
                        // The invoice is saved before totals and metadata are computed, so it has
                        // its database key; UpdateInvoiceMetaData works from InvoiceID.
                        await importContext.SaveChangesAsync();

                        // The recalculated invoice is stored in the shared Session.Invoice and
                        // overwritten on each new invoice.
                        Session.Invoice = await Brimemex.Transactions.Classes.Invoice.CalculateInvoiceTotals(invoice, true);
                        await Brimemex.Transactions.Classes.Invoice.UpdateInvoiceMetaData(invoice.InvoiceID);
                    }
                    importContext = null;
                }
                invoiceRdr.Close();
                invoiceConn.Close();
                this.tbLog.Text += string.Format("Ended at: {0}\r\n", DateTime.Now);
                settings = null;
            }
            catch (Exception importExp)
            {
                // Counter gives the row position reached, and invoiceNumber gives the last invoice
                // number started.
                MessageBox.Show(string.Format("Error at Row: {0} with legacy Invoice Number: {1}\r\n\r\n{2}", Counter, invoiceNumber, importExp.ToString()));
            }
        }


        /// <summary>
        /// The left outer join keeps notes that have no client, and those rows return a null
        /// ClientNumber.
        /// </summary>
        private async Task NoteImport()
        {
            this.tbLog.Text += string.Format("Notes Started: \r\n");
            decimal dCounter = 0;
            try
            {
                System.Data.DataTable dtData = await Core.Classes.Helpers.GetDataTableAsync("SELECT Notas.ID, Notas.Datum, Notas.Nota, Notas.Outeur, Klient.Nommer AS ClientNumber " +
                                                    "FROM Notas LEFT OUTER JOIN Klient ON Notas.FK_Klient_ID = Klient.ID", Helpers.DB.Server2DBConnection);
                // The whole result is loaded into memory, so the total is known before the loop
                // and every row counts toward progress.
                decimal rowsTotal = dtData.Rows.Count;
                this.tbLog.Text += string.Format("Notes import started at {0}. Total of {1} records to import\r\n", DateTime.Now, rowsTotal);
                DateTime startTime = DateTime.Now;
                foreach (System.Data.DataRow r in dtData.Rows)
                {
                    DatabaseContext context = new DatabaseContext();
                    context.Configuration.AutoDetectChangesEnabled = false;
                    context.Configuration.ValidateOnSaveEnabled = false;

                    // Session.Company must be set before this runs; the company is looked up again
                    // in each row's own context.
                    var company = await context.Companies.FindAsync(Session.Company.CompanyID);
                    Note note = new Note();
                    dCounter++;
                    decimal dPercentage = dCounter / rowsTotal;
                    DateTime currTime = DateTime.Now;
                    TimeSpan elapsed = currTime.Subtract(startTime);
                    // Uses the same remaining-time estimate as InvoiceImport: average seconds per
                    // row times rows left, divided by 60.
                    TimeSpan timeLeft = TimeSpan.FromMinutes(Convert.ToDouble((((decimal)elapsed.TotalSeconds / dCounter) * (rowsTotal - dCounter)) / 60));
                    this.gbMain.Text = string.Format("{0} - {1}:{2}:{3} left", dPercentage.ToString("0.00%"), timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);

                    note.Company = company;
                    note.IsVisible = true;
                    note.IsImported = true;
                    note.Notes = this.FormatNull(r["Nota"]);
                    note.CreatedAt = (DateTime)r["Datum"];
                    note.CreatedBy = this.FormatNull(r["Outeur"]);
                    // The ID column is cast to int before widening, so a column of another type
                    // throws.
                    note.LegacyID = Convert.ToInt64((int)r["ID"]);

                    string clientNumber = this.FormatNull(r["ClientNumber"]);
                    // An empty client number leaves the note unlinked, and an unmatched number
                    // leaves Client null.
                    if (clientNumber != "")
                    {
                        var client = context.Clients.FirstOrDefault(c => c.ClientNumber == clientNumber);
                        note.Client = client;
                    }
                    context.Notes.Add(note);
                    _ = await context.SaveChangesAsync();
                    context = null;
                }
                this.tbLog.Text += string.Format("Ended at: {0}\r\n", DateTime.Now);
            }
            catch (Exception exp)
            {
                // dCounter is the failing row's position in dtData, counted from 1.
                MessageBox.Show("Error in ID " + dCounter.ToString());
                MessageBox.Show(exp.ToString());
            }
        }
    }
}

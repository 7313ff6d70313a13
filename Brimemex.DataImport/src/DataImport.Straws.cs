/*
 * Copies legacy straw rows from a live-database import table into the entity model, one row at a
 * time. Each row gets a fresh context with change detection and save validation turned off. The
 * row is then linked to the session's company, a subject found by legacy ID and a client found by
 * client number. Null columns are mapped to defaults, an affiliate is picked from the legacy
 * storage-representative code, and the straw is saved before the next row starts. After each row
 * the group box caption shows progress and an estimated time left. Any exception ends the run and
 * is reported in message boxes.
 */
using System;
using System.Data;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using System.Windows.Forms;
using System.Linq;
using System.Threading.Tasks;
namespace Brimemex.DataImport.Forms
{
    public partial class DataImport : System.Windows.Forms.Form
    {
        /// <summary>
        /// Rows saved before a failure stay in the database, because each row is committed by its
        /// own SaveChangesAsync call.
        /// </summary>
        private async Task button1_Click()
        {
            // Kept as decimal so the percentage and per-row time divisions below are not integer
            // divisions. It is incremented before the row is saved, so after a failure it holds
            // the ordinal of the failing row.
            decimal strawsProcessed = 0;
            try
            {
                DataTable strawsTable = await Helpers.GetDataTableAsync("SELECT * FROM BrimemexImportStraws WHERE Bergings_Verteenvoordiger <> 'WG'", Helpers.DB.Live);

                // With zero rows the loop body never runs, so the divisions by this total cannot
                // divide by zero.
                decimal strawsTotal = (decimal)strawsTable.Rows.Count;
                tbLog.Text += String.Format("Straws import started at {0}. Total of {1} records to import\r\n", DateTime.Now, strawsTotal);
                // Straws START
                DateTime start = DateTime.Now;
                foreach (DataRow row in strawsTable.Rows)
                {
                    var straw = new Straw();
                    // A new context per row means each save only handles that one straw, instead
                    // of change tracking growing over the whole import.
                    var context = new DatabaseContext();
                    context.Configuration.AutoDetectChangesEnabled = false;
                    context.Configuration.ValidateOnSaveEnabled = false;
                    // The company is fetched through this row's context so the straw references an
                    // entity tracked by the same context that saves it.
                    var company = await context.Companies.FindAsync(Session.Company.CompanyID);
                    {
                        strawsProcessed += 1;
                        var percentageCompleted = strawsProcessed / strawsTotal;
                        var timeNow = DateTime.Now;
                        TimeSpan elapsed = timeNow.Subtract(start);
                        // Average seconds per finished row times rows remaining, converted to
                        // minutes. For example, 120 s elapsed after 40 of 200 rows gives 3 s × 160
                        // = 480 s, which is 8 minutes and shows as 0:8:0. Only the Hours component
                        // is shown, so whole days are dropped, and the fields are not zero-padded.
                        TimeSpan timeLeft = TimeSpan.FromMinutes(Convert.ToDouble((decimal)elapsed.TotalSeconds / strawsProcessed * (strawsTotal - strawsProcessed) / 60));
                        int hoursLeft = timeLeft.Hours;
                        int minutesLeft = timeLeft.Minutes;
                        int secondsLeft = timeLeft.Seconds;
                        gbMain.Text = $"{percentageCompleted.ToString("0.00%")} - {hoursLeft}:{minutesLeft}:{secondsLeft} left";

                        straw.Company = company;
                        straw.IsImported = true;
                        straw.SemenCollection = null;

                        // The (int) casts throw InvalidCastException when a column holds anything
                        // but an int, including DBNull. That exception ends the import through the
                        // catch below.
                        straw.LegacyID = Convert.ToInt64((int)row["ID"]);
                        straw.LegacySubjectID = Convert.ToInt64((int)row["Bul"]);
                        // FirstOrDefault yields null when no subject matches, and the straw is
                        // then saved without one; the same holds for the client lookup.
                        var subject = context.Subjects.FirstOrDefault(s => s.LegacyID == straw.LegacySubjectID);
                        straw.Subject = subject;
                        var clientNumber = FormatNull(row["ClientCode"]);
                        var client = context.Clients.FirstOrDefault(c => c.ClientNumber == clientNumber);
                        straw.Client = client;
                        straw.Type = FormatNull(row["Tipe"]);
                        straw.Number = FormatNull(row["Nommer"]);
                        straw.Colour = FormatNull(row["Kleur"]);
                        straw.CapColour = FormatNull(row["Prop_Kleur"]);

                        // Missing quantities and stock counts are stored as 0 rather than left
                        // unset.
                        if (row["Hoeveelheid"] != DBNull.Value)
                        {
                            straw.Total = (int)row["Hoeveelheid"];
                        }
                        else
                        {
                            straw.Total = 0;
                        }
                        if (row["In_Voorraad"] != DBNull.Value)
                        {
                            straw.InStorage = (int)row["In_Voorraad"];
                        }
                        else
                        {
                            straw.InStorage = 0;
                        }
                        straw.StorageLocation1 = FormatNull(row["Stoorplek_1"]);
                        straw.StorageLocation2 = FormatNull(row["Stoorplek_2"]);
                        straw.StorageLocation3 = FormatNull(row["Stoorplek_3"]);
                        straw.StorageCode = FormatNull(row["Bergings_Kode"]);
                        straw.CreatedAt = DateTime.Now;
                        straw.CreatedBy = "Imported";
                        if (row["Ras"] != DBNull.Value)
                        {
                            straw.LegacyBreedID = Convert.ToInt64((int)row["Ras"]);
                        }
                        else
                        {
                            // A missing breed falls back to legacy breed ID 1.
                            straw.LegacyBreedID = 1;
                        }

                        straw.Affiliate = null;
                        var aff = FormatNull(row["Bergings_Verteenvoordiger"]);
                        straw.LegacyAffiliate = aff;
                        // Each known legacy code maps to a fixed AffiliateID, and any other value
                        // goes to AffiliateID 9.
                        if (aff == "WG")
                        {
                            var affilliate = context.Affiliates.FirstOrDefault(a => a.AffiliateID == 6);
                            straw.Affiliate = affilliate;
                        }
                        else if (aff == "Frik")
                        {
                            var affilliate = context.Affiliates.FirstOrDefault(a => a.AffiliateID == 3);
                            straw.Affiliate = affilliate;
                        }
                        else if (aff == "Sarel")
                        {
                            var affilliate = context.Affiliates.FirstOrDefault(a => a.AffiliateID == 2);
                            straw.Affiliate = affilliate;
                        }
                        else
                        {
                            var affilliate = context.Affiliates.FirstOrDefault(a => a.AffiliateID == 9);
                            straw.Affiliate = affilliate;
                        }
                        if (row["Klient"] != DBNull.Value)
                        {
                            straw.LegacyClientID = Convert.ToInt64((int)row["Klient"]);
                        }
                        else
                        {
                            // -1 marks a row with no legacy client, and the semen collection ID
                            // below uses the same marker.
                            straw.LegacyClientID = -1;
                        }
                        if (row["Tapping"] != DBNull.Value)
                        {
                            straw.LegacySemenCollectionID = Convert.ToInt64((int)row["Tapping"]);
                        }
                        else
                        {
                            straw.LegacySemenCollectionID = -1;
                        }

                        context.Straws.Add(straw);
                    }
                    // Commits only this row's straw, since each iteration uses its own context.
                    await context.SaveChangesAsync();
                }
                // Straws END
                tbLog.Text += String.Format("Ended at: {0}\r\n", DateTime.Now);
            }
            catch (Exception error)
            {
                // Shows the running count of rows processed, not the legacy ID column of the
                // failing row.
                MessageBox.Show("Error in ID " + strawsProcessed);
                MessageBox.Show(error.ToString());
            }
        }
    }
}

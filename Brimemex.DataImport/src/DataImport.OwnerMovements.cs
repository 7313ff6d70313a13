/*
 * Copies every row of the legacy Eienaar table into new SubjectMovement records for the session's
 * company, creating a fresh database context per row and saving each row as soon as it is built.
 * Client and subject are linked by matching the row's Klient and Bul values against LegacyID, and
 * the log box records the start and end.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Brimemex.Core.Classes;
using System.Data;


namespace Brimemex.DataImport.Forms
{
    public partial class DataImport : System.Windows.Forms.Form
    {
        private async void btnImportEienaar_Click(object sender, EventArgs e)
        {
            if (Helpers.ConfirmRequest())
            {
                // Declared outside the try so the catch can report how many rows had been counted
                // when the failure happened.
                decimal currentRow = 0;
                try
                {
                    var dt = await Helpers.GetDataTableAsync("SELECT * FROM Eienaar", Helpers.DB.BriritodataToLab);
                    var totalRows = (decimal)dt.Rows.Count;
                    this.tbLog.Text += String.Format("SubjectMovements (Eienaar) import started at {0}. Total of {1} records to import\r\n", DateTime.Now, totalRows);
                    DateTime start = DateTime.Now;
                    foreach (DataRow row in dt.Rows)
                    {
                        // A new context for each row keeps tracked entities from piling up, and
                        // turning off change detection and validation makes Add and SaveChanges
                        // cheaper.
                        var db = new DatabaseContext();
                        db.Configuration.AutoDetectChangesEnabled = false;
                        db.Configuration.ValidateOnSaveEnabled = false;

                        var comp = await db.Companies.FindAsync(Session.Company.CompanyID);

                        var subjectMovement = new SubjectMovement();

                        currentRow++;
                        decimal percentRow = (currentRow / totalRows);
                        var currentTime = DateTime.Now;
                        var spanned = currentTime.Subtract(start);
                        // Average seconds per row times the rows left, converted to minutes: after
                        // 10 of 100 rows in 20 s, that is 2 × 90 = 180 s, or 3 minutes.
                        var estimate = TimeSpan.FromMinutes(Convert.ToDouble((((decimal)spanned.TotalSeconds / currentRow) * (totalRows - currentRow) / 60)));
                        int hh = estimate.Hours;
                        int mm = estimate.Minutes;
                        int ss = estimate.Seconds;

                        subjectMovement.Company = comp;
                        subjectMovement.IsActive = true;
                        subjectMovement.IsImported = true;
                        subjectMovement.IsDeleted = false;
                        subjectMovement.CreatedAt = (DateTime)row["Begin_Datum"];
                        subjectMovement.CreatedBy = "Imported";

                        // Casting to int first means the column must hold an int; if no client
                        // matches, Client is left null.
                        long legacyClientID = Convert.ToInt64((int)row["Klient"]);
                        subjectMovement.Client = db.Clients.FirstOrDefault(c => c.LegacyID == legacyClientID);
                        long legacyBulID = Convert.ToInt64((int)row["Bul"]);
                        subjectMovement.Subject = db.Subjects.FirstOrDefault(b => b.LegacyID == legacyBulID);
                        db.SubjectMovements.Add(subjectMovement);
                        // Rows are committed one at a time, so rows saved before an exception stay
                        // in the database.
                        await db.SaveChangesAsync();
                    }
                    this.tbLog.Text += String.Format("Ended at: {0}\r\n", DateTime.Now);
                }
                catch (Exception a)
                {
                    MessageBox.Show("Error in ID " + currentRow.ToString());
                    MessageBox.Show(a.ToString());
                }
            }
        }
    }
}

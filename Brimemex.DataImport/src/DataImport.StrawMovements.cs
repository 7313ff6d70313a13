/*
 * Copies two legacy tables into the application's database, one row at a time, as part of the
 * import form. StrawMovementAsync reads withdrawal rows joined to their bundle and client, and
 * StrawNotesAsync reads note rows. Each method builds one entity per row, attaches the session's
 * company, links any straw or client already stored with a matching legacy ID or client number,
 * and saves at once. Links are set only when those straw and client rows already exist. Both
 * methods show percent done and an estimated time remaining in the group box caption, and log
 * start and end lines.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using System.Data.Entity;
using Brimemex.Core.Classes;

namespace Brimemex.DataImport.Forms
{
    public partial class DataImport : Form
    {

        public async Task StrawMovementAsync() { 
            tbLog.Text += string.Format("StrawMovements Started: \r\n");
            decimal progress = 0;
            try
            {
                // The inner joins drop any withdrawal whose bundle or client row is missing, so
                // those rows are never counted or imported.
                var strawMovements = await Helpers.GetDataTableAsync("SELECT Onttrekking.ID, Onttrekking.Strooitjie_Bundel, Onttrekking.Hoeveelheid, Onttrekking.Datum, Onttrekking.Onttrekker, Onttrekking.Nota, Klient.Nommer AS Kliente_No FROM Onttrekking INNER JOIN Strooitjie_Bundel ON Onttrekking.Strooitjie_Bundel = Strooitjie_Bundel.ID INNER JOIN Klient ON Strooitjie_Bundel.Klient = Klient.ID", Helpers.DB.labstrawguard);
                // Count is a decimal so that progress / count below is decimal division rather
                // than integer division.
                decimal count = strawMovements.Rows.Count;
                tbLog.Text += string.Format("StrawMovement import started at {0}. Total of {1} records to import\r\n", DateTime.Now, count);
                var startTime = DateTime.Now;
                foreach (DataRow row in strawMovements.Rows)
                {
                    // Each row gets its own context, so a save writes only that row's entity. The
                    // company is loaded in the same context as the new entity it is assigned to.
                    var context = new DatabaseContext();
                    context.Configuration.AutoDetectChangesEnabled = false;
                    context.Configuration.ValidateOnSaveEnabled = false;
                    var company = await context.Companies.FindAsync(Session.Company.CompanyID);
                    var strawMovement = new StrawMovement();
                    progress++;
                    decimal percentageDone = progress / count;
                    
                    var currentTime = DateTime.Now;
                    TimeSpan elapsedTime = currentTime.Subtract(startTime);


                    // The estimate is average seconds per row times rows left, converted to
                    // minutes. For example, 30 s after 10 of 100 rows gives 3 s × 90 = 270 s, or
                    // 4.5 minutes, shown as 0:4:30.
                    TimeSpan timeRemaining = TimeSpan.FromMinutes(Convert.ToDouble((decimal)elapsedTime.TotalSeconds / progress * (count-progress)/60));

                    int hours = timeRemaining.Hours;
                    int minutes = timeRemaining.Minutes;
                    // The parts are not zero-padded, so five seconds shows as 5, not 05.
                    int seconds = timeRemaining.Seconds;

                    gbMain.Text = string.Format("{0} - {1}:{2}:{3} left", percentageDone.ToString("0.00%"), hours, minutes, seconds);


                    strawMovement.Company = company;
                    strawMovement.IsImported = true;
                    if (row["Strooitjie_Bundel"] != DBNull.Value)
                    {
                        // The movement's LegacyID is the bundle ID, not the withdrawal's own ID.
                        // It is also the key used to find the imported straw.
                        strawMovement.LegacyID = Convert.ToInt64((int)row["Strooitjie_Bundel"]);
                        var straw = context.Straws.FirstOrDefault(s => s.LegacyID == strawMovement.LegacyID);

                        if (straw != null)
                        {
                            strawMovement.Straw = straw;
                            strawMovement.StrawNumber = straw.Number;
                        }
                    }
                    else 
                    { 
                        // A value of -1 marks a movement with no source bundle.
                        strawMovement.LegacyID = -1;
                    }
                    if (row["Kliente_No"] != DBNull.Value)
                    {
                        var clientNumber = row["Kliente_No"].ToString();
                        // Clients are matched on the legacy client number compared as text.
                        var client = context.Clients.FirstOrDefault(c => c.ClientNumber == clientNumber);
                        if (client != null)
                        {
                            strawMovement.Client = client;
                        }
                    }
                    if (row["Hoeveelheid"] != DBNull.Value)
                    {
                        // The withdrawn quantity is negated, so a withdrawal of 5 is stored as -5
                        // units moved. A missing quantity is stored as 0.
                        strawMovement.TotalUnitsMoved = (-1)*(int)row["Hoeveelheid"];
                    }
                    else
                    {
                        strawMovement.TotalUnitsMoved = 0;
                    }
                    if (row["Datum"] != DBNull.Value)
                    {
                        strawMovement.CreatedAt = (DateTime)row["Datum"];

                    }
                    else 
                    {
                        strawMovement.CreatedAt = null;
                    }
                    strawMovement.CreatedBy = "";

                    if (row["Nota"] != DBNull.Value)
                    {
                        // The withdrawer and the note are joined with a comma. If Nota is null,
                        // Notes is not set, so the withdrawer is not kept either.
                        strawMovement.Notes = row["Onttrekker"].ToString() + "," + row["Nota"].ToString();
                    }

                    context.StrawMovements.Add(strawMovement);
                    // Because every row is saved on its own, an exception ends the import but
                    // keeps all earlier rows.
                    await context.SaveChangesAsync();
                }


                tbLog.Text += string.Format("Ended at: {0}\r\n", DateTime.Now);
            }
            catch(Exception e)
            {
                // Progress is the 1-based position of the row being processed, not a legacy record
                // ID.
                MessageBox.Show(string.Format("Error in ID {0}", progress));
                MessageBox.Show(e.ToString());
            }
        }

        public async Task StrawNotesAsync()
        {
            tbLog.Text += String.Format("Notes Started: \r\n");
            decimal progress = 0;
            try
            {
                // Every note row is imported. There is no join here, so notes without a matching
                // straw are still saved, just unlinked.
                var strawNotes = await Helpers.GetDataTableAsync("SELECT * FROM Strooitjie_Notas", Helpers.DB.labstrawguard);
                decimal count = strawNotes.Rows.Count;
                tbLog.Text += string.Format("Straw Notes import started at {0}. Total of {1} records to import\r\n", DateTime.Now, count);
                var startTime = DateTime.Now;
                foreach (DataRow row in strawNotes.Rows)
                {
                    var context = new DatabaseContext();
                    context.Configuration.AutoDetectChangesEnabled = false;
                    context.Configuration.ValidateOnSaveEnabled = false;
                    var company = await context.Companies.FindAsync(Session.Company.CompanyID);

                    var strawNote = new StrawNote();
                    progress++;
                    decimal percentageDone = progress / count;
                    var currentTime = DateTime.Now;
                    TimeSpan elapsedTime = currentTime.Subtract(startTime);
                    TimeSpan timeRemaining = TimeSpan.FromMinutes(Convert.ToDouble((decimal)elapsedTime.TotalSeconds / progress * (count - progress) / 60));
                    int hours = timeRemaining.Hours;
                    int minutes = timeRemaining.Minutes;
                    int seconds = timeRemaining.Seconds;
                    gbMain.Text = string.Format("{0} - {1}:{2}:{3} left", percentageDone.ToString("0.00%"), hours, minutes, seconds);

                    strawNote.Company = company;
                    strawNote.IsImported = true;

                    strawNote.Notes = FormatNull(row["Nota"]);
                    // A null Datum leaves the note's date null.
                    strawNote.CreatedAt = row["Datum"] != DBNull.Value ? (DateTime)row["Datum"] : (DateTime?)null;
                    strawNote.CreatedBy = FormatNull(row["Outeur"]);
                    // Unlike movements, a note's LegacyID is the note's own ID.
                    strawNote.LegacyID = Convert.ToInt64((int)row["ID"]);


                    var strawID = FormatNull(row["FK_Strooitjie_Bundel_ID"]);

                    if (strawID != "")
                    {
                        // The bundle ID text is parsed back to a number so it can be compared with
                        // the straws' LegacyID.
                        var _legacyStrawID = long.Parse(strawID);
                        var straw = context.Straws.FirstOrDefault(s => s.LegacyID == _legacyStrawID);
                        if (straw != null)
                        {
                            strawNote.Straw = straw;
                            if (straw.Client != null)
                            {
                                // The straw's client is looked up again by ClientID in this row's
                                // context before being assigned to the note.
                                var client = context.Clients.FirstOrDefault(c => c.ClientID == straw.Client.ClientID);
                                if (client != null)
                                {
                                    strawNote.Client = client;
                                }
                            }
                        }
                    }

                    context.StrawNotes.Add(strawNote);

                    await context.SaveChangesAsync();
                }

                tbLog.Text += string.Format("Ended at: {0}\r\n", DateTime.Now);
            }
            catch (Exception e)
            {
                // As with movements, this shows how many rows were reached before the failure.
                MessageBox.Show(string.Format("Error in ID {0}", progress));
                MessageBox.Show(e.ToString());
            }
        }
    }
}

/*
 * Runs the Machine Interface screens as a user would. Each test seeds a database, applies host.sql
 * to it, starts the API replacement, which brings up the TDS server, and fills the static Session
 * as the admin. It then saves a MachineInterface config that points at this test's own Incoming,
 * Processed and Failed folders. A test writes instrument files, opens a screen through Open, waits
 * with Until for a visible outcome, and checks the log, the folders and the InterfaceResults rows.
 * The overridden Answer handles dialogs through queued predicates before falling back to the base
 * class's message-box handling.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using JsonDocumentStore = Brimemex.Core.Classes.JsonDocumentStore;
using Brimemex.Core.Entities;
using Brimemex.MachineInterface.Controls;
using Brimemex.MachineInterface.Forms;
using Brimemex.Stubs.Api;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Brimemex.Tests
{
    /// <summary>
    /// The Machine Interfaces menu's screens, each opened with its menu parameter and run as a user would,
    /// on instrument files made here: their config is the company's 'MachineInterface' document, read
    /// through Core's JsonDocumentStore from the SQL Server stand-in that the web API replacement starts
    /// (as the program runs them), and their results are read back from the database.
    /// </summary>
    [Collection("Database")]
    public class MachineInterfaceScreensTests : ScreenTests
    {
        /// <summary>
        /// Each entry inspects an open form and returns true once it has answered it. Answer
        /// removes an entry after it is used, so each one answers a single dialog.
        /// </summary>
        private readonly List<Func<Form, bool>> dialogs = new List<Func<Form, bool>>();
        /// <summary>
        /// A folder per instance, so a test never sees another test's Incoming, Processed or Failed
        /// files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "brimemex-mi-screens-" + Guid.NewGuid().ToString("N"));
        private readonly string incoming, processed, failed, database;
        private readonly ApiServer server;

        public MachineInterfaceScreensTests()
        {
            DatabaseTests.CreateDatabase(seed: true);
            // The file lives in the DataDirectory that CreateDatabase has just set.
            database = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "brimemex.db");
            // host.sql is applied directly to the SQLite file before any server starts.
            Execute(database, File.ReadAllText(DatabaseTests.RepositoryFile("stubs/api/host.sql")));

            // The API replacement on its App.config port; it starts the SQL Server stand-in on DBEndPoint's.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            // The port comes from WebAPIPath, so the screens' API calls reach this server.
            server = new ApiServer(new Uri(System.Configuration.ConfigurationManager.AppSettings["WebAPIPath"]).Port);
            server.Start();
            // Session is static, so these values stay in place for later tests until they are
            // overwritten.
            Session.WebAPIPath = server.BaseAddress;
            Session.UserName = "admin";
            Session.Password = "brimemex";
            using (var db = new DatabaseContext())
            {
                Session.User = db.Users.Single(u => u.UserName == "admin");
                Session.Company = db.Companies.Find(1L);
                // Developer holds the deserialized JSON from the company setting, read the same
                // way the seed test reads it.
                Session.Developer = JsonConvert.DeserializeObject(db.Settings.Single(s => s.Company.CompanyID == 1).Developer);
            }
            // Reset so that a value left by an earlier test does not apply.
            Session.InterfaceUploadMode = null;

            // The shipped appsettings.json, pointed at this test's folders and API as a developer edits the
            // document on System Settings' JSON tab (whose Save is JsonDocumentStore.Save).
            incoming = Path.Combine(folder, "Incoming");
            processed = Path.Combine(folder, "Processed");
            failed = Path.Combine(folder, "Failed");
            Directory.CreateDirectory(incoming);
            // The base config is the appsettings.json copied beside the test binaries. Only the
            // result URL and the three folder paths are changed.
            JObject config = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appsettings.json")));
            config["Api"]["ResultUrl"] = server.BaseAddress + "/interface/results";
            config["Incoming"]["FolderPath"] = incoming;
            config["Incoming"]["ProcessedPath"] = processed;
            config["Incoming"]["FailedPath"] = failed;
            try
            {
                // Saved for company 1 under the document name the screens load; the upload log
                // later reports it as version 1.
                JsonDocumentStore.Save(1, "MachineInterface", config.ToString(), null, "Developer");
            }
            catch
            {
                server.Dispose();   // no Dispose follows a failed constructor; the port is left free for the next tests
                throw;
            }
        }

        public override void Dispose()
        {
            // The base class is disposed before the server, which the screens may still call while
            // they close.
            base.Dispose();
            server.Dispose();
            // The menu parameter is static, so it is cleared to keep it from reaching the next
            // screen opened.
            Session.ControlParameter = "";
            // An IOException while deleting, such as one caused by a file still open, is ignored
            // so that cleanup never fails a test.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>Answers the first open dialog a queued answer takes, else a message box as the base does.</summary>
        protected override void Answer()
        {
            // The open forms are copied to a list first, because answering a dialog can close it
            // and change Application.OpenForms during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                // The first queued entry that accepts the form answers it. Forms that no entry
                // accepts are skipped.
                Func<Form, bool> answer = dialogs.FirstOrDefault(d => d(form));
                if (answer == null) continue;
                dialogs.Remove(answer);
                return;
            }
            // Reached only when no queued entry answered any open form.
            base.Answer();
        }

        /// <summary>Opens the screen as the menu entry does: its Parameter in Session.ControlParameter, then the control.</summary>
        private T Open<T>(string parameter) where T : Control, new()
        {
            // The parameter is set before Show creates the control, so the control finds it
            // already in Session.
            Session.ControlParameter = parameter;
            return Show<T>();
        }

        private static List<Core.Entities.Interface.InterfaceResult> Stored()
        {
            // Soft-deleted rows are left out and insertion order is kept, so assertions can list
            // values in the order they were imported.
            using (var db = new DatabaseContext())
                return db.InterfaceResults.Where(r => !r.IsDeleted).OrderBy(r => r.InterfaceResultID).ToList();
        }

        private static string Write(string path, string text)
        {
            // The parent folder is created first, so a file can be written into a folder that does
            // not exist yet.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// A BWB export naming the given site, with two samples. The second sample has no K
        /// reading, so three values are expected from the file: Na, K, Na.
        /// </summary>
        private string Bwb(string site) => Write(Path.Combine(incoming, "BWB_20250301.csv"),
            "BWB Flame Photometer Export\r\nJob/Batch:," + site + ",,Description:,Weekly run\r\nInstrument MAC: 00:1A:2B:3C:4D:5E on Port: COM3\r\n\r\n" +
            "Readings\r\nSample ID,Date,Time,Na (mg/l),K (mg/l)\r\nS1,01/03/2025,09:15:00,12.5,3.2\r\nS2,01/03/2025,09:20:00,14.1,\r\n\r\nEnd of report\r\n");

        /// <summary>A Gallery report PDF: the date and time, then each sample point's results.</summary>
        private string Gallery(string path)
        {
            // Each tuple gives WritePdf an x position, a y position and a text. Entries on the
            // same y pair a label with its value, and y falls by 20 for each row.
            var lines = new[]
            {
                Tuple.Create(50, 730, "Date: 01/03/2025"), Tuple.Create(200, 730, "Time: 14:35"),
                Tuple.Create(50, 710, "Sample ID"), Tuple.Create(200, 710, "Results"),
                Tuple.Create(50, 690, "Reservoir"), Tuple.Create(200, 690, "Nitrate 4.1, Ammonia 0.5"),
                Tuple.Create(50, 670, "Dam inlet"), Tuple.Create(200, 670, "Chloride 22"),
            };
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            MachineInterfaceTests.WritePdf(path, lines);
            return path;
        }

        [Fact]
        public void Upload_file_imports_the_file_chosen_in_its_dialog()
        {
            // The PDF is placed in a bench folder outside Incoming, and the dialog is given its
            // full path.
            string pdf = Gallery(Path.Combine(folder, "bench", "Gallery_20250301.pdf"));
            // The dialog opens on the configured Incoming folder; the user types the file's path and opens it.
            dialogs.Add(form =>
            {
                // Returning false for any other form keeps this entry queued.
                if (form.Text != "Select file(s) to upload") return false;
                // The file-name box is the dialog's only drop-down combo box.
                form.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = pdf;
                // Mnemonic ampersands are removed before the caption is compared.
                form.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == "Open").PerformClick();
                return true;
            });
            FileUpload upload = Open<FileUpload>("upload-file");
            TextBox log = Get<TextBox>(upload, "tbLog");
            // The import runs after the dialog closes, so the test waits on the log text.
            Until(() => log.Text.Contains("All sites matched and imported."));

            Assert.Contains("Processing file: Gallery_20250301.pdf - import mode: Override", log.Text);
            Assert.Contains("Config loaded from database (document 'MachineInterface' v1, company 1).", log.Text);
            // The Reservoir row yields Nitrate and Ammonia and the Dam inlet row yields Chloride,
            // giving three imported.
            Assert.Contains("Gallery_20250301.pdf: 3 imported, 0 failed.", log.Text);
            var stored = Stored();
            Assert.Equal(new[] { "Nitrate", "Ammonia", "Chloride" }, stored.Select(r => r.Code));
            Assert.Equal(new[] { "Reservoir", "Reservoir", "Dam inlet" }, stored.Select(r => r.SessionName));
            // Note holds the code the config maps to each site name: RES for Reservoir, INLET for
            // Dam inlet.
            Assert.Equal(new[] { "RES", "RES", "INLET" }, stored.Select(r => r.Note));
            Assert.All(stored, r => Assert.Equal(("Gallery", new DateTime(2025, 3, 1, 14, 0, 0), "admin"), (r.Machine, r.CreatedAt, r.CreatedBy)));
            // A file chosen for upload stays where it was, unlike the files handled by folder
            // processing.
            Assert.True(File.Exists(pdf));
        }

        [Fact]
        public void Process_folder_imports_incoming_files_holds_an_unknown_site_and_fails_an_unreadable_file()
        {
            // A TL2300 export for the Reservoir site with three readings. The third carries error
            // E1 and must not be stored.
            Write(Path.Combine(incoming, "TL2300_20250301.csv"), "Hach TL2300\r\nS/N:,TL-998\r\nLocation,Reservoir\r\nDate,Result,Error,Sample ID\r\n" +
                "01/03/2025 11:00:00,0.45,,\r\n01/03/2025 11:05:00,0.52,,\r\n01/03/2025 11:10:00,1.90,E1,\r\n");
            // The config does not know this site, so the file is held for classification.
            Bwb("North borehole");
            // Not an instrument export, so it is expected in Failed.
            Write(Path.Combine(incoming, "notes.txt"), "not an instrument export");

            FileUpload upload = Open<FileUpload>("process-folder");
            Panel container = Get<Panel>(upload, "panContainer");
            // The test waits for a visible recon panel, which appears once the held site is
            // listed.
            Until(() => container.Controls.OfType<UploadRecon>().Any(r => r.Visible));

            // The confirmation counts all three files in Incoming before any of them is sorted.
            Assert.Contains("3 file(s) found in the Incoming folder.\r\n\r\nProceed with processing?", boxes.Single());
            UploadRecon recon = container.Controls.OfType<UploadRecon>().Single();
            Assert.Equal(1, recon.ItemCount);
            // The held row is labelled with the unmatched site name taken from the file.
            Assert.Equal("North borehole", Convert.ToString(Get<DataGridView>(recon, "dgvRecon").Rows[0].Cells["colLabel"].Value));
            Assert.True(Get<Button>(upload, "btnFinalise").Enabled);
            // Only the fully imported file moves to Processed. The held BWB file stays in Incoming
            // until it is classified.
            Assert.Equal(new[] { "TL2300_20250301.csv" }, Directory.GetFiles(processed).Select(Path.GetFileName));
            Assert.Equal(new[] { "notes.txt" }, Directory.GetFiles(failed).Select(Path.GetFileName));
            Assert.Equal(new[] { "BWB_20250301.csv" }, Directory.GetFiles(incoming).Select(Path.GetFileName));
            var stored = Stored();
            // Values are stored as text, and the E1 reading is absent.
            Assert.Equal(new[] { "0.45", "0.52" }, stored.Select(r => r.Value));
            Assert.All(stored, r => Assert.Equal(("TL2300", "Turbidity", "Reservoir", "RES"), (r.Machine, r.Code, r.SessionName, r.Note)));
        }

        [Fact]
        public void Pending_classifications_lists_the_held_site_and_imports_it_under_the_site_picked()
        {
            // The same held BWB file as in the folder test, written directly to Incoming.
            string file = Bwb("North borehole");
            UploadRecon recon = Open<UploadRecon>("pending-classifications");
            Label heading = Get<Label>(recon, "lblHeading");
            // The heading is set once the pending items have loaded, so the test waits for its
            // prefix before checking the count.
            Until(() => heading.Text.StartsWith("Pending Classifications:"));
            Assert.Equal("Pending Classifications: 1 site(s) awaiting classification", heading.Text);

            // The site picker is answered only once its list has items; a picker that is still
            // loading is left for a later pass.
            dialogs.Add(form =>
            {
                var picker = form as DropdownPicker;
                ListBox sites = picker == null ? null : Get<ListBox>(picker, "lbSites");
                if (sites == null || sites.Items.Count == 0) return false;
                sites.SelectedItem = sites.Items.Cast<Dropdown>().Single(d => d.Description == "Dam inlet");
                // AcceptButton confirms the selection in the same way the user's OK would.
                picker.AcceptButton.PerformClick();
                return true;
            });
            // A grid button cell has no PerformClick, so the screen's private CellContentClick
            // handler is invoked by reflection for the Resolve column of row 0.
            DataGridView grid = Get<DataGridView>(recon, "dgvRecon");
            // The row's Resolve & Import button.
            typeof(UploadRecon).GetMethod("dgvRecon_CellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(recon, new object[] { grid, new DataGridViewCellEventArgs(grid.Columns["colResolve"].Index, 0) });

            // Resolving the file removes the only pending item.
            Assert.Equal(0, recon.ItemCount);
            var stored = Stored();
            // S1 gives Na and K and S2 gives Na, since S2's empty K is skipped. All three are
            // filed under the picked site and its code.
            Assert.Equal(new[] { "Na", "K", "Na" }, stored.Select(r => r.Code));
            Assert.All(stored, r => Assert.Equal(("BWB", "Dam inlet", "INLET"), (r.Machine, r.SessionName, r.Note)));
            // Once classified, the file moves from Incoming to Processed.
            Assert.False(File.Exists(file));
            Assert.True(File.Exists(Path.Combine(processed, "BWB_20250301.csv")));
        }

        [Fact]
        public void Interface_results_create_all_matched_makes_lab_reports_from_the_template()
        {
            // This morning's results of two samples (pH, which the seeded water template reads, and cadmium, which no
            // template reads) and of a QC standard, whose lab number is no sample's.
            string day = DateTime.Today.ToString("yyyy-MM-dd"), prefix = DateTime.Today.ToString("yyMMdd");
            // The rows are inserted by raw SQL with today's date, so they fall inside the
            // summary's last seven days. The lab numbers start with today's yyMMdd.
            Execute(database, "INSERT INTO InterfaceResults (Machine, LabNumber, Code, Value, SampleNumber, SessionName, Note, CreatedAt, CreatedBy, Company_CompanyID) VALUES " +
                    $"('Soil', '{prefix}-S2001', 'pH', '6.5', '{prefix}-S2001', '{prefix}-S2001', 'Temp 21.3', '{day} 09:00:00', 'admin', 1), " +
                    $"('ICP', '{prefix}-S1001', 'Cd', '0.012', '{prefix}-S1001', '{prefix}-S1001', 'Pass', '{day} 10:00:00', 'admin', 1), " +
                    $"('ICP', 'QC-STD1', 'Cd', '0.1', 'QC-STD1', 'QC-STD1', 'Pass', '{day} 10:05:00', 'admin', 1)");

            // The screen is opened with an empty menu parameter.
            InterfaceResultSummary summary = Open<InterfaceResultSummary>("");
            Label status = Get<Label>(summary, "lblStatus");
            DataGridView grid = Get<DataGridView>(summary, "dgvSummary");
            Until(() => status.Text.Contains("matched template(s)"));
            // QC-STD1 is not counted, which leaves two lab numbers, and only the pH sample matches
            // a template.
            Assert.Equal("-  Last 7 Days: processed 2 Lab Number(s); 1 matched template(s)", status.Text);

            Get<Button>(summary, "btnCreateAll").PerformClick();
            // The test waits until some row shows that a lab report exists.
            Until(() => grid.Rows.Cast<DataGridViewRow>().Any(r => true.Equals(r.Cells["colHasLabReport"].Value)));

            // The confirmation offers only the one matched lab number.
            Assert.Contains("Create 1 lab report(s) from the matched Laboratory Template(s)?", boxes.Single());
            // The cadmium sample stays without a report because no template reads Cd.
            Assert.Equal(new[] { prefix + "-S1001|False", prefix + "-S2001|True" },
                grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["colLabNumber"].Value + "|" + r.Cells["colHasLabReport"].Value));
            using (var db = new DatabaseContext())
            {
                string lab = prefix + "-S2001";
                Invoice report = db.Invoices.Single(i => i.InvoiceNumber == lab);
                // The report uses the lab number as its invoice number and takes the seeded client
                // 2, affiliate 1 and the template's description.
                Assert.Equal((lab, 2L, 1L, "Water analysis template"), (report.InvoiceNumber, report.Client.ClientID, report.Affiliate.AffiliateID, report.Description));
                // The pH result 6.5 is stored as 6.50000. EC has no result and stays empty, and
                // ECOLI holds "Not detected".
                Assert.Equal(new[] { "PH|6.50000", "EC|", "ECOLI|Not detected" }, db.Transactions.Where(t => t.Invoice.InvoiceID == report.InvoiceID)
                    .OrderBy(t => t.DisplayOrder).ToList().Select(t => t.BillableItemCode + "|" + t.Value));
                // The pH result row is marked as processed once its report exists.
                Assert.True(db.InterfaceResults.Single(r => r.LabNumber == lab).IsProcessed);
            }
        }
    }
}

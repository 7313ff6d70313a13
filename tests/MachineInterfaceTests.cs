/*
 * Tests the machine interface in two parts. The parser tests write a sample file of each format
 * into a temporary Incoming folder for the test. They let RuleEngine.Match pick a rule from the
 * shipped appsettings.json by that file, then check what the rule's parser returns. The upload
 * tests call StartApi first, which recreates the seeded database, applies stubs/api/host.sql,
 * starts an ApiServer on a free port, and points Session and config.Api.ResultUrl at it. They then
 * drive FileProcessor, UploadRecon and the upload screens and read the stored InterfaceResults
 * back. Dispose stops any server, resets Session.ControlParameter and deletes the temporary
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Brimemex.MachineInterface.Api;
using Brimemex.MachineInterface.Configuration;
using Brimemex.MachineInterface.Controls;
using Brimemex.MachineInterface.Data;
using Brimemex.MachineInterface.Forms;
using Brimemex.MachineInterface.Models;
using Brimemex.MachineInterface.Parsing;
using Brimemex.MachineInterface.Processing;
using Brimemex.Stubs.Api;
using Newtonsoft.Json;
using OfficeOpenXml;
using Xunit;
using InterfaceResultEntity = Brimemex.Core.Entities.Interface.InterfaceResult;

namespace Brimemex.Tests
{
    /// <summary>
    /// The machine interface (Brimemex.MachineInterface): every parser on a sample file of its format, chosen by the shipped
    /// appsettings.json rules, and the upload jobs of its screens, posting to the web API replacement
    /// run in-process on a fresh seeded database.
    /// </summary>
    [Collection("Database")]
    public class MachineInterfaceTests : IDisposable
    {
        /// <summary>
        /// A new GUID-named folder for each test instance, so Incoming, Processed and Failed never
        /// hold another test's files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "brimemex-mi-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Deserialized anew for each test, so the path and URL changes made here and in StartApi
        /// never carry over.
        /// </summary>
        private readonly AppConfig config;
        /// <summary>
        /// Stays null unless StartApi ran, which is why Dispose uses ?. on it.
        /// </summary>
        private ApiServer server;

        public MachineInterfaceTests()
        {
            Directory.CreateDirectory(folder);
            // Read from the build output directory, so the rules there decide which parser each
            // sample reaches.
            config = JsonConvert.DeserializeObject<AppConfig>(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appsettings.json")));
            config.Incoming.FolderPath = Path.Combine(folder, "Incoming");
            config.Incoming.ProcessedPath = Path.Combine(folder, "Processed");
            config.Incoming.FailedPath = Path.Combine(folder, "Failed");
            // Only Incoming is created here; the tests check Processed and Failed after files have
            // been moved into them.
            Directory.CreateDirectory(config.Incoming.FolderPath);
        }

        public void Dispose()
        {
            server?.Dispose();
            // Session is static, so its values would otherwise carry over into the next test.
            Session.ControlParameter = "";
            // An IOException, such as a file still open, leaves the folder in place rather than
            // failing the test.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        // ── Sample files ──────────────────────────────────────────────

        private string Write(string name, string text)
        {
            string path = Path.Combine(config.Incoming.FolderPath, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The site goes into the Job/Batch cell and becomes each result's SamplePoint. Two samples
        /// with two columns would give 4 readings, but S2's K cell is empty, so the parser returns
        /// 3.
        /// </summary>
        private string BwbSample(string site = "Dam inlet") => Write("BWB_20250301.csv",
            "BWB Flame Photometer Export\r\n" +
            "Job/Batch:," + site + ",,Description:,Weekly run\r\n" +
            "Instrument MAC: 00:1A:2B:3C:4D:5E on Port: COM3\r\n" +
            "\r\n" +
            "Readings\r\n" +
            "Sample ID,Date,Time,Na (mg/l),K (mg/l)\r\n" +
            "S1,01/03/2025,09:15:00,12.5,3.2\r\n" +
            "S2,01/03/2025,09:20:00,14.1,\r\n" +
            "\r\n" +
            "End of report\r\n");

        /// <summary>
        /// The third row carries Error text, and the test expects only the first two rows back.
        /// </summary>
        private string Dr3900Sample() => Write("DR3900_20250301.csv",
            "Hach DR3900\r\nS/N:,1234567\r\n" +
            "Parameter,Date,Sample ID,Result,Error\r\n" +
            "Nitrate,01/03/2025 10:00:00,INLET,4.2,\r\n" +
            "Phosphate,01/03/2025 10:05:00,INLET,0.8,\r\n" +
            "Ammonia,01/03/2025 10:10:00,INLET,9.9,Over range\r\n");

        /// <summary>
        /// The sample ID column is empty, and the site comes from the Location line. The third row
        /// has error E1, leaving two results.
        /// </summary>
        private string Tl2300Sample() => Write("TL2300_20250301.csv",
            "Hach TL2300\r\nS/N:,TL-998\r\nLocation,Dam inlet\r\n" +
            "Date,Result,Error,Sample ID\r\n" +
            "01/03/2025 11:00:00,0.45,,\r\n" +
            "01/03/2025 11:05:00,0.52,,\r\n" +
            "01/03/2025 11:10:00,1.90,E1,\r\n");

        /// <summary>
        /// The file carries no site, yet the test expects SamplePoint "Reservoir"; the sample IDs
        /// come from the number after SAMPLE#.
        /// </summary>
        private string Hach2100Sample() => Write("Hach2100_20250301.log",
            "[2025-03-01 08:00:00] VAL= 0.45 NTU SAMPLE#12\r\n" +
            "[2025-03-01 08:05:00] VAL= 0.61 NTU SAMPLE#13\r\n");

        /// <summary>
        /// A two-page Gallery report in Helvetica: header, date and time, then sample and results
        /// columns; the first sample's results wrap onto the top of the second page, and the second sample's id
        /// onto a second line.
        /// </summary>
        private string GallerySample()
        {
            // Positions are (x, y) in PDF points, with y falling down the page. x 50 is the sample
            // column and x 200 the results column; the results line ends with a comma because it
            // continues on page two.
            var first = new[]
            {
                Tuple.Create(50, 750, "Gallery Report"),
                Tuple.Create(50, 730, "Date: 01/03/2025"), Tuple.Create(200, 730, "Time: 14:35"),
                Tuple.Create(50, 710, "Sample ID"), Tuple.Create(200, 710, "Results"),
                Tuple.Create(50, 690, "Reservoir"), Tuple.Create(200, 690, "Nitrate 4.1, Nitrite 0.02,"),
            };
            // Page two repeats the header but not the date. "Ammonia 0.5" at y 690 has no sample
            // beside it, so it continues Reservoir, and "north" under "Dam inlet" joins it as "Dam
            // inlet north".
            var second = new[]
            {
                Tuple.Create(50, 710, "Sample ID"), Tuple.Create(200, 710, "Results"),
                Tuple.Create(200, 690, "Ammonia 0.5"),
                Tuple.Create(50, 670, "Dam inlet"), Tuple.Create(200, 670, "Chloride 22"),
                Tuple.Create(50, 650, "north"),
            };
            string path = Path.Combine(config.Incoming.FolderPath, "Gallery_20250301.pdf");
            WritePdf(path, first, second);
            return path;
        }

        /// <summary>A PDF in Helvetica, a page for each list, with each text at its position (x, y, text).</summary>
        internal static void WritePdf(string path, params Tuple<int, int, string>[][] pages)
        {
            // Objects 1 to 3 are the catalog, the page tree and the font. Page i becomes object
            // 4+2i and its content 5+2i, so two pages give Kids [4 0 R 6 0 R].
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((lines, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Length + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            foreach (var lines in pages)
            {
                // Each text is its own BT...ET block that sets font F1 at size 10 and moves to (x,
                // y). The text goes in raw between parentheses, so it must not contain unbalanced
                // parentheses or backslashes.
                string content = string.Concat(lines.Select(l => "BT /F1 10 Tf " + l.Item1 + " " + l.Item2 + " Td (" + l.Item3 + ") Tj ET\n"));
                // Before this Add, Count is 3+2i, so the page is object Count+1 and its content
                // stream is Count+2.
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objects.Count + 2) + " 0 R >>");
                // Length counts characters, which equals bytes because the file is written as
                // ASCII.
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "endstream");
            }
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                // Records each object's start position; since every character is one ASCII byte,
                // these are the byte offsets the xref table needs.
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            // Entry 0 is the standard free entry, so the table and Size are one larger than the
            // object count.
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            // D10 pads each offset to ten digits, making every entry the fixed 20 bytes the xref
            // format requires.
            foreach (int offset in offsets) pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            // Encoding.ASCII replaces any non-ASCII character with '?', so sample texts stay plain
            // ASCII.
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes(pdf.ToString()));
        }

        /// <summary>
        /// Sheets are added in the order given. EPPlus cells are 1-based, hence r+1 and c+1, and
        /// each object is stored with its own type, so numbers stay numeric.
        /// </summary>
        private string Workbook(string name, params Tuple<string, object[][]>[] sheets)
        {
            string path = Path.Combine(config.Incoming.FolderPath, name);
            using (var package = new ExcelPackage())
            {
                foreach (var sheet in sheets)
                {
                    var worksheet = package.Workbook.Worksheets.Add(sheet.Item1);
                    for (int r = 0; r < sheet.Item2.Length; r++)
                        for (int c = 0; c < sheet.Item2[r].Length; c++)
                            worksheet.Cells[r + 1, c + 1].Value = sheet.Item2[r][c];
                }
                package.SaveAs(new FileInfo(path));
            }
            return path;
        }

        private static Tuple<string, object[][]> Sheet(string name, params object[][] rows) => Tuple.Create(name, rows);

        /// <summary>
        /// Row 1 is a title and row 2 the header. Two samples with two element columns give 4
        /// results, and "Cd 228.802 Conc." becomes TestCode "Cd".
        /// </summary>
        private string IcpSample() => Workbook("ICP_20250301.xlsx", Sheet("Concentrations",
            new object[] { "ICP-OES Concentrations" },
            new object[] { "Sample", "Acquisition Time", "QC Status", "Cd 228.802 Conc.", "Pb 220.353 Conc." },
            new object[] { "250301-S1001", "2025-03-01 12:00:00", "Pass", 0.012, 0.5 },
            new object[] { "Blank", "2025-03-01 12:05:00", "Pass", 0.0, 0.001 }));

        /// <summary>
        /// One standard with two element columns gives two results, coded "QC Cd" and "QC Pb".
        /// </summary>
        private string QcSample() => Workbook("QC_20250301.xlsx", Sheet("QC Standards",
            new object[] { "Standard", "Cd 228.802", "Pb 220.353" },
            new object[] { "STD1", 0.1, 0.2 }));

        /// <summary>
        /// Six results come out: two ClientRef rows from Registration, one pH, one Density, and two
        /// ExAc rows for Blank 1 and 250301-S2002. The pH sheet names S2001 without the 250301-
        /// prefix carried by the Datum row, yet the test expects it under 250301-S2001.
        /// </summary>
        private string SoilSample() => Workbook("Soil_20250301.xlsx",
            Sheet("Registration",
                new object[] { "Datum", "250301" },
                new object[] { "Lab Number", "Client Ref" },
                new object[] { "250301-S2001", "Field A" },
                new object[] { "250301-S2002", "Field B" }),
            Sheet("pH",
                new object[] { "Sample", "pH", "Temp", "Date", "Time" },
                new object[] { "S2001", 6.5, 21.3, "01/03/2025", "09:00" }),
            Sheet("Density",
                new object[] { "Lab Number", "Density" },
                new object[] { "250301-S2001", 1.25 }),
            Sheet("ExAc",
                new object[] { "Name", "Volume" },
                new object[] { "Blank 1", 0.05 },
                new object[] { "250301-S2002", 2.4 }));

        /// <summary>The rule the shipped config chooses for the file, and what its parser reads.</summary>
        private IReadOnlyList<InterfaceResult> Parse(string path, string expectedRule)
        {
            // NotNull makes an unmatched file fail here, with the expected rule name in view,
            // rather than later in CreateParser.
            Rule rule = RuleEngine.Match(path, config.Rules);
            Assert.NotNull(rule);
            Assert.Equal(expectedRule, rule.Name);
            return RuleEngine.CreateParser(rule).Parse(path, rule);
        }

        /// <summary>
        /// Assert.Single fails on no match or several matches, and returns the single result.
        /// </summary>
        private static InterfaceResult One(IEnumerable<InterfaceResult> results, string sample, string test) =>
            Assert.Single(results, r => r.SamplePoint == sample && r.TestCode == test);

        // ── One test per parser ───────────────────────────────────────

        [Fact]
        public void Bwb_flame_photometer_csv()
        {
            var results = Parse(BwbSample(), "BwbFlamePhotometer");
            // Three results, as traced in BwbSample, with the site taken from the header.
            Assert.Equal(3, results.Count);
            var na = Assert.Single(results, r => r.TestCode == "Na" && r.SampleId == "S1");
            Assert.Equal("Dam inlet", na.SamplePoint);
            Assert.Equal(12.5m, na.ResultValue);
            Assert.Equal("S1", na.SampleId);
            Assert.Equal(new DateTime(2025, 3, 1, 9, 15, 0), na.ReportDate);
            Assert.Equal("00:1A:2B:3C:4D:5E", na.Mac);
            Assert.Equal("COM3", na.Port);
            // Result keeps the raw cell text, while ResultValue holds the parsed number.
            Assert.Equal("3.2", One(results, "Dam inlet", "K").Result);
        }

        [Fact]
        public void Hach_dr3900_csv_skips_flagged_rows()
        {
            var results = Parse(Dr3900Sample(), "HachDr3900");
            // The Ammonia row with "Over range" is dropped.
            Assert.Equal(new[] { "Nitrate", "Phosphate" }, results.Select(r => r.TestCode));
            Assert.Equal(4.2m, results[0].ResultValue);
            Assert.Equal("INLET", results[0].SamplePoint);
            // Mac holds the S/N value from the header.
            Assert.Equal("1234567", results[0].Mac);
            Assert.Equal(new DateTime(2025, 3, 1, 10, 0, 0), results[0].ReportDate);
        }

        [Fact]
        public void Hach_tl2300_csv_takes_the_location()
        {
            var results = Parse(Tl2300Sample(), "HachTl2300");
            Assert.Equal(2, results.Count);
            Assert.All(results, r => Assert.Equal("Dam inlet", r.SamplePoint));
            Assert.All(results, r => Assert.Equal("Turbidity", r.TestCode));
            // The E1 row is dropped, so only two values remain.
            Assert.Equal(new[] { 0.45m, 0.52m }, results.Select(r => r.ResultValue.Value));
            Assert.Equal("TL-998", results[0].Mac);
        }

        [Fact]
        public void Hach_2100_log()
        {
            var results = Parse(Hach2100Sample(), "Hach2100Log");
            Assert.Equal(new[] { "12", "13" }, results.Select(r => r.SampleId));
            Assert.Equal(new[] { 0.45m, 0.61m }, results.Select(r => r.ResultValue.Value));
            Assert.All(results, r => Assert.Equal("Reservoir", r.SamplePoint));
            Assert.Equal(new DateTime(2025, 3, 1, 8, 5, 0), results[1].ReportDate);
        }

        [Fact]
        public void Gallery_pdf_reads_words_by_position()
        {
            var results = Parse(GallerySample(), "GalleryPdf");
            // Nitrate and Nitrite on page one, plus Ammonia and Chloride on page two, make 4.
            Assert.Equal(4, results.Count);
            Assert.Equal(4.1m, One(results, "Reservoir", "Nitrate").ResultValue);
            Assert.Equal(0.02m, One(results, "Reservoir", "Nitrite").ResultValue);
            Assert.Equal(0.5m, One(results, "Reservoir", "Ammonia").ResultValue);
            Assert.Equal(22m, One(results, "Dam inlet north", "Chloride").ResultValue);
            // The file's time is 14:35, but every ReportDate is expected at hour 14 with minutes
            // 0.
            Assert.All(results, r => Assert.Equal(new DateTime(2025, 3, 1, 14, 0, 0), r.ReportDate));
        }

        [Fact]
        public void Icp_concentration_xlsx()
        {
            var results = Parse(IcpSample(), "IcpConcXlsx");
            Assert.Equal(4, results.Count);
            var cd = One(results, "250301-S1001", "Cd");
            Assert.Equal("250301-S1001", cd.LabNumber);
            Assert.Equal(0.012m, cd.ResultValue);
            Assert.Equal("Pass", cd.Note);
            Assert.Equal(new DateTime(2025, 3, 1, 12, 0, 0), cd.ReportDate);
            // The Blank row keeps an empty LabNumber, while 250301-S1001 gets its own as
            // LabNumber.
            Assert.Equal("", One(results, "Blank", "Pb").LabNumber);
        }

        [Fact]
        public void Qc_standards_xlsx()
        {
            var results = Parse(QcSample(), "QcStandardsXlsx");
            Assert.Equal(new[] { "QC Cd", "QC Pb" }, results.Select(r => r.TestCode));
            Assert.All(results, r => Assert.Equal("STD1", r.SamplePoint));
            Assert.Equal(0.2m, results[1].ResultValue);
        }

        [Fact]
        public void Soil_batch_xlsx()
        {
            var results = Parse(SoilSample(), "SoilBatchXlsx");
            // Six, as traced in SoilSample.
            Assert.Equal(6, results.Count);
            Assert.Equal("Field A", One(results, "250301-S2001", "ClientRef").Result);
            var ph = One(results, "250301-S2001", "pH");
            Assert.Equal(6.5m, ph.ResultValue);
            Assert.Equal("Temp 21.3", ph.Note);
            Assert.Equal(new DateTime(2025, 3, 1, 9, 0, 0), ph.ReportDate);
            // The Density sheet has no date column, and its result carries the date with no time.
            Assert.Equal(new DateTime(2025, 3, 1), One(results, "250301-S2001", "Density").ReportDate);
            Assert.Equal(0.05m, One(results, "Blank", "ExAc").ResultValue);
            Assert.Equal("250301-S2002", One(results, "250301-S2002", "ExAc").LabNumber);
        }

        // ── Upload jobs ───────────────────────────────────────────────

        /// <summary>A fresh seeded database and the web API replacement with the result route.</summary>
        private void StartApi()
        {
            // Recreates the seeded database on each call, so stored results never come from an
            // earlier test.
            DatabaseTests.CreateDatabase(true);
            string databaseFile = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "brimemex.db");
            using (var connection = new SQLiteConnection("Data Source=" + databaseFile))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                // Applies host.sql after seeding, adding the rows the API's result route uses.
                command.CommandText = File.ReadAllText(DatabaseTests.RepositoryFile("stubs/api/host.sql"));
                command.ExecuteNonQuery();
            }

            // Binding port 0 lets the OS choose a free port; the listener is stopped so ApiServer
            // can bind the same one.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new ApiServer(port);
            server.Start();

            // Session is static; both the Session fields and the result URL have to point at this
            // test's server before any upload runs.
            Session.WebAPIPath = server.BaseAddress;
            Session.UserName = "admin";
            Session.Password = "brimemex";
            Session.User = new User { UserID = 1, UserName = "admin" };
            config.Api.ResultUrl = server.BaseAddress + "/interface/results";
        }

        /// <summary>
        /// Leaves out soft-deleted rows and orders by ID, so results appear in the order they were
        /// stored.
        /// </summary>
        private static List<InterfaceResultEntity> Stored()
        {
            using (var db = new DatabaseContext())
                return db.InterfaceResults.Where(r => !r.IsDeleted).OrderBy(r => r.InterfaceResultID).ToList();
        }

        /// <summary>FileUpload's Process Folder pass for one file, as UploadPipeline.RunAsync runs it: plan, import, move.</summary>
        private ProcessOutcome ProcessIncoming(string file, ImportMode mode, SiteMatcher matcher, Action progress = null)
        {
            using (var client = new InterfaceApiClient(config.Api.ResultUrl))
            {
                ProcessOutcome outcome;
                try
                {
                    // The third argument is false here, while the recon and dry-run tests pass
                    // true.
                    var processor = new FileProcessor(config, client, false, matcher, mode);
                    // Plan reads and matches the file, and Import posts it; progress is invoked
                    // once per posted result, as the upload test counts.
                    outcome = processor.Import(processor.Plan(file), CancellationToken.None, progress);
                }
                catch (Exception)
                {
                    // Any exception, such as a malformed file, becomes NoMatch, which is not a
                    // success, so the file goes to Failed.
                    outcome = ProcessOutcome.NoMatch;
                }
                // Files with unmatched sites stay in Incoming for reconciliation; the rest go to
                // Processed on success and to Failed otherwise.
                if (outcome.Unmatched.Count == 0)
                    FileMover.Move(file, outcome.IsSuccess ? config.Incoming.ProcessedPath : config.Incoming.FailedPath, Console.WriteLine);
                return outcome;
            }
        }

        [Fact]
        public async Task Upload_stores_matched_sites_and_moves_the_file_to_processed()
        {
            StartApi();
            // Loads the site list from the API for the root key in the shipped config.
            SiteMatcher matcher = await SiteMatcher.LoadAsync(1, config.SiteMatching.RootParentKey);
            string file = Dr3900Sample();

            int progressed = 0;
            ProcessOutcome outcome = ProcessIncoming(file, ImportMode.Add, matcher, () => progressed++);

            Assert.True(outcome.IsSuccess);
            // Two progress calls for the two rows posted.
            Assert.Equal(2, progressed);
            Assert.Equal(2, outcome.Succeeded);
            Assert.True(File.Exists(Path.Combine(config.Incoming.ProcessedPath, "DR3900_20250301.csv")));
            var stored = Stored();
            Assert.Equal(new[] { "Nitrate", "Phosphate" }, stored.Select(r => r.Code));
            // SessionName holds the matched site, while Note keeps the file's own label "INLET".
            Assert.All(stored, r => Assert.Equal("Dam inlet", r.SessionName));
            Assert.All(stored, r => Assert.Equal("INLET", r.Note));
            Assert.Equal("DR3900", stored[0].Machine);
            Assert.Equal("4.2", stored[0].Value);
            Assert.Equal(new DateTime(2025, 3, 1, 10, 0, 0), stored[0].CreatedAt);
        }

        [Fact]
        public void Malformed_files_go_to_failed()
        {
            StartApi();
            // Each file's content does not match its extension, and the names follow the sample
            // prefixes, so each reaches its format's handling and fails there or earlier.
            string csv = Write("BWB_broken.csv", "this is not an export\r\n1,2,3\r\n");
            string xlsx = Write("ICP_broken.xlsx", "not a workbook");
            string pdf = Write("Gallery_broken.pdf", "not a pdf");

            foreach (string file in new[] { csv, xlsx, pdf })
                Assert.False(ProcessIncoming(file, ImportMode.Add, null).IsSuccess);

            // All three files land in Failed, compared by name after sorting.
            Assert.Equal(new[] { "BWB_broken.csv", "Gallery_broken.pdf", "ICP_broken.xlsx" },
                Directory.GetFiles(config.Incoming.FailedPath).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Empty(Stored());
        }

        [Fact]
        public void Import_modes_add_prevent_duplicates_and_override()
        {
            StartApi();
            ProcessIncoming(Hach2100Sample(), ImportMode.Add, null);
            ProcessIncoming(Hach2100Sample(), ImportMode.Add, null);
            // Adding the same two readings twice stores 4 rows.
            Assert.Equal(4, Stored().Count);

            ProcessOutcome prevent = ProcessIncoming(Hach2100Sample(), ImportMode.PreventDuplicates, null);
            Assert.True(prevent.IsSuccess);
            // A third copy still reports success but stores nothing new.
            Assert.Equal(4, Stored().Count);

            ProcessIncoming(Hach2100Sample(), ImportMode.Override, null);
            // Override replaces the earlier rows with this file's two, soft-deleting the rest,
            // which Stored filters out.
            Assert.Equal(2, Stored().Count);
        }

        [Fact]
        public void FileUpload_keeps_the_chosen_import_mode()
        {
            // Set before the Load handler runs, which reads it into the combo box.
            Session.InterfaceUploadMode = (int)ImportMode.PreventDuplicates;
            using (var upload = new FileUpload())
            {
                var mode = (ComboBox)upload.Controls.Find("cboMode", true).Single();
                upload.CreateControl();
                // The form is never shown, so its private Load handler is called by reflection.
                typeof(FileUpload).GetMethod("FileUpload_Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(upload, new object[] { upload, EventArgs.Empty });
                Assert.Equal("Prevent Duplicates", mode.SelectedItem);

                // Index 1 maps to Add, and index 0 clears the stored mode to null.
                mode.SelectedIndex = 1;
                Assert.Equal((int)ImportMode.Add, Session.InterfaceUploadMode);
                mode.SelectedIndex = 0;
                Assert.Null(Session.InterfaceUploadMode);
            }
        }

        /// <summary>Runs action once a form of type T is open in a modal loop on this thread.</summary>
        private static void WhenOpen(Func<Form, bool> isWanted, Action<Form> action)
        {
            // A WinForms timer ticks only while a message loop runs on this thread; the modal
            // dialog opened by the reflected call below supplies that loop.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(isWanted);
                if (form == null) return;
                // Stopped before the action, so a modal loop started by the action cannot cause
                // another tick to run it again.
                timer.Stop();
                action(form);
                timer.Dispose();
            };
            timer.Start();
        }

        private List<ReconItem> Unmatched(string file)
        {
            // An empty site list leaves every file label unmatched; Plan alone reads the file,
            // with no client and no posting.
            var processor = new FileProcessor(config, null, true, new SiteMatcher(new List<Dropdown>()), ImportMode.Add);
            return processor.Plan(file).Unmatched;
        }

        [Fact]
        public void UploadRecon_resolves_an_unmatched_site_through_the_picker_and_imports()
        {
            StartApi();
            string file = BwbSample("North borehole");
            List<ReconItem> items = Unmatched(file);
            // One item per unmatched label, holding all three readings of the file.
            Assert.Equal("North borehole", Assert.Single(items).FileLabel);

            using (var recon = new UploadRecon { Mode = ImportMode.Add })
            {
                var log = new List<string>();
                bool resolved = false;
                recon.Log = log.Add;
                recon.AllResolved += (s, e) => resolved = true;
                recon.SetItems(items);

                // The picker fills lbSites later, so a second timer waits until items exist before
                // choosing Reservoir and pressing the accept button.
                WhenOpen(f => f is DropdownPicker, picker =>
                {
                    var sites = (ListBox)picker.Controls.Find("lbSites", true).Single();
                    var wait = new System.Windows.Forms.Timer { Interval = 100 };
                    wait.Tick += (s, e) =>
                    {
                        if (sites.Items.Count == 0) return;
                        wait.Stop();
                        sites.SelectedItem = sites.Items.Cast<Dropdown>().Single(d => d.Description == "Reservoir");
                        picker.AcceptButton.PerformClick();
                    };
                    wait.Start();
                });
                // The parameter types select the ResolveAndImport overload that takes a single
                // ReconItem.
                typeof(UploadRecon).GetMethod("ResolveAndImport", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(ReconItem) }, null)
                    .Invoke(recon, new object[] { items[0] });

                Assert.True(resolved);
                Assert.Equal(0, recon.ItemCount);
                // "3/3" is the three readings of BwbSample, all posted under the chosen site.
                Assert.Contains(log, l => l.StartsWith("Imported 3/3 for 'Reservoir'"));
            }

            var stored = Stored();
            Assert.Equal(3, stored.Count);
            Assert.All(stored, r => Assert.Equal("Reservoir", r.SessionName));
            Assert.All(stored, r => Assert.Equal("RES", r.Note));
            Assert.True(File.Exists(Path.Combine(config.Incoming.ProcessedPath, "BWB_20250301.csv")));
        }

        [Fact]
        public void UploadRecon_ignore_writes_the_audit_and_remembers_the_label()
        {
            // No StartApi here: ignoring posts nothing.
            string file = BwbSample("Test bench");
            List<ReconItem> items = Unmatched(file);

            using (var recon = new UploadRecon())
            {
                recon.SetItems(items);
                // The confirmation box is found by its type name, and Yes is clicked or set as the
                // DialogResult.
                WhenOpen(f => f.GetType().Name == "MessageBoxForm", box =>
                {
                    var yes = box.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.Yes);
                    if (yes != null) yes.PerformClick(); else box.DialogResult = DialogResult.Yes;
                });
                // Ignore takes a map from each item to the results it should drop.
                typeof(UploadRecon).GetMethod("Ignore", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(recon, new object[] { new Dictionary<ReconItem, List<InterfaceResult>> { { items[0], new List<InterfaceResult>(items[0].Results) } } });
                Assert.Equal(0, recon.ItemCount);
            }

            string[] audit = File.ReadAllLines(Path.Combine(config.Incoming.ProcessedPath, "Ignored", "ignored-log.csv"));
            // Four lines: one before the first reading's row, which is audit[1], then one per
            // reading.
            Assert.Equal(4, audit.Length);
            Assert.Contains(",BWB_20250301.csv,Test bench,BwbFlamePhotometer,Test bench,S1,Na,12.5,2025-03-01 09:15:00", audit[1]);
            // The ignored label is stored under Processed, where IgnoreStore reads it back.
            Assert.Contains("Test bench", new IgnoreStore(config.Incoming.ProcessedPath).Labels());

            // The remembered label is skipped on the next import of the same site.
            Assert.Empty(Unmatched(BwbSample("Test bench")));
        }

        [Fact]
        public void FileUpload_finalise_moves_held_files_and_discards_their_items()
        {
            string file = BwbSample("North borehole");
            using (var recon = new UploadRecon())
            {
                recon.SetItems(Unmatched(file));
                // FinaliseAll returns 1, the one held file, which is moved to Processed.
                Assert.Equal(1, recon.FinaliseAll());
                Assert.Equal(0, recon.ItemCount);
            }
            Assert.False(File.Exists(file));
            Assert.True(File.Exists(Path.Combine(config.Incoming.ProcessedPath, "BWB_20250301.csv")));
        }

        [Fact]
        public void RemovableDriveUpload_scan_finds_no_removable_drive_here()
        {
            using (var upload = new RemovableDriveUpload())
            {
                upload.CreateControl();
                // The private scan is started by reflection, and DoEvents keeps the thread's
                // message queue moving until the task completes.
                Task scan = (Task)typeof(RemovableDriveUpload).GetMethod("ScanDrivesAsync", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(upload, null);
                while (!scan.IsCompleted) Application.DoEvents();
                var status = (Label)upload.Controls.Find("lblLoading", true).Single();
                // Expects the machine running the test to have no removable drive.
                Assert.Equal("-  No removable drive detected. Insert a USB flash disk and Refresh.", status.Text);
            }
        }

        [Fact]
        public void Relay_dry_run_prints_the_records_and_posts_nothing()
        {
            string file = Tl2300Sample();
            var output = new StringWriter();
            TextWriter original = Console.Out;
            // Console is swapped so the dry run's printed records can be checked; finally restores
            // it even if an assertion fails.
            Console.SetOut(output);
            try
            {
                // As RelayRunner.Run builds it for --dry-run: no site matcher, Add mode, nothing posted.
                ProcessOutcome outcome = new FileProcessor(config, null, true, null, ImportMode.Add).Process(file);
                Assert.True(outcome.IsSuccess);
                Assert.Equal(2, outcome.Succeeded);
            }
            finally
            {
                Console.SetOut(original);
            }
            // Each printed record reads site, an empty field, test code with value, then the
            // report time.
            Assert.Contains("Dam inlet |  | Turbidity = 0.45 @ 2025-03-01 11:00", output.ToString());
            // The dry run leaves the file where it was.
            Assert.True(File.Exists(file));
        }
    }
}

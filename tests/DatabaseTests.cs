/*
 * Runs the program's Entity Framework context against a new SQLite database built from the
 * repository's schema script, optionally seeded. CreateDatabase makes a new folder on every call
 * and points the process-wide DataDirectory at it, so each test starts on an empty or freshly
 * seeded file. SaveCompanyWithInvoiceAndPhotos inserts one object graph, which the round-trip and
 * query checks then read. StartSqlServer runs a TDS server over the same folder so that raw SQL
 * sent through SqlClient reaches that database; its handle must be disposed to stop the server and
 * flush the pools. DataDirectory and the pools are shared, so these classes sit in one xUnit
 * collection and never run in parallel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Spatial;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Xunit;
using Invoice = Brimemex.Core.Entities.Invoice;

namespace Brimemex.Tests
{
    /// <summary>
    /// The SQLite replacement of SQL Server: DatabaseContext, as configured by the shared App.config, on a
    /// fresh database built from Brimemex.Core/Database/schema.sql.
    /// </summary>
    [Collection("Database")]
    public class DatabaseTests
    {
        /// <summary>
        /// Well-known text puts longitude first and latitude second, so this is the point at
        /// latitude -25.7461, longitude 28.1881.
        /// </summary>
        private const string Pretoria = "POINT(28.1881 -25.7461)";

        /// <summary>
        /// A new database file from the shipped schema (and optionally the seed) in a folder of its own,
        /// which becomes |DataDirectory| of the configured connection.
        /// </summary>
        internal static void CreateDatabase(bool seed = false)
        {
            // The GUID in "N" form gives each call a folder of its own, so a database from an
            // earlier test is never reused or overwritten.
            string folder = Path.Combine(Path.GetTempPath(), "brimemex-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // DataDirectory is held by the application domain, not by the test. Every connection
            // opened after this line, DatabaseContext included, resolves |DataDirectory| to this
            // folder until the next call.
            AppDomain.CurrentDomain.SetData("DataDirectory", folder);
            // Opening a connection to a file that does not exist makes SQLite create it, so an
            // empty file exists before the schema runs.
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(folder, "brimemex.db")))
            {
                connection.Open();
                // The schema must run before the seed, because the seed's rows need its tables.
                // Each script is sent whole as a single command.
                foreach (string script in seed ? new[] { "Brimemex.Core/Database/schema.sql", "stubs/seed.sql" } : new[] { "Brimemex.Core/Database/schema.sql" })
                {
                    using (var command = connection.CreateCommand())
                    {
                        // Scripts are found in the repository rather than in the output folder, so
                        // they need not be copied next to the binaries.
                        command.CommandText = File.ReadAllText(RepositoryFile(script));
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// The SQL Server stand-in on DBEndPoint's port for the current database's folder, as the web API replacement
        /// starts it: Helpers' SQL goes there (App.config's Brimemex connection is SqlClient's).
        /// </summary>
        internal static IDisposable StartSqlServer()
        {
            // DBEndPoint is a SqlClient connection string whose Data Source is read as host,port.
            // The text after the last comma is the listening port; if there is no comma, the whole
            // Data Source is parsed as the port.
            string server = new System.Data.SqlClient.SqlConnectionStringBuilder(System.Configuration.ConfigurationManager.AppSettings["DBEndPoint"]).DataSource;
            // The server serves whichever folder CreateDatabase set last, so this must be called
            // after CreateDatabase.
            var tds = new Stubs.SqlServer.TdsServer(int.Parse(server.Substring(server.LastIndexOf(',') + 1)), (string)AppDomain.CurrentDomain.GetData("DataDirectory"));
            tds.Start();
            // Clearing the pools drops connections opened to an earlier server on the same port;
            // otherwise those dead connections could be handed out again.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            return new Stopper(tds);
        }

        /// <summary>Stops the stand-in and drops the pooled connections to it, so none is handed to the next test.</summary>
        private sealed class Stopper : IDisposable
        {
            private readonly IDisposable server;
            public Stopper(IDisposable server) { this.server = server; }
            public void Dispose()
            {
                server.Dispose();
                System.Data.SqlClient.SqlConnection.ClearAllPools();
            }
        }

        /// <summary>The file's path in the repository, found upwards from the test binaries.</summary>
        internal static string RepositoryFile(string relativePath)
        {
            // The search starts in the test binaries' folder and climbs one parent at a time. It
            // returns the path under the first ancestor that holds the relative path.
            for (var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); folder != null; folder = folder.Parent)
            {
                string path = Path.Combine(folder.FullName, relativePath);
                if (File.Exists(path)) return path;
            }
            // Reached only after the file-system root has been passed without a match.
            throw new FileNotFoundException(relativePath);
        }

        /// <summary>A company with its setting, a client, an invoice with two lines and a photo; returns the company id.</summary>
        private static long SaveCompanyWithInvoiceAndPhotos()
        {
            // One context and one SaveChanges are enough. The entities are linked through
            // navigation properties, so adding the settings, transactions and photos also adds the
            // company, client, address and invoice.
            using (var db = new DatabaseContext())
            {
                var company = new Company { DisplayName = "Test Lab", RegisteredName = "Test Lab (Pty) Ltd" };
                // The latitude has six decimal places so that the read-back shows how many places
                // the column keeps.
                db.Settings.Add(new Setting { Company = company, HighlightColour = "10,20,30", MapCenterLatitude = -25.123456m, Developer = "{\"DefaultClientID\":1}" });
                var client = new Client { Company = company, ClientNumber = "C1", CompanyName = "Farm One", Addresses = new List<Address> { new Address { Line1 = "1 Farm Road", Company = company } } };
                var invoice = new Invoice { Company = company, Client = client, InvoiceNumber = "INV-1", TransactionDate = new DateTime(2024, 3, 1), InvoiceCreatedAt = DateTime.Now, Total = 240m, IsVisible = true };
                // The quantity has five decimal places, to check that a small decimal survives the
                // round trip.
                db.Transactions.Add(new Transaction { Company = company, Client = client, Invoice = invoice, Description = "pH", Quantity = 0.00012m, Total = 120m });
                db.Transactions.Add(new Transaction { Company = company, Client = client, Invoice = invoice, Description = "EC", Quantity = 1m, Total = 120m });
                // PointFromText sets SRID 4326 (WGS 84) explicitly. FromText on the next lines
                // uses DbGeography's default, which is the same system, so distances can be
                // compared across all three photos.
                db.Photos.Add(new Photo { Company = company, Description = "Pretoria", CreatedByUserID = 7, Location = DbGeography.PointFromText(Pretoria, 4326) });
                db.Photos.Add(new Photo { Company = company, Description = "Johannesburg", CreatedByUserID = 7, Location = DbGeography.FromText("POINT(28.0473 -26.2041)") });
                db.Photos.Add(new Photo { Company = company, Description = "Cape Town", CreatedByUserID = 7, Location = DbGeography.FromText("POINT(18.4241 -33.9249)") });
                db.SaveChanges();
                // SaveChanges fills in the key, so it can only be read after the save.
                return company.CompanyID;
            }
        }

        [Fact]
        public async Task Entities_are_saved_and_read_back()
        {
            CreateDatabase();
            long companyID = SaveCompanyWithInvoiceAndPhotos();

            using (var db = new DatabaseContext())
            {
                // Include loads the company in the same query, because the assertion below reads
                // its display name.
                Setting setting = await db.Settings.Include(s => s.Company).SingleAsync(s => s.Company.CompanyID == companyID);
                Assert.Equal("Test Lab", setting.Company.DisplayName);
                Assert.Equal("10,20,30", setting.HighlightColour);
                // The value was saved as -25.123456. The expected -25.1235 is that value rounded
                // to four decimal places.
                Assert.Equal(-25.1235m, setting.MapCenterLatitude);

                Client client = await db.Clients.Include(c => c.Addresses).SingleAsync(c => c.ClientNumber == "C1");
                Assert.Equal("1 Farm Road", client.Addresses.Single().Line1);

                Invoice invoice = await db.Invoices.Include(i => i.Client).SingleAsync(i => i.InvoiceNumber == "INV-1");
                // Ordering puts "EC" before "pH", so lines[1] is the pH line, whose quantity is
                // 0.00012.
                List<Transaction> lines = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoice.InvoiceID).OrderBy(t => t.Description).ToListAsync();
                Assert.Equal(new[] { "EC", "pH" }, lines.Select(t => t.Description));
                Assert.Equal(0.00012m, lines[1].Quantity);
                Assert.Equal(new DateTime(2024, 3, 1), invoice.TransactionDate);
                Assert.Equal("Farm One", invoice.Client.CompanyName);

                Photo photo = await db.Photos.SingleAsync(p => p.Description == "Pretoria");
                Assert.Equal(-25.7461, photo.Location.Latitude);
                Assert.Equal(28.1881, photo.Location.Longitude);

                // The location is changed on a tracked entity and saved. It is then read in a new
                // context below, so the value comes from the database and not from this context's
                // cache.
                photo.Location = DbGeography.PointFromText("POINT(28.2 -25.75)", 4326);
                await db.SaveChangesAsync();
            }
            // AsText returns WKT with a space after POINT, which is why the expected string has
            // one.
            using (var db = new DatabaseContext())
                Assert.Equal("POINT (28.2 -25.75)", (await db.Photos.SingleAsync(p => p.Description == "Pretoria")).Location.AsText());
        }

        [Fact]
        public async Task Queries_of_each_shape_the_code_uses_run()
        {
            CreateDatabase();
            long companyID = SaveCompanyWithInvoiceAndPhotos();

            using (var db = new DatabaseContext())
            {
                // Durban has no photo, so the list matches only Johannesburg and Cape Town. Both
                // contain "o", ordering gives Cape Town then Johannesburg, and Skip(1) leaves
                // Johannesburg alone.
                var names = new List<string> { "Johannesburg", "Cape Town", "Durban" };
                // This single query covers Include, Contains on a list, Contains on a string,
                // OrderBy, Skip and Take as translated for SQLite.
                List<Photo> named = await db.Photos.Include(p => p.Company)
                    .Where(p => p.Company.CompanyID == companyID && names.Contains(p.Description) && p.Description.Contains("o"))
                    .OrderBy(p => p.Description).Skip(1).Take(5).ToListAsync();
                Assert.Equal("Johannesburg", named.Single().Description);
                Assert.Equal("Test Lab", named.Single().Company.DisplayName);

                Assert.Equal(3, await db.Photos.CountAsync(p => p.Company.CompanyID == companyID));
                // A query that matches no row must return null rather than throw.
                Assert.Null(await db.Clients.FirstOrDefaultAsync(c => c.ClientNumber == "none"));
            }

            // The program's own spatial queries: nearest first, Distance in metres in Where and OrderBy.
            List<Photo> nearest = await Brimemex.Core.Classes.Geolocation.GetClosestPhotos(-25.7461m, 28.1881m, companyID);
            // Measured from Pretoria's own coordinates, the order is Pretoria at zero metres, then
            // Johannesburg, then Cape Town.
            Assert.Equal(new[] { "Pretoria", "Johannesburg", "Cape Town" }, nearest.Select(p => p.Description));
            // The search covers user 7's photos within 100000 metres of Pretoria. Johannesburg
            // lies inside that radius and Cape Town far outside it.
            List<Photo> within = await Brimemex.Core.Classes.Geolocation.GetClosestPhotosCreatedByUser(-25.7461, 28.1881, 7, 100000);
            Assert.Equal(new[] { "Pretoria", "Johannesburg" }, within.Select(p => p.Description));

            DbGeography pretoria = DbGeography.FromText(Pretoria);
            // Pretoria and Johannesburg are about 53 km apart, so this range confirms that
            // Distance returns metres.
            Assert.InRange(pretoria.Distance(within[1].Location).Value, 50000, 56000);
            // As in SQL Server, a polygon's inside lies left of its ring: clockwise, it covers the rest of the globe
            // (isInside answers the opposite of Intersects, as the code has it).
            var counterClockwise = DbGeography.PolygonFromText("POLYGON((28 -25, 28 -26, 29 -26, 29 -25, 28 -25))", 4326);
            var clockwise = DbGeography.PolygonFromText("POLYGON((28 -25, 29 -25, 29 -26, 28 -26, 28 -25))", 4326);
            Assert.True(counterClockwise.Intersects(pretoria));
            Assert.False(clockwise.Intersects(pretoria));
            Assert.True(Brimemex.Core.Classes.Geolocation.isInside(clockwise, -25.7461, 28.1881));
        }

        [Fact]
        public void Seed_gives_a_company_its_user_and_the_views_the_given_sql_reads()
        {
            // The seed script runs after the schema, adding the admin user, the company setting,
            // clients, transaction types and templates read below.
            CreateDatabase(seed: true);

            using (var db = new DatabaseContext())
            {
                // Result blocks on each async call, because this test method is synchronous.
                User user = db.Users.Include(u => u.Company).SingleAsync(u => u.UserName == "admin").Result;
                Setting setting = db.Settings.SingleAsync(s => s.Company.CompanyID == user.Company.CompanyID).Result;
                dynamic developer = Newtonsoft.Json.JsonConvert.DeserializeObject(setting.Developer);
                // The Developer JSON's DefaultClientID must name a client of the admin's company,
                // which the next assertion checks.
                long clientID = developer.DefaultClientID;
                Assert.NotNull(db.Clients.FirstOrDefaultAsync(c => c.ClientID == clientID && c.Company.CompanyID == user.Company.CompanyID).Result);
                // FindAsync looks up transaction type 15 by its key. The seed must give it the
                // code LAB and a template invoice of that type.
                Assert.Equal("LAB", db.TransactionTypes.FindAsync(15L).Result.Code);
                Assert.True(db.Invoices.AnyAsync(i => i.IsTemplate && i.TransactionType.TransactionTypeID == 15).Result);
            }

            // Helpers reaches the database through SqlClient, so the TDS server must keep running
            // until this block ends.
            using (StartSqlServer())
            {
                // The stored hash must verify against the seeded password through BCrypt.
                string hash = Helpers.SQLCommandStringReader("SELECT PasswordHash FROM ApiPasswords WHERE UserName = 'admin'", "PasswordHash").Result;
                Assert.True(BCrypt.Net.BCrypt.Verify("brimemex", hash));

                // InvoiceGrid and StrawGrid must be queryable by name, and the LAB template
                // invoice must belong to client C0002.
                DataTable invoices = Helpers.GetDataTableAsync("SELECT * FROM InvoiceGrid WHERE Code = 'LAB' AND IsTemplate = 1").Result;
                Assert.Equal("C0002", invoices.Rows[0]["ClientNumber"]);
                DataTable straws = Helpers.GetDataTableAsync("SELECT * FROM StrawGrid ORDER BY StrawNumber").Result;
                Assert.Equal(3, straws.Rows.Count);
                // Each bracketed name with a dot is a single identifier. These lines check that
                // those tables exist and start empty; the count comes back as the string "0".
                Assert.Equal("0", Helpers.SQLCommandStringReader("SELECT COUNT(*) AS N FROM [cfg.JsonDocuments]", "N").Result);
                Assert.Equal(0, Helpers.GetDataTableAsync("SELECT * FROM [rpt.LabResultFact]").Result.Rows.Count);
            }
        }
    }
}

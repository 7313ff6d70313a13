using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Brimemex.Stubs.Api;
using Xunit;

namespace Brimemex.Tests
{
    /// <summary>The laboratory and document-view routes of stubs/api, called through Core.API.Laboratory and Core.API.Invoice.</summary>
    [Collection("Database")]
    public class ApiLaboratoryTests : IDisposable
    {
        private readonly ApiServer server;
        private readonly string databaseFile;

        public ApiLaboratoryTests()
        {
            DatabaseTests.CreateDatabase(seed: true);
            databaseFile = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "brimemex.db");
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "stubs/api/host.sql"))) folder = folder.Parent;
            Execute(File.ReadAllText(Path.Combine(folder.FullName, "stubs/api/host.sql")));

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new ApiServer(port);
            server.Start();

            Session.WebAPIPath = server.BaseAddress;
            Session.UserName = "admin";
            Session.Password = "brimemex";
            Session.User = new Core.Entities.User { UserID = 1, UserName = "admin" };
        }

        public void Dispose() => server.Dispose();

        private void Execute(string sql, params object[] values)
        {
            using (var connection = new SQLiteConnection("Data Source=" + databaseFile))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                command.ExecuteNonQuery();
            }
        }

        private static void Run(Func<Task> body) => Task.Run(body).GetAwaiter().GetResult();

        [Fact]
        public void DuplicateSimple_copies_the_template_and_Calculate_runs_on_the_copy() => Run(async () =>
        {
            string answer = await Core.API.Laboratory.DuplicateSimple(1, 1, new DateTime(2024, 3, 1), 1, 2);
            Assert.True(long.TryParse(answer, out long copyID), answer);
            using (var db = new DatabaseContext())
            {
                Invoice copy = db.Invoices.Find(copyID);
                Assert.False(copy.IsTemplate);
                Assert.Equal(2L, copy.Client.ClientID);
                Assert.Equal("LAB", copy.TransactionType.Code);
                Assert.False(string.IsNullOrEmpty(copy.InvoiceNumber));
                Assert.Equal(new[] { "PH", "EC", "ECOLI" },
                    db.Transactions.Where(t => t.Invoice.InvoiceID == copyID).OrderBy(t => t.DisplayOrder).Select(t => t.BillableItemCode).ToArray());
            }
            string calculated = await Core.API.Laboratory.Calculate(copyID);
            Assert.DoesNotContain("ERROR", calculated.ToUpper());
            Assert.StartsWith("Error: NotFound", await Core.API.Laboratory.Calculate(999));
        });

        [Fact]
        public void View_checks_the_token_and_answers_the_rendered_document() => Run(async () =>
        {
            string salt = Guid.NewGuid().ToString("N");
            Execute("UPDATE Invoices SET Salt = @p0, Hash = @p1 WHERE InvoiceID = 2", salt, Core.Classes.Helpers.CalculateMD5Hash("inv24-00001", salt));
            string url = await Core.API.Invoice.View("inv24-00001", "HTML", salt);
            Assert.NotNull(url);
            string html = File.ReadAllText(new Uri(url).LocalPath);
            Assert.Contains("INV24-00001", html);
            Assert.Contains("Semen evaluation", html);
            Assert.Null(await Core.API.Invoice.View("inv24-00001", "HTML", "wrong"));
        });
    }
}

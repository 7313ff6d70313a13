using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Microsoft.Win32;

namespace Brimemex.Core.Classes
{
    /// <summary>
    /// Shared helpers of every part: SQL through the configured provider, logging, localisation,
    /// registry, files and images.
    /// </summary>
    public partial class Helpers
    {
        /// <summary>
        /// The databases a raw query can reach. Brimemex is the program's own database (the
        /// DatabaseContext connection); the others are named connection strings in App.config.
        /// </summary>
        public enum DB : byte
        {
            Garvetia, FENMERIO, Server2DBConnection, Access, labstrawguard, Ran, Dalvolix, Brimemex, Live, BriritodataToLab, Altaro
        }

        private const string ContextConnectionName = "Brimemex.Core.Entities.DatabaseContext";

        public static string GetConnectionString(DB db)
        {
            if (db == DB.Brimemex)
                return ConfigurationManager.AppSettings["DBEndPoint"] ?? Session.ConnectionString;
            return ConfigurationManager.ConnectionStrings[db.ToString()]?.ConnectionString;
        }

        /// <summary>
        /// A closed connection of the provider configured for the database (App.config), so raw SQL
        /// runs on the same store as the DatabaseContext.
        /// </summary>
        public static DbConnection CreateConnection(DB db = DB.Brimemex)
        {
            var settings = ConfigurationManager.ConnectionStrings[db.ToString()]
                ?? ConfigurationManager.ConnectionStrings[ContextConnectionName];
            var connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
            connection.ConnectionString = GetConnectionString(db);
            return connection;
        }

        public static bool IsDevDB()
        {
            return (GetConnectionString(DB.Brimemex) ?? "").IndexOf("Dev", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        // The SQL calls below continue on any thread (ConfigureAwait(false)): SqlClient completes them on the
        // thread pool, and callers that wait on them from the UI thread (GetDataTable) must not deadlock.
        public static async Task<int> SQLQuery(string sql, DB db = DB.Brimemex)
        {
            // An empty batch runs nothing, as on the server; SqlClient refuses to send one.
            if (string.IsNullOrWhiteSpace(sql)) return 0;
            using (var connection = CreateConnection(db))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                await connection.OpenAsync().ConfigureAwait(false);
                return await command.ExecuteNonQueryAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The named column of the first row as text; "" when the query returns no row.
        /// </summary>
        public static async Task<string> SQLCommandStringReader(string sql, string column, DB db = DB.Brimemex)
        {
            using (var connection = CreateConnection(db))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                await connection.OpenAsync().ConfigureAwait(false);
                using (var reader = await command.ExecuteReaderAsync().ConfigureAwait(false))
                    return await reader.ReadAsync().ConfigureAwait(false) ? FormatNull(reader[column]) : "";
            }
        }

        public static Task<string> SQLCommandReader(string sql, string column, DB db = DB.Brimemex)
        {
            return SQLCommandStringReader(sql, column, db);
        }

        public static async Task<DataTable> GetDataTableAsync(string sql, DB db = DB.Brimemex)
        {
            using (var connection = CreateConnection(db))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                await connection.OpenAsync().ConfigureAwait(false);
                var table = new DataTable();
                using (var reader = await command.ExecuteReaderAsync().ConfigureAwait(false))
                    table.Load(reader);
                return table;
            }
        }

        /// <summary>
        /// Tries the query up to attempts times, waiting delayMilliseconds between failures; the
        /// last failure is thrown.
        /// </summary>
        public static async Task<DataTable> GetDataTableAsync(string sql, int attempts, int delayMilliseconds)
        {
            for (var attempt = 1; ; attempt++)
            {
                try { return await GetDataTableAsync(sql); }
                catch (DbException) when (attempt < attempts) { await Task.Delay(delayMilliseconds); }
            }
        }

        public static DataTable GetDataTable(string sql)
        {
            return GetDataTableAsync(sql).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Writes an entry to the EventLogs table (and the trace). Logging never throws: a failed
        /// write is only traced.
        /// </summary>
        public static void Log(string tag, string description)
        {
            LogAsync(tag, description).GetAwaiter().GetResult();
        }

        public static async Task LogAsync(string tag, string description)
        {
            Trace.WriteLine(tag + ": " + description);
            try
            {
                using (var db = new DatabaseContext())
                {
                    db.EventLogs.Add(new Entities.EventLog { Tag = tag ?? "", Description = description ?? "", CreatedBy = Session.User?.UserName ?? "" });
                    await db.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Log failed: " + ex.Message);
            }
        }

        /// <summary>
        /// The company's localised phrases keyed by their bare token, for the language and the
        /// uses asked for (GUI, report, app/actions).
        /// </summary>
        public static Dictionary<string, string> CreateDictionary(byte language, long companyID, bool isGUI = false, bool isReport = false, bool showAction = false)
        {
            var dictionary = new Dictionary<string, string>();
            using (var db = new DatabaseContext())
            {
                var lang = (Languages)language;
                var rows = db.Localizations
                    .Where(l => l.Language == lang && l.Company.CompanyID == companyID && !l.IsDeleted
                        && ((isGUI && l.IsGUIEnabled) || (isReport && l.IsReportEnabled) || (showAction && l.IsAppEnabled)))
                    .OrderBy(l => l.Position).ToList();
                foreach (var row in rows)
                    dictionary[row.Token] = row.Phrase;
            }
            return dictionary;
        }

        public static Dictionary<string, string> CreateDictionary(Languages language, long companyID, bool isGUI = false, bool isReport = false, bool showAction = false)
        {
            return CreateDictionary((byte)language, companyID, isGUI, isReport, showAction);
        }

        /// <summary>
        /// Replaces each "*|Token|*" in text whose token the dictionary holds; unknown tokens stay.
        /// </summary>
        public static string Translate(string text, Dictionary<string, string> dictionary)
        {
            if (string.IsNullOrEmpty(text) || dictionary == null)
                return text ?? "";
            return Regex.Replace(text, @"\*\|(.+?)\|\*", m => dictionary.TryGetValue(m.Groups[1].Value, out var phrase) ? phrase : m.Value);
        }

        /// <summary>
        /// The signed-in company's GUI phrase for a plain word; the word itself when there is none.
        /// </summary>
        public static string LocaliseText(string text)
        {
            return text != null && Session.GUIDictionary.TryGetValue(text, out var phrase) ? phrase : text;
        }

        public static Control LocaliseControl2(Control control)
        {
            control.Text = LocaliseText(control.Text);
            foreach (Control child in control.Controls)
                LocaliseControl2(child);
            return control;
        }

        /// <summary>
        /// The text between the first start marker and the next end marker; "" when either is missing.
        /// </summary>
        public static string GetString(string source, string start, string end)
        {
            var from = source.IndexOf(start, StringComparison.Ordinal);
            if (from < 0) return "";
            from += start.Length;
            var to = source.IndexOf(end, from, StringComparison.Ordinal);
            return to < 0 ? "" : source.Substring(from, to - from);
        }

        public static string CalculateMD5Hash(string input, string salt)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input + salt));
                var sb = new StringBuilder();
                foreach (var b in hash)
                    sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }

        public static string RelativeDate(DateTime date)
        {
            var span = DateTime.Now - date;
            if (span.TotalMinutes < 1) return "just now";
            if (span.TotalHours < 1) return $"{(int)span.TotalMinutes} minute(s) ago";
            if (span.TotalDays < 1) return $"{(int)span.TotalHours} hour(s) ago";
            if (span.TotalDays < 30) return $"{(int)span.TotalDays} day(s) ago";
            if (span.TotalDays < 365) return $"{(int)(span.TotalDays / 30)} month(s) ago";
            return $"{(int)(span.TotalDays / 365)} year(s) ago";
        }

        public static string FormatNull(object value)
        {
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }

        public static bool ConfirmRequest()
        {
            return MessageBox.Show("Are you sure?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private const string RegistryPath = @"Software\Brimemex";

        public static void WriteToRegistry(string name, string value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(RegistryPath))
                key.SetValue(name, value);
        }

        public static object ReadFromRegistry(string name)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(RegistryPath))
                return key?.GetValue(name);
        }

        /// <summary>
        /// Writes the template's stored file to a new temporary file and returns its path.
        /// </summary>
        public static string CreateFileFromReportTemplateBLOB(ReportTemplate reportTemplate)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + GetFileExtensionFromFileType(reportTemplate.Extension));
            File.WriteAllBytes(path, reportTemplate.BLOB ?? new byte[0]);
            return path;
        }

        /// <summary>
        /// Copies a resource embedded in Brimemex.Core to a temporary file and returns its path.
        /// </summary>
        public static string CreateFileFromResource(string resourceName)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(resourceName));
            using (var resource = typeof(Helpers).Assembly.GetManifestResourceStream(resourceName))
            using (var file = File.Create(path))
                resource.CopyTo(file);
            return path;
        }

        public static string GetFileExtensionFromFileType(Extensions extension)
        {
            switch (extension)
            {
                case Extensions.HTML: return "html";
                case Extensions.Excel:
                case Extensions.EXCEL: return "xlsx";
                case Extensions.Word:
                case Extensions.DOCX: return "docx";
                case Extensions.WORDXML: return "xml";
                case Extensions.PDF: return "pdf";
                case Extensions.Image: return "jpg";
                default: return "txt";
            }
        }

        /// <summary>
        /// Writes the table as CSV, quoting each value.
        /// </summary>
        public static void WriteDataTable(DataTable table, TextWriter writer, bool includeHeaders)
        {
            string Quote(object value) => "\"" + FormatNull(value).Replace("\"", "\"\"") + "\"";
            if (includeHeaders)
                writer.WriteLine(string.Join(",", table.Columns.Cast<DataColumn>().Select(c => Quote(c.ColumnName))));
            foreach (DataRow row in table.Rows)
                writer.WriteLine(string.Join(",", row.ItemArray.Select(Quote)));
        }

        /// <summary>
        /// Downloads an image; null when it cannot be fetched or read.
        /// </summary>
        public static async Task<Bitmap> URLToBitmap(string url)
        {
            try
            {
                using (var client = new HttpClient())
                using (var stream = await client.GetStreamAsync(url))
                    return new Bitmap(stream);
            }
            catch (Exception ex)
            {
                Log("URLToBitmap", url + ": " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Scales the image to cover width x height and crops the centre to that size.
        /// </summary>
        public static Bitmap CropImage(Bitmap image, int width, int height)
        {
            var scale = Math.Max((double)width / image.Width, (double)height / image.Height);
            var scaledWidth = (int)Math.Ceiling(image.Width * scale);
            var scaledHeight = (int)Math.Ceiling(image.Height * scale);
            var result = new Bitmap(width, height);
            using (var graphics = Graphics.FromImage(result))
                graphics.DrawImage(image, (width - scaledWidth) / 2, (height - scaledHeight) / 2, scaledWidth, scaledHeight);
            return result;
        }

        public static Version GetAppVersionObject()
        {
            return (Assembly.GetEntryAssembly() ?? typeof(Helpers).Assembly).GetName().Version;
        }

        public static string GetAppVersion()
        {
            return GetAppVersionObject()?.ToString() ?? "";
        }

        /// <summary>
        /// The build shown when the program does not run from an installed package: the version and
        /// the executable's build time.
        /// </summary>
        public static string GetUnpackagedBuildDisplay()
        {
            var location = (Assembly.GetEntryAssembly() ?? typeof(Helpers).Assembly).Location;
            return $"{GetAppVersion()} (build {File.GetLastWriteTime(location):yyyy-MM-dd HH:mm})";
        }
    }
}

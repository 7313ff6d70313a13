using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Brimemex.Core.Classes
{
    /// <summary>
    /// A named JSON document from the cfg.JsonDocuments table,
    /// along with the metadata that governs it. Json is the stored
    /// document itself; Version counts saves and is what concurrent
    /// editors race on.
    /// </summary>
    public sealed class JsonDocument
    {
        public long JsonDocumentID { get; set; }
        public long CompanyID { get; set; }
        public string Name { get; set; }
        public string Json { get; set; }
        public int Version { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; }
        public DateTime UpdatedAt { get; set; }
        public string UpdatedBy { get; set; }
    }

    /// <summary>Loads, lists and saves JSON documents in cfg.JsonDocuments.</summary>
    public static class JsonDocumentStore
    {

        /// <summary>
        /// Returns null when the company has no document with this name.
        /// </summary>
        public static JsonDocument Load(long companyID, string name, string connectionString = null)
        {
            using (var connection = OpenConnection(connectionString))
            using (var command = new System.Data.SqlClient.SqlCommand(
                "SELECT JsonDocumentID, CompanyID, Name, Json, Version, CreatedAt, CreatedBy, UpdatedAt, UpdatedBy FROM cfg.JsonDocuments WHERE CompanyID = @companyID AND Name = @name", connection))
            {
                command.Parameters.Add("@companyID", System.Data.SqlDbType.BigInt).Value = companyID;
                command.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 100).Value = name;
                using (var reader = command.ExecuteReader())
                    return reader.Read() ? ReadDocument(reader) : null;
            }
        }

        /// <summary>
        /// Rows come back sorted by name; an empty list means the company has no documents.
        /// </summary>
        public static List<JsonDocument> List(long companyID, string connectionString = null)
        {
            var documents = new List<JsonDocument>();
            using (var connection = OpenConnection(connectionString))
            using (var command = new System.Data.SqlClient.SqlCommand(
                "SELECT JsonDocumentID, CompanyID, Name, Json, Version, CreatedAt, CreatedBy, UpdatedAt, UpdatedBy FROM cfg.JsonDocuments WHERE CompanyID = @companyID ORDER BY Name", connection))
            {
                command.Parameters.Add("@companyID", System.Data.SqlDbType.BigInt).Value = companyID;
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        documents.Add(ReadDocument(reader));
            }
            return documents;
        }

        /// <summary>
        /// Saves a document as text. With no expectedVersion this is a plain upsert, last write wins.
        /// With one, the save is conditional - existing documents are updated only where their version
        /// still matches, and a JsonDocumentConcurrencyException is thrown where another editor has
        /// saved since. A document that does not exist yet is inserted.
        /// </summary>
        public static JsonDocument Save(long companyID, string name, string json,
            int? expectedVersion, string userName, string connectionString = null)
        {
            // A blank name is rejected before any connection is opened.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("A document name is required.", "name");
            try
            {
                // Null is parsed as an empty string, which fails, so a null document is rejected
                // as invalid JSON.
                Newtonsoft.Json.Linq.JToken.Parse(json ?? "");
            }
            catch (Exception ex)
            {
                throw new ArgumentException("The document is not valid JSON: " + ex.Message, "json");
            }

            using (var connection = OpenConnection(connectionString))
            {
                // UPDATE first: where the row doesn't exist this update affects nothing.
                using (var command = new System.Data.SqlClient.SqlCommand(
                    "UPDATE cfg.JsonDocuments SET Json = @json, Version = Version + 1, UpdatedAt = GETDATE(), UpdatedBy = @user " +
                    "WHERE CompanyID = @companyID AND Name = @name" + (expectedVersion.HasValue ? " AND Version = @expectedVersion" : ""), connection))
                {
                    // Save always returns the row as re-read from the database, so Version and the
                    // timestamps reflect what the server set.
                    AddSaveParameters(command, companyID, name, json, userName);
                    if (expectedVersion.HasValue)
                        command.Parameters.Add("@expectedVersion", System.Data.SqlDbType.Int).Value = expectedVersion.Value;
                    // A loaded document at Version 3 saved with expectedVersion 3 becomes Version
                    // 4; a second editor still holding 3 then updates nothing.
                    if (command.ExecuteNonQuery() > 0)
                        return LoadOn(connection, companyID, name);
                }

                // Nothing updated. If a version was expected, distinguish a lost race (the document
                // still exists, at another version) from a document that doesn't exist yet - the
                // latter falls through and is inserted, where an unconditional save would insert too.
                if (expectedVersion.HasValue && Exists(connection, companyID, name))
                    throw new JsonDocumentConcurrencyException(name, expectedVersion.Value);

                // The insert sets no Version or CreatedAt, so those come from the table's column
                // defaults.
                using (var command = new System.Data.SqlClient.SqlCommand(
                    "INSERT INTO cfg.JsonDocuments (CompanyID, Name, Json, CreatedBy, UpdatedBy) " +
                    "VALUES (@companyID, @name, @json, @user, @user)", connection))
                {
                    // A concurrent insert of the same name between the checks above and this
                    // insert is not caught here.
                    AddSaveParameters(command, companyID, name, json, userName);
                    command.ExecuteNonQuery();
                }
                // Re-read on the same connection so the caller sees the generated ID and the
                // defaulted columns.
                return LoadOn(connection, companyID, name);
            }
        }

        private static void AddSaveParameters(System.Data.SqlClient.SqlCommand command, long companyID,
            string name, string json, string userName)
        {
            command.Parameters.Add("@companyID", System.Data.SqlDbType.BigInt).Value = companyID;
            command.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 100).Value = name;
            // A size of -1 sends the document as NVARCHAR(MAX), so long documents are not
            // truncated.
            command.Parameters.Add("@json", System.Data.SqlDbType.NVarChar, -1).Value = json;
            // A null user name is stored as an empty string, so CreatedBy and UpdatedBy are never
            // null.
            command.Parameters.Add("@user", System.Data.SqlDbType.NVarChar, 256).Value = (object)userName ?? "";
        }

        private static bool Exists(System.Data.SqlClient.SqlConnection connection, long companyID, string name)
        {
            using (var command = new System.Data.SqlClient.SqlCommand(
                "SELECT COUNT(*) FROM cfg.JsonDocuments WHERE CompanyID = @companyID AND Name = @name", connection))
            {
                command.Parameters.Add("@companyID", System.Data.SqlDbType.BigInt).Value = companyID;
                command.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 100).Value = name;
                // COUNT(*) comes back as an int, so the cast holds.
                return (int)command.ExecuteScalar() > 0;
            }
        }

        private static JsonDocument LoadOn(System.Data.SqlClient.SqlConnection connection, long companyID, string name)
        {
            using (var command = new System.Data.SqlClient.SqlCommand(
                "SELECT JsonDocumentID, CompanyID, Name, Json, Version, CreatedAt, CreatedBy, UpdatedAt, UpdatedBy FROM cfg.JsonDocuments WHERE CompanyID = @companyID AND Name = @name", connection))
            {
                command.Parameters.Add("@companyID", System.Data.SqlDbType.BigInt).Value = companyID;
                command.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 100).Value = name;
                using (var reader = command.ExecuteReader())
                    return reader.Read() ? ReadDocument(reader) : null;
            }
        }

        /// <summary>
        /// Columns are read by position, so every SELECT feeding this must list them in this same
        /// order.
        /// </summary>
        private static JsonDocument ReadDocument(System.Data.IDataRecord reader)
        {
            return new JsonDocument
            {
                JsonDocumentID = reader.GetInt64(0),
                CompanyID = reader.GetInt64(1),
                Name = reader.GetString(2),
                Json = reader.GetString(3),
                Version = reader.GetInt32(4),
                CreatedAt = reader.GetDateTime(5),
                CreatedBy = reader.GetString(6),
                UpdatedAt = reader.GetDateTime(7),
                UpdatedBy = reader.GetString(8),
            };
        }

        /// <summary>
        /// Without a connection string, the Entity Framework context's string is borrowed and the
        /// context disposed straight away.
        /// </summary>
        private static System.Data.SqlClient.SqlConnection OpenConnection(string connectionString)
        { 
            if (string.IsNullOrWhiteSpace(connectionString))
                using (var db = new Entities.DatabaseContext())
                    connectionString = db.Database.Connection.ConnectionString;
            var connection = Db.NewConnection(connectionString);
            // The connection is returned open; callers own it and dispose it through their using
            // blocks.
            connection.Open();
            return connection;
        }
    }
    
    /// <summary>
    /// Raised when a document save's expected version no longer matches - another editor has
    /// saved since the document was loaded.
    /// </summary>
    public sealed class JsonDocumentConcurrencyException : Exception
    {
        /// <summary>
        /// The message tells the user to reload, because the stored version has moved past the one
        /// they edited.
        /// </summary>
        public JsonDocumentConcurrencyException(string name, int expectedVersion)
            : base($"The document '{name}' was changed by someone else since version {expectedVersion} was loaded. " +
                   "Reload it and re-apply your changes.") { }
    }
} 

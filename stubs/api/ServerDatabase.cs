// Stands in for the web API's own database access: the replacement answers from the same SQLite file
// as the program, through Brimemex.Core's DatabaseContext configured by the shared App.config.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using Brimemex.Core.Entities;

namespace Brimemex.Stubs.Api
{
    public static class ServerDatabase
    {
        /// <summary>
        /// The configured connection string (DBEndPoint, else the named connection), read once: under
        /// Mono, a first System.Web.HttpUtility.UrlEncode anywhere in the process swaps the configuration
        /// system for the web one, and appSettings read empty from then on.
        /// </summary>
        private static readonly Lazy<string> Configured = new Lazy<string>(() =>
            ConfigurationManager.AppSettings["DBEndPoint"]
            ?? ConfigurationManager.ConnectionStrings["Brimemex.Core.Entities.DatabaseContext"]?.ConnectionString
            ?? "");

        /// <summary>Reads the configuration while it is still the program's own.</summary>
        public static void Initialize() => Configured.Value.ToString();

        /// <summary>
        /// The configured connection string with |DataDirectory| written out, so the client that
        /// receives it (system/session) opens the same file.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                string dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                if (string.IsNullOrEmpty(dataDirectory)) dataDirectory = AppDomain.CurrentDomain.BaseDirectory;
                if (!dataDirectory.EndsWith(Path.DirectorySeparatorChar.ToString())) dataDirectory += Path.DirectorySeparatorChar;
                return Configured.Value.Replace("|DataDirectory|", dataDirectory);
            }
        }

        /// <summary>A context on the configured database that hands out plain entities (no proxies, no lazy loading) for JSON.</summary>
        public static DatabaseContext Open()
        {
            var db = new DatabaseContext();
            if (Configured.Value != "") db.Database.Connection.ConnectionString = Configured.Value;
            db.Configuration.ProxyCreationEnabled = false;
            db.Configuration.LazyLoadingEnabled = false;
            return db;
        }

        /// <summary>Runs SQL with values as parameters @p0, @p1 … on the context's connection; answers the rows affected.</summary>
        public static int Execute(DatabaseContext db, string sql, params object[] values)
        {
            using (DbCommand command = Command(db, sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>Runs a query with values as parameters @p0, @p1 … and maps each row.</summary>
        public static List<T> Query<T>(DatabaseContext db, string sql, Func<IDataRecord, T> map, params object[] values)
        {
            var rows = new List<T>();
            using (DbCommand command = Command(db, sql, values))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read()) rows.Add(map(reader));
            }
            return rows;
        }

        /// <summary>Opens the connection when needed and begins a transaction on it.</summary>
        public static DbTransaction BeginTransactionOpen(this DbConnection connection)
        {
            if (connection.State != ConnectionState.Open) connection.Open();
            return connection.BeginTransaction();
        }

        private static DbCommand Command(DatabaseContext db, string sql, object[] values)
        {
            DbConnection connection = db.Database.Connection;
            if (connection.State != ConnectionState.Open) connection.Open();
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                parameter.Value = values[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }
    }
}

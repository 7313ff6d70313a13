// Stand-in for SQL Server: one SqlClient connection to the TDS endpoint, run on the program's
// SQLite file.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Brimemex.Stubs.SqlServer
{
    /// <summary>
    /// One client connection: reads TDS messages (pre-login, login, SQL batches, RPCs,
    /// transaction requests, attentions) and answers them from one SQLite connection that lives
    /// as long as the client's.
    /// </summary>
    internal sealed class TdsSession : IDisposable
    {
        private const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        private const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        private const int SelectCommand = 0xC1, OtherCommand = 0xC3;

        private readonly Stream stream;
        private readonly string dataFolder;
        private int packetSize = 4096;
        private byte packetId;
        private SQLiteConnection db;
        private SqlRewriter rewriter;
        private long transactionId;

        public TdsSession(Stream stream, string dataFolder)
        {
            this.stream = stream;
            this.dataFolder = dataFolder;
        }

        public void Run()
        {
            while (ReadMessage(out byte type, out byte status, out byte[] message))
            {
                var writer = new TdsWriter();
                if (type == 0x12)
                    PreLogin(writer);
                else if (type == 0x10)
                {
                    // The answer still goes out in 4096-byte packets; the new size holds after it.
                    int size = Login(message, writer);
                    Send(writer.ToArray());
                    packetSize = size;
                    continue;
                }
                else if (type == 0x06)
                    writer.Done(Done, DoneAttention, 0, 0);
                else
                {
                    try
                    {
                        // Pooled connections ask for a reset on their first request after reuse
                        // (0x08); 0x10 resets but keeps the transaction.
                        if ((status & 0x18) != 0) Reset((status & 0x08) != 0);
                        Request(type, message, writer);
                    }
                    catch (Exception e)
                    {
                        writer.Error(e.Message);
                        writer.Done(type == 0x03 ? DoneProc : Done, DoneError, 0, 0);
                    }
                }
                Send(writer.ToArray());
            }
        }

        /// <summary>Reads one whole message, joining its packets; false when the client has gone.</summary>
        private bool ReadMessage(out byte type, out byte status, out byte[] message)
        {
            var body = new MemoryStream();
            var header = new byte[8];
            type = status = 0;
            message = null;
            for (bool first = true; ; first = false)
            {
                if (!ReadExactly(header)) return false;
                if (first) { type = header[0]; status = header[1]; }
                var data = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadExactly(data)) return false;
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0) break;
            }
            message = body.ToArray();
            return true;
        }

        private bool ReadExactly(byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
                if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0) return false;
            return true;
        }

        /// <summary>Sends a tabular response, split into packets of the negotiated size.</summary>
        private void Send(byte[] data)
        {
            int chunk = packetSize - 8, offset = 0;
            do
            {
                int length = Math.Min(chunk, data.Length - offset);
                bool last = offset + length == data.Length;
                var header = new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0x33, ++packetId, 0 };
                stream.Write(header, 0, 8);
                stream.Write(data, offset, length);
                offset += length;
            } while (offset < data.Length);
            stream.Flush();
        }

        /// <summary>VERSION 14.0.1000, no encryption (ENCRYPT_NOT_SUP), no instance, no MARS.</summary>
        private static void PreLogin(TdsWriter w)
        {
            var options = new[] { new byte[] { 14, 0, 0x03, 0xE8, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.U8((byte)i);
                w.U16BE(offset);
                w.U16BE(options[i].Length);
                offset += options[i].Length;
            }
            w.U8(0xFF);
            foreach (var option in options) w.Bytes(option);
        }

        /// <summary>
        /// Accepts any user: opens the database file the login names and answers with its
        /// database, collation and packet size, then the login acknowledgement.
        /// </summary>
        private int Login(byte[] m, TdsWriter w)
        {
            int requested = BitConverter.ToInt32(m, 8);
            string database = Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, 68), BitConverter.ToUInt16(m, 70) * 2);
            if (database == "") database = "Brimemex";
            string file = Path.Combine(dataFolder, database.ToLowerInvariant() + ".db");
            try
            {
                db = new SQLiteConnection("Data Source=" + file + ";Default Timeout=30;FailIfMissing=True");
                db.Open();
                // SQL Server enforces the schema's foreign keys (a delete of a row still referenced
                // fails, and the caller's transaction rolls back); SQLite only when asked.
                Run("PRAGMA foreign_keys = ON");
                rewriter = new SqlRewriter(db);
            }
            catch (Exception e)
            {
                w.Error("Cannot open database \"" + database + "\" (" + file + ") requested by the login. " + e.Message);
                w.Done(Done, DoneError, 0, 0);
                return packetSize;
            }
            int size = requested >= 512 && requested <= 32767 ? requested : packetSize;
            w.EnvChange(1, database, "master");
            w.EnvChange(7, TdsWriter.Collation, new byte[0]);
            w.EnvChange(4, size.ToString(), packetSize.ToString());
            w.LoginAck();
            w.Done(Done, 0, 0, 0);
            return size;
        }

        /// <summary>A pooled connection's reset: no temporary tables (and, unless kept, no open transaction) survive it.</summary>
        private void Reset(bool rollback)
        {
            if (rollback && !db.AutoCommit) Run("ROLLBACK");
            var tables = new List<string>();
            using (var command = new SQLiteCommand("SELECT name FROM sqlite_temp_master WHERE type = 'table'", db))
            using (var reader = command.ExecuteReader())
                while (reader.Read()) tables.Add(reader.GetString(0));
            foreach (string table in tables) Run("DROP TABLE temp.[" + table + "]");
        }

        private void Request(byte type, byte[] message, TdsWriter w)
        {
            if (db == null) throw new InvalidOperationException("Not logged in.");
            var r = new TdsReader(message, BitConverter.ToInt32(message, 0)); // past ALL_HEADERS
            if (type == 0x01)
                Execute(r.Chars((message.Length - r.Position) / 2), new List<KeyValuePair<string, object>>(), false, w);
            else if (type == 0x03)
                Rpc(r, w);
            else if (type == 0x0E)
                TransactionRequest(r.U16(), w);
            else
                throw new NotSupportedException("TDS message type 0x" + type.ToString("X2"));
        }

        /// <summary>
        /// sp_executesql (by id 10 or name): the statement, the declaration text, then the named
        /// parameters. Any other procedure is run as EXEC of its name.
        /// </summary>
        private void Rpc(TdsReader r, TdsWriter w)
        {
            int nameLength = r.U16();
            string procedure = nameLength == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "") : r.Chars(nameLength);
            r.U16(); // option flags
            var parameters = new List<KeyValuePair<string, object>>();
            while (!r.AtEnd)
            {
                string name = r.Chars(r.U8());
                r.U8(); // status flags
                parameters.Add(new KeyValuePair<string, object>(name, r.Value()));
            }
            if (procedure.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
                Execute((string)parameters[0].Value, parameters.Skip(1).Where(p => p.Key.StartsWith("@") && p.Key != "@params").ToList(), true, w);
            else
                Execute("EXEC " + procedure, parameters, true, w);
        }

        /// <summary>TM_BEGIN_XACT (5), TM_COMMIT_XACT (7) and TM_ROLLBACK_XACT (8); others just succeed.</summary>
        private void TransactionRequest(int request, TdsWriter w)
        {
            var descriptor = BitConverter.GetBytes(transactionId);
            if (request == 5)
            {
                if (db.AutoCommit) Run("BEGIN IMMEDIATE");
                w.EnvChange(8, BitConverter.GetBytes(++transactionId), new byte[0]);
            }
            else if (request == 7 || request == 8)
            {
                if (!db.AutoCommit) Run(request == 7 ? "COMMIT" : "ROLLBACK");
                w.EnvChange((byte)(request == 7 ? 9 : 10), new byte[0], descriptor);
            }
            w.Done(Done, 0, 0, 0);
        }

        /// <summary>
        /// Runs a batch statement by statement: a result set (COLMETADATA, ROWs) where there is
        /// one, and a DONE (DONEINPROC within an RPC) with the row count after each. An error
        /// stops the batch with an ERROR token; the connection stays usable.
        /// </summary>
        private void Execute(string tsql, List<KeyValuePair<string, object>> parameters, bool rpc, TdsWriter w)
        {
            var strings = new HashSet<string>(parameters.Where(p => p.Value is string).Select(p => p.Key), StringComparer.OrdinalIgnoreCase);
            var statements = rewriter.Rewrite(tsql, strings);
            for (int i = 0; i < statements.Count; i++)
            {
                var statement = statements[i];
                int more = rpc || i < statements.Count - 1 ? DoneMore : 0;
                using (var command = new SQLiteCommand(statement.Sql, db))
                {
                    foreach (var p in parameters)
                        if (Regex.IsMatch(statement.Sql, Regex.Escape(p.Key) + @"(?![\w@#$])", RegexOptions.IgnoreCase))
                            command.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.FieldCount > 0)
                            w.Done(rpc ? DoneInProc : Done, more | DoneCount, SelectCommand, Results.Write(reader, statement.Hints, rewriter.ViewHints, w));
                        else if (statement.CountsRows)
                            w.Done(rpc ? DoneInProc : Done, more | DoneCount, OtherCommand, reader.RecordsAffected);
                        else
                            w.Done(rpc ? DoneInProc : Done, more, 0, 0);
                    }
                }
            }
            if (rpc)
            {
                w.ReturnStatus(0);
                w.Done(DoneProc, 0, 0, 0);
            }
            else if (statements.Count == 0)
                w.Done(Done, 0, 0, 0);
        }

        private void Run(string sql)
        {
            using (var command = new SQLiteCommand(sql, db)) command.ExecuteNonQuery();
        }

        public void Dispose()
        {
            db?.Dispose();
        }
    }
}

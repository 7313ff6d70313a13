// Stand-in for SQL Server: result sets of the program's SQLite file, typed and written as SQL
// Server would send them to the program's SqlClient code.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Brimemex.Stubs.SqlServer
{
    internal enum SqlKind { TinyInt, SmallInt, Int, BigInt, Bit, Decimal, Float, DateTime, NVarChar, VarBinary, Guid }

    /// <summary>
    /// The SQL Server type a result column is sent as, so that SqlDataReader's typed getters and
    /// DataTable columns get what SQL Server would give.
    /// </summary>
    internal sealed class SqlType
    {
        public SqlKind Kind;
        public byte Precision = 18, Scale = 2;

        private static readonly Dictionary<string, SqlKind> Names = new Dictionary<string, SqlKind>
        {
            ["INTEGER"] = SqlKind.BigInt, ["BIGINT"] = SqlKind.BigInt, ["INT"] = SqlKind.Int, ["SMALLINT"] = SqlKind.SmallInt, ["TINYINT"] = SqlKind.TinyInt,
            ["BIT"] = SqlKind.Bit, ["BOOLEAN"] = SqlKind.Bit, ["DECIMAL"] = SqlKind.Decimal, ["NUMERIC"] = SqlKind.Decimal, ["MONEY"] = SqlKind.Decimal,
            ["DATETIME"] = SqlKind.DateTime, ["DATE"] = SqlKind.DateTime, ["DATETIME2"] = SqlKind.DateTime, ["SMALLDATETIME"] = SqlKind.DateTime,
            ["REAL"] = SqlKind.Float, ["FLOAT"] = SqlKind.Float, ["DOUBLE"] = SqlKind.Float, ["BLOB"] = SqlKind.VarBinary, ["VARBINARY"] = SqlKind.VarBinary,
            ["BINARY"] = SqlKind.VarBinary, ["IMAGE"] = SqlKind.VarBinary, ["UNIQUEIDENTIFIER"] = SqlKind.Guid, ["GUID"] = SqlKind.Guid,
        };

        /// <summary>
        /// From a declared SQLite type (or a SQL Server type name): INTEGER and BIGINT are bigint,
        /// INT int, DECIMAL(p,s) decimal(p,s) (18,2 without them), TEXT and the char types
        /// nvarchar(max), and so on; null when it names none.
        /// </summary>
        public static SqlType FromDeclared(string declared)
        {
            var m = Regex.Match(declared ?? "", @"^\s*(\w+)[^(]*(?:\(\s*(\d+)?\s*(?:,\s*(\d+))?)?");
            string name = m.Groups[1].Value.ToUpperInvariant();
            if (!Names.TryGetValue(name, out SqlKind kind))
                return name.Contains("CHAR") || name.Contains("TEXT") || name.Contains("CLOB") ? new SqlType { Kind = SqlKind.NVarChar } : null;
            var type = new SqlType { Kind = kind };
            if (name == "MONEY") { type.Precision = 19; type.Scale = 4; }
            else if (m.Groups[2].Success)
            {
                type.Precision = byte.Parse(m.Groups[2].Value);
                type.Scale = m.Groups[3].Success ? byte.Parse(m.Groups[3].Value) : (byte)0;
            }
            return type;
        }

        /// <summary>
        /// The preferred type where every value of the column converts to it; otherwise the type
        /// of the values themselves (bigint, float, varbinary, else nvarchar).
        /// </summary>
        public static SqlType Choose(SqlType preferred, List<object[]> rows, int column)
        {
            var values = rows.Select(r => r[column]).Where(v => v != null).ToList();
            if (preferred != null && values.All(preferred.Accepts)) return preferred;
            if (values.Count > 0 && values.All(v => v is long)) return new SqlType { Kind = SqlKind.BigInt };
            if (values.Count > 0 && values.All(v => v is long || v is double)) return new SqlType { Kind = SqlKind.Float };
            if (values.Count > 0 && values.All(v => v is byte[])) return new SqlType { Kind = SqlKind.VarBinary };
            return new SqlType { Kind = SqlKind.NVarChar };
        }

        private bool Accepts(object v)
        {
            switch (Kind)
            {
                case SqlKind.NVarChar: return !(v is byte[]);
                case SqlKind.VarBinary: return v is byte[] || v is string;
                case SqlKind.Guid: return v is byte[] b ? b.Length == 16 : v is string s && Guid.TryParse(s, out _);
                case SqlKind.DateTime: return v is double || v is string && Date(v) != null;
                case SqlKind.Decimal: case SqlKind.Float:
                    return v is long || v is double || v is string s2 && double.TryParse(s2, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
                default:
                    return v is long || v is double d && d == Math.Floor(d) || v is string s3 && (long.TryParse(s3, out _) || Kind == SqlKind.Bit && bool.TryParse(s3, out _));
            }
        }

        /// <summary>A stored date as System.Data.SQLite reads it (ISO 8601 text or a Julian day); null if it is none.</summary>
        private static DateTime? Date(object v)
        {
            try { return v is double d ? SQLiteConvert.ToDateTime(d, DateTimeKind.Unspecified) : SQLiteConvert.ToDateTime((string)v, SQLiteDateFormats.ISO8601, DateTimeKind.Unspecified, null); }
            catch (FormatException) { return null; }
        }

        /// <summary>COLMETADATA's TYPE_INFO.</summary>
        public void WriteTypeInfo(TdsWriter w)
        {
            switch (Kind)
            {
                case SqlKind.Bit: w.U8(0x68); w.U8(1); break;
                case SqlKind.Decimal: w.U8(0x6A); w.U8(17); w.U8(Precision); w.U8(Scale); break;
                case SqlKind.Float: w.U8(0x6D); w.U8(8); break;
                case SqlKind.DateTime: w.U8(0x2A); w.U8(7); break;
                case SqlKind.NVarChar: w.U8(0xE7); w.U16(0xFFFF); w.Bytes(TdsWriter.Collation); break;
                case SqlKind.VarBinary: w.U8(0xA5); w.U16(0xFFFF); break;
                case SqlKind.Guid: w.U8(0x24); w.U8(16); break;
                default: w.U8(0x26); w.U8(IntSize); break;
            }
        }

        private byte IntSize => Kind == SqlKind.TinyInt ? (byte)1 : Kind == SqlKind.SmallInt ? (byte)2 : Kind == SqlKind.Int ? (byte)4 : (byte)8;

        /// <summary>A ROW value, converted to this type (NULL as this type's NULL).</summary>
        public void WriteValue(TdsWriter w, object v)
        {
            if (v == null)
            {
                if (Kind == SqlKind.NVarChar || Kind == SqlKind.VarBinary) w.U64(ulong.MaxValue); else w.U8(0);
                return;
            }
            var invariant = CultureInfo.InvariantCulture;
            switch (Kind)
            {
                case SqlKind.NVarChar:
                    Plp(w, Encoding.Unicode.GetBytes(v is double d ? d.ToString("R", invariant) : Convert.ToString(v, invariant)));
                    break;
                case SqlKind.VarBinary:
                    Plp(w, v as byte[] ?? Encoding.UTF8.GetBytes((string)v));
                    break;
                case SqlKind.Guid:
                    w.U8(16);
                    w.Bytes(v is byte[] b ? b : Guid.Parse((string)v).ToByteArray());
                    break;
                case SqlKind.DateTime:
                    var date = Date(v).Value;
                    w.U8(8);
                    long time = date.TimeOfDay.Ticks, days = (date.Date - DateTime.MinValue).Days;
                    w.I32((int)time); w.U8((byte)(time >> 32));
                    w.U8((byte)days); w.U16((int)(days >> 8));
                    break;
                case SqlKind.Float:
                    w.U8(8);
                    w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v, invariant)));
                    break;
                case SqlKind.Decimal:
                    decimal value = v is double dd ? (decimal)dd : v is string ds ? decimal.Parse(ds, NumberStyles.Float, invariant) : Convert.ToDecimal(v, invariant);
                    value = Math.Round(value, Scale, MidpointRounding.AwayFromZero);
                    var bits = decimal.GetBits(decimal.Truncate(Math.Abs(value) * (decimal)Math.Pow(10, Scale)));
                    w.U8(17); w.U8(value < 0 ? (byte)0 : (byte)1);
                    w.I32(bits[0]); w.I32(bits[1]); w.I32(bits[2]); w.I32(0);
                    break;
                case SqlKind.Bit:
                    w.U8(1);
                    w.U8(v is string s && bool.TryParse(s, out bool flag) ? (byte)(flag ? 1 : 0) : (byte)(Convert.ToDouble(v, invariant) != 0 ? 1 : 0));
                    break;
                default:
                    w.U8(IntSize);
                    w.Bytes(BitConverter.GetBytes(v is double di ? (long)di : Convert.ToInt64(v, invariant)).Take(IntSize).ToArray());
                    break;
            }
        }

        /// <summary>A (max) value in one chunk: total length, the chunk, a zero terminator.</summary>
        private static void Plp(TdsWriter w, byte[] bytes)
        {
            w.U64((ulong)bytes.Length);
            if (bytes.Length > 0) { w.I32(bytes.Length); w.Bytes(bytes); }
            w.I32(0);
        }
    }

    /// <summary>Writes one SQLite result set as COLMETADATA and ROW tokens.</summary>
    internal static class Results
    {
        /// <summary>
        /// Buffers the rows, types each column (declared type, else the statement's or a view's
        /// type hint, checked against the values), writes them and returns the row count.
        /// </summary>
        public static long Write(SQLiteDataReader reader, Dictionary<string, string> hints, Dictionary<string, string> viewHints, TdsWriter w)
        {
            int count = reader.FieldCount;
            var names = new string[count];
            var declared = new SqlType[count];
            for (int i = 0; i < count; i++)
            {
                names[i] = reader.GetName(i);
                declared[i] = SqlType.FromDeclared(reader.GetDataTypeName(i))
                    ?? SqlType.FromDeclared(hints.TryGetValue("#" + i, out string hint) || hints.TryGetValue(names[i], out hint) || viewHints.TryGetValue(names[i], out hint) ? hint : null);
            }
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[count];
                for (int i = 0; i < count; i++) row[i] = Raw(reader, i);
                rows.Add(row);
            }
            var types = Enumerable.Range(0, count).Select(i => SqlType.Choose(declared[i], rows, i)).ToArray();

            w.U8(0x81);
            w.U16(count);
            for (int i = 0; i < count; i++)
            {
                w.I32(0);      // user type
                w.U16(0x0009); // nullable, updatable unknown
                types[i].WriteTypeInfo(w);
                w.Text8(names[i]);
            }
            foreach (var row in rows)
            {
                w.U8(0xD1);
                for (int i = 0; i < count; i++) types[i].WriteValue(w, row[i]);
            }
            return rows.Count;
        }

        /// <summary>The value as SQLite stores it: long, double, string, byte[] or null.</summary>
        private static object Raw(SQLiteDataReader reader, int i)
        {
            switch (reader.GetFieldAffinity(i))
            {
                case TypeAffinity.Int64: return reader.GetInt64(i);
                case TypeAffinity.Double: return reader.GetDouble(i);
                case TypeAffinity.Text: return reader.GetString(i);
                case TypeAffinity.Blob:
                    var bytes = new byte[reader.GetBytes(i, 0, null, 0, 0)];
                    reader.GetBytes(i, 0, bytes, 0, bytes.Length);
                    return bytes;
                default: return null;
            }
        }
    }
}

// Stand-in for SQL Server: reading and writing the TDS tokens the program's SqlClient code
// exchanges with it, over the program's SQLite file.
using System;
using System.IO;
using System.Text;

namespace Brimemex.Stubs.SqlServer
{
    /// <summary>Reads a client message: little-endian numbers, UTF-16 text and RPC parameter values.</summary>
    internal sealed class TdsReader
    {
        private static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);
        private readonly byte[] data;

        public TdsReader(byte[] data, int position)
        {
            this.data = data;
            Position = position;
        }

        public int Position { get; private set; }
        public bool AtEnd => Position >= data.Length;

        public byte U8() => data[Position++];
        public int U16() => U8() | U8() << 8;
        public int I32() => U16() | U16() << 16;
        public string Chars(int count) => Encoding.Unicode.GetString(Bytes(count * 2));

        public byte[] Bytes(int count)
        {
            var bytes = new byte[count];
            Array.Copy(data, Position, bytes, 0, count);
            Position += count;
            return bytes;
        }

        /// <summary>
        /// A parameter's TYPE_INFO and value, as what SqlParameter.AddWithValue sends for int,
        /// long, string, bool, DateTime, decimal, double, byte[] and Guid (and their NULLs).
        /// </summary>
        public object Value()
        {
            byte type = U8();
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: // INTN BITN FLTN MONEYN DATETIMN GUID
                    U8();
                    int length = U8();
                    return length == 0 ? null : Fixed(type, Bytes(length));
                case 0x6A: case 0x6C: // DECIMALN NUMERICN
                {
                    U8(); U8();
                    byte scale = U8();
                    int size = U8();
                    if (size == 0) return null;
                    bool positive = U8() == 1;
                    var magnitude = new byte[16];
                    Array.Copy(Bytes(size - 1), magnitude, size - 1);
                    return new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), !positive, scale);
                }
                case 0x28: case 0x2A: // DATEN, DATETIME2N: time in 10^-scale seconds, then days since 0001-01-01
                {
                    int scale = type == 0x2A ? U8() : 7, size = U8();
                    if (size == 0) return null;
                    var time = new byte[8];
                    Array.Copy(Bytes(size - 3), time, size - 3);
                    return DateTime.MinValue.AddTicks(BitConverter.ToInt64(time, 0) * (long)Math.Pow(10, 7 - scale)).AddDays(U8() | U8() << 8 | U8() << 16);
                }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: // NVARCHAR NCHAR VARCHAR CHAR, with collation
                {
                    int max = U16();
                    Bytes(5);
                    var bytes = max == 0xFFFF ? Plp() : Short();
                    return bytes == null ? null : type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.GetEncoding(28591).GetString(bytes);
                }
                case 0xA5: case 0xAD: // VARBINARY BINARY
                    return U16() == 0xFFFF ? Plp() : Short();
                case 0x63: case 0x23: case 0x22: // NTEXT TEXT IMAGE: how statements over 4000 characters come
                {
                    I32();
                    if (type != 0x22) Bytes(5);
                    int size = I32();
                    if (size < 0) return null;
                    var bytes = Bytes(size);
                    return type == 0x22 ? bytes : (object)(type == 0x63 ? Encoding.Unicode.GetString(bytes) : Encoding.GetEncoding(28591).GetString(bytes));
                }
                default:
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported.");
            }
        }

        private static object Fixed(byte type, byte[] b)
        {
            switch (type)
            {
                case 0x26: return b.Length == 1 ? b[0] : b.Length == 2 ? BitConverter.ToInt16(b, 0) : b.Length == 4 ? BitConverter.ToInt32(b, 0) : (object)BitConverter.ToInt64(b, 0);
                case 0x68: return b[0] != 0 ? 1L : 0L; // bool binds as 1/0
                case 0x6D: return b.Length == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                case 0x6E: return b.Length == 4 ? BitConverter.ToInt32(b, 0) / 10000m : ((long)BitConverter.ToInt32(b, 0) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m;
                case 0x6F:
                    if (b.Length == 4) return SqlEpoch.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
                    return SqlEpoch.AddDays(BitConverter.ToInt32(b, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(b, 4) * (TimeSpan.TicksPerSecond / 300.0)));
                default: return new Guid(b);
            }
        }

        /// <summary>A USHORTLEN value; 0xFFFF is NULL.</summary>
        private byte[] Short()
        {
            int length = U16();
            return length == 0xFFFF ? null : Bytes(length);
        }

        /// <summary>A partially length-prefixed (max) value: total length, then chunks up to a zero chunk.</summary>
        private byte[] Plp()
        {
            long total = BitConverter.ToInt64(Bytes(8), 0);
            if (total == -1) return null;
            var value = new MemoryStream();
            for (int chunk; (chunk = I32()) != 0; ) value.Write(Bytes(chunk), 0, chunk);
            return value.ToArray();
        }
    }

    /// <summary>Builds a server response from TDS tokens; TdsSession splits it into packets.</summary>
    internal sealed class TdsWriter
    {
        /// <summary>SQL_Latin1_General_CP1_CI_AS, the collation of every text column and of the server.</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly MemoryStream buffer = new MemoryStream();

        public byte[] ToArray() => buffer.ToArray();
        public void U8(byte value) => buffer.WriteByte(value);
        public void U16(int value) { U8((byte)value); U8((byte)(value >> 8)); }
        public void U16BE(int value) { U8((byte)(value >> 8)); U8((byte)value); }
        public void I32(int value) { U16(value); U16(value >> 16); }
        public void U64(ulong value) { I32((int)value); I32((int)(value >> 32)); }
        public void Bytes(byte[] value) => buffer.Write(value, 0, value.Length);

        /// <summary>B_VARCHAR: a byte count of characters, then UTF-16 (cut at 255 characters).</summary>
        public void Text8(string value)
        {
            if (value.Length > 255) value = value.Substring(0, 255);
            U8((byte)value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        /// <summary>Writes a token whose body follows its two-byte length.</summary>
        private void Sized(byte token, Action body)
        {
            U8(token);
            long at = buffer.Position;
            U16(0);
            body();
            long end = buffer.Position;
            buffer.Position = at;
            U16((int)(end - at - 2));
            buffer.Position = end;
        }

        public void EnvChange(byte type, string newValue, string oldValue) =>
            Sized(0xE3, () => { U8(type); Text8(newValue); Text8(oldValue); });

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue) =>
            Sized(0xE3, () => { U8(type); U8((byte)newValue.Length); Bytes(newValue); U8((byte)oldValue.Length); Bytes(oldValue); });

        /// <summary>LOGINACK: SQL interface, TDS 7.4, server version 14.0.1000.</summary>
        public void LoginAck() =>
            Sized(0xAD, () => { U8(1); Bytes(new byte[] { 0x74, 0, 0, 0x04 }); Text8("Microsoft SQL Server"); Bytes(new byte[] { 14, 0, 0x03, 0xE8 }); });

        /// <summary>ERROR: number 50000, state 1, class 16, so SqlClient raises a SqlException with the message.</summary>
        public void Error(string message) =>
            Sized(0xAA, () =>
            {
                I32(50000); U8(1); U8(16);
                U16(message.Length); Bytes(Encoding.Unicode.GetBytes(message));
                Text8("Brimemex"); Text8(""); I32(1);
            });

        public void Done(byte token, int status, int command, long count)
        {
            U8(token);
            U16(status);
            U16(command);
            U64((ulong)Math.Max(count, 0));
        }

        public void ReturnStatus(int value) { U8(0x79); I32(value); }
    }
}

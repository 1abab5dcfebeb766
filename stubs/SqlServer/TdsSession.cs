// Stand-in for SQL Server: one client connection speaking TDS 7.4 without encryption. It answers
// PRELOGIN and LOGIN7, and runs SQL batches and sp_executesql calls on the SQLite file of the
// database named at login.
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    internal sealed class TdsSession
    {
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly DateTime Epoch = new DateTime(1900, 1, 1);

        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly string _folder;
        private SqliteConnection _connection;
        private string _database;

        public TdsSession(TcpClient client, string folder)
        {
            _client = client;
            _stream = client.GetStream();
            _folder = folder;
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = Read(out type)) != null)
                {
                    var output = new MemoryStream();
                    var w = new BinaryWriter(output);
                    var open = true;
                    switch (type)
                    {
                        case 18:
                            // VERSION 11.0.2100 and ENCRYPTION = ENCRYPT_NOT_SUP
                            w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 11, 0, 0x08, 0x34, 0, 0, 2 });
                            break;
                        case 16:
                            open = Login(message, w);
                            break;
                        case 1:
                            var headers = BitConverter.ToInt32(message, 0);
                            Execute(Encoding.Unicode.GetString(message, headers, message.Length - headers), new KeyValuePair<string, object>[0], w);
                            break;
                        case 3:
                            Rpc(message, w);
                            break;
                        case 6:
                            Done(w, 0x20, 0, 0);
                            break;
                        default:
                            Error(w, 50000, 16, "Request type " + type + " is not supported.");
                            Done(w, 2, 0, 0);
                            break;
                    }
                    Send(output.ToArray());
                    if (!open)
                    {
                        break;
                    }
                }
            }
            catch (Exception e) when (!(e is IOException))
            {
                Console.Error.WriteLine(e.Message);
            }
            catch (IOException)
            {
            }
            finally
            {
                if (_connection != null)
                {
                    _connection.Dispose();
                }
                _client.Close();
            }
        }

        private byte[] Read(out byte type)
        {
            var body = new MemoryStream();
            var header = new byte[8];
            type = 0;
            do
            {
                if (!ReadExactly(header))
                {
                    return null;
                }
                type = header[0];
                var data = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadExactly(data))
                {
                    return null;
                }
                body.Write(data, 0, data.Length);
            }
            while ((header[1] & 1) == 0);
            return body.ToArray();
        }

        private bool ReadExactly(byte[] buffer)
        {
            for (int offset = 0, read; offset < buffer.Length; offset += read)
            {
                if ((read = _stream.Read(buffer, offset, buffer.Length - offset)) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        private void Send(byte[] data)
        {
            var offset = 0;
            byte packet = 0;
            do
            {
                var size = Math.Min(4088, data.Length - offset);
                var header = new byte[] { 4, (byte)(offset + size == data.Length ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, ++packet, 0 };
                _stream.Write(header, 0, 8);
                _stream.Write(data, offset, size);
                offset += size;
            }
            while (offset < data.Length);
        }

        /// <summary>
        /// Takes any login; the database field names the file to open.
        /// </summary>
        private bool Login(byte[] message, BinaryWriter w)
        {
            var database = Encoding.Unicode.GetString(message, BitConverter.ToUInt16(message, 68), BitConverter.ToUInt16(message, 70) * 2);
            database = database.Length == 0 ? "master" : database;
            var path = Path.Combine(_folder, database + ".db");
            if (!File.Exists(path))
            {
                Error(w, 4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
                Done(w, 2, 0, 0);
                return false;
            }
            _database = database;
            _connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadWrite, ForeignKeys = true, Pooling = false }.ToString());
            _connection.Open();
            Token(w, 0xE3, b =>
            {
                b.Write((byte)1);
                VarChar(b, database);
                VarChar(b, "master");
            });
            Token(w, 0xE3, b =>
            {
                b.Write((byte)7);
                b.Write((byte)5);
                b.Write(Collation);
                b.Write((byte)0);
            });
            Token(w, 0xE3, b =>
            {
                b.Write((byte)4);
                VarChar(b, "4096");
                VarChar(b, "4096");
            });
            Token(w, 0xAD, b =>
            {
                b.Write((byte)1);
                b.Write(new byte[] { 0x74, 0, 0, 4 });
                VarChar(b, "TDS stand-in");
                b.Write(new byte[] { 11, 0, 0x08, 0x34 });
            });
            Done(w, 0, 0, 0);
            return true;
        }

        /// <summary>
        /// Runs sp_executesql: the statement, the parameter declarations, then the parameters.
        /// </summary>
        private void Rpc(byte[] message, BinaryWriter w)
        {
            var r = new BinaryReader(new MemoryStream(message));
            r.ReadBytes(r.ReadInt32() - 4);
            var length = r.ReadUInt16();
            var procedure = length != 0xFFFF ? Encoding.Unicode.GetString(r.ReadBytes(length * 2)) : r.ReadUInt16() == 10 ? "sp_executesql" : "";
            r.ReadUInt16();
            var values = new List<KeyValuePair<string, object>>();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                var name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                r.ReadByte();
                values.Add(new KeyValuePair<string, object>(name, ReadValue(r)));
            }
            if (!procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || values.Count == 0)
            {
                Error(w, 2812, 16, "Could not find stored procedure '" + procedure + "'.");
                Done(w, 2, 0, 0);
                return;
            }
            Execute((string)values[0].Value, values.Skip(2), w);
        }

        private void Execute(string sql, IEnumerable<KeyValuePair<string, object>> parameters, BinaryWriter w)
        {
            try
            {
                if (SqliteCatalog.IsCatalogQuery(sql))
                {
                    SqliteCatalog.Refresh(_connection, _database, false);
                }
                using (var command = _connection.CreateCommand())
                {
                    command.CommandText = SqliteCatalog.Rewrite(sql);
                    foreach (var parameter in parameters)
                    {
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
                    }
                    using (var reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                            {
                                Result(w, reader);
                            }
                        }
                        while (reader.NextResult());
                        Done(w, (ushort)(reader.RecordsAffected >= 0 ? 0x10 : 0), 0xC3, Math.Max(0, reader.RecordsAffected));
                    }
                }
            }
            catch (Exception e)
            {
                Error(w, 50000, 16, e.Message);
                Done(w, 2, 0, 0);
            }
        }

        /// <summary>
        /// Sends the rows with column types that fit the values: int, bigint, float, bit, datetime,
        /// nvarchar or varbinary; a column without values takes its type from the declared one.
        /// </summary>
        private static void Result(BinaryWriter w, SqliteDataReader reader)
        {
            var count = reader.FieldCount;
            var declared = Enumerable.Range(0, count).Select(i => reader.GetDataTypeName(i).ToUpperInvariant()).ToArray();
            var rows = new List<object[]>();
            while (reader.Read())
            {
                rows.Add(Enumerable.Range(0, count).Select(i => reader.IsDBNull(i) ? null : reader.GetValue(i)).ToArray());
            }
            var kinds = Enumerable.Range(0, count).Select(i => Kind(declared[i], rows.Select(r => r[i]).Where(v => v != null).ToList())).ToArray();
            var wide = Enumerable.Range(0, count).Select(i => rows.Any(r => Bytes(r[i]) != null && Bytes(r[i]).Length > 8000)).ToArray();
            w.Write((byte)0x81);
            w.Write((ushort)count);
            for (var i = 0; i < count; i++)
            {
                w.Write(0);
                w.Write((ushort)1);
                switch (kinds[i])
                {
                    case 's':
                    case 'x':
                        w.Write((byte)(kinds[i] == 's' ? 0xE7 : 0xA5));
                        w.Write((ushort)(wide[i] ? 0xFFFF : 8000));
                        if (kinds[i] == 's')
                        {
                            w.Write(Collation);
                        }
                        break;
                    default:
                        w.Write((byte)"\x26\x26\x6D\x68\x6F"["ilfbd".IndexOf(kinds[i])]);
                        w.Write((byte)(kinds[i] == 'i' ? 4 : kinds[i] == 'b' ? 1 : 8));
                        break;
                }
                VarChar(w, reader.GetName(i));
            }
            foreach (var row in rows)
            {
                w.Write((byte)0xD1);
                for (var i = 0; i < count; i++)
                {
                    WriteValue(w, kinds[i], wide[i], row[i]);
                }
            }
            Done(w, 0x11, 0xC1, rows.Count);
        }

        private static char Kind(string declared, List<object> values)
        {
            var real = Regex.IsMatch(declared, "DEC|NUM|MONEY|FLOA|REAL|DOUB");
            DateTime date;
            if (values.Count == 0)
            {
                return declared.Contains("INT") ? 'i' : declared == "BIT" ? 'b' : real ? 'f' : declared.StartsWith("DATE") ? 'd' : Regex.IsMatch(declared, "BLOB|BINARY|IMAGE") ? 'x' : 's';
            }
            if (values.All(v => v is long))
            {
                return declared == "BIT" && values.All(v => (long)v == 0 || (long)v == 1) ? 'b' : real ? 'f' : values.All(v => (long)v == (int)(long)v) ? 'i' : 'l';
            }
            if (values.All(v => v is long || v is double))
            {
                return 'f';
            }
            if (values.All(v => v is byte[]))
            {
                return 'x';
            }
            return declared.Contains("DATE") && values.All(v => v is string && DateTime.TryParse((string)v, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) ? 'd' : 's';
        }

        private static byte[] Bytes(object value)
        {
            return value == null ? null : value as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private static void WriteValue(BinaryWriter w, char kind, bool wide, object value)
        {
            if (kind == 's' || kind == 'x')
            {
                var bytes = Bytes(value);
                if (!wide)
                {
                    w.Write((ushort)(bytes == null ? 0xFFFF : bytes.Length));
                }
                else
                {
                    // PLP: total length, one chunk, terminator
                    w.Write(bytes == null ? ulong.MaxValue : (ulong)bytes.Length);
                    if (bytes != null && bytes.Length > 0)
                    {
                        w.Write(bytes.Length);
                    }
                }
                if (bytes != null)
                {
                    w.Write(bytes);
                    if (wide)
                    {
                        w.Write(0);
                    }
                }
                return;
            }
            if (value == null)
            {
                w.Write((byte)0);
                return;
            }
            switch (kind)
            {
                case 'i':
                    w.Write((byte)4);
                    w.Write((int)(long)value);
                    break;
                case 'l':
                    w.Write((byte)8);
                    w.Write((long)value);
                    break;
                case 'f':
                    w.Write((byte)8);
                    w.Write(Convert.ToDouble(value));
                    break;
                case 'b':
                    w.Write((byte)1);
                    w.Write((byte)(long)value);
                    break;
                case 'd':
                    var date = DateTime.Parse((string)value, CultureInfo.InvariantCulture);
                    w.Write((byte)8);
                    w.Write((date.Date - Epoch).Days);
                    w.Write((int)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
            }
        }

        /// <summary>
        /// Reads a parameter's TYPE_INFO and value, as a value for SQLite.
        /// </summary>
        private static object ReadValue(BinaryReader r)
        {
            var type = r.ReadByte();
            switch (type)
            {
                case 0x1F:
                    return null;
                case 0x30:
                case 0x32:
                    return (long)r.ReadByte();
                case 0x34:
                    return (long)r.ReadInt16();
                case 0x38:
                    return (long)r.ReadInt32();
                case 0x7F:
                    return r.ReadInt64();
                case 0x3B:
                    return (double)r.ReadSingle();
                case 0x3E:
                    return r.ReadDouble();
                case 0x3D:
                    return Number(type, r.ReadBytes(8), 0);
            }
            var character = type == 0xA7 || type == 0xAF || type == 0xE7 || type == 0xEF || type == 0x23 || type == 0x63;
            var large = type == 0x22 || type == 0x23 || type == 0x63;
            var shortLength = type >= 0xA5;
            var max = large ? r.ReadInt32() : shortLength ? r.ReadUInt16() : type == 0x28 ? 0 : r.ReadByte();
            var scale = 0;
            if (type == 0x37 || type == 0x3F || type == 0x6A || type == 0x6C)
            {
                r.ReadByte();
                scale = r.ReadByte();
            }
            if (character)
            {
                r.ReadBytes(5);
            }
            byte[] data;
            if (shortLength && max == 0xFFFF)
            {
                var total = r.ReadUInt64();
                var plp = new MemoryStream();
                for (int size; total != ulong.MaxValue && (size = r.ReadInt32()) > 0;)
                {
                    plp.Write(r.ReadBytes(size), 0, size);
                }
                data = total == ulong.MaxValue ? null : plp.ToArray();
            }
            else
            {
                var size = large ? r.ReadInt32() : shortLength ? r.ReadUInt16() : r.ReadByte();
                data = large && size == -1 || shortLength && size == 0xFFFF || !large && !shortLength && size == 0 ? null : r.ReadBytes(size);
            }
            if (data == null)
            {
                return null;
            }
            if (character)
            {
                return type == 0xE7 || type == 0xEF || type == 0x63 ? Encoding.Unicode.GetString(data) : Encoding.GetEncoding(28591).GetString(data);
            }
            return type == 0xA5 || type == 0xAD || type == 0x22 ? data : Number(type, data, scale);
        }

        private static object Number(byte type, byte[] data, int scale)
        {
            switch (type)
            {
                case 0x26:
                case 0x68:
                    return data.Length == 1 ? data[0] : data.Length == 2 ? BitConverter.ToInt16(data, 0) : data.Length == 4 ? BitConverter.ToInt32(data, 0) : BitConverter.ToInt64(data, 0);
                case 0x6D:
                    return data.Length == 4 ? BitConverter.ToSingle(data, 0) : BitConverter.ToDouble(data, 0);
                case 0x6E:
                    return (data.Length == 4 ? BitConverter.ToInt32(data, 0) : (long)BitConverter.ToInt32(data, 0) << 32 | BitConverter.ToUInt32(data, 4)) / 10000.0;
                case 0x3D:
                case 0x6F:
                    return data.Length == 4
                        ? Epoch.AddDays(BitConverter.ToUInt16(data, 0)).AddMinutes(BitConverter.ToUInt16(data, 2))
                        : Epoch.AddDays(BitConverter.ToInt32(data, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(data, 4) / 0.3));
                case 0x24:
                    return new Guid(data).ToString();
                case 0x28:
                    return DateTime.MinValue.AddDays(data[0] | data[1] << 8 | data[2] << 16).ToString("yyyy-MM-dd");
                case 0x2A:
                    var ticks = 0L;
                    for (var i = data.Length - 4; i >= 0; i--)
                    {
                        ticks = ticks << 8 | data[i];
                    }
                    return DateTime.MinValue.AddDays(data[data.Length - 3] | data[data.Length - 2] << 8 | data[data.Length - 1] << 16).AddTicks(ticks * (long)Math.Pow(10, 7 - scale));
                default:
                    var bits = new int[4];
                    Buffer.BlockCopy(data, 1, bits, 0, Math.Min(12, data.Length - 1));
                    return (double)new decimal(bits[0], bits[1], bits[2], data[0] == 0, (byte)scale);
            }
        }

        private static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body)
        {
            var buffer = new MemoryStream();
            body(new BinaryWriter(buffer));
            w.Write(token);
            w.Write((ushort)buffer.Length);
            w.Write(buffer.ToArray());
        }

        private static void VarChar(BinaryWriter w, string value)
        {
            w.Write((byte)value.Length);
            w.Write(Encoding.Unicode.GetBytes(value));
        }

        private static void Error(BinaryWriter w, int number, byte severity, string message)
        {
            Token(w, 0xAA, b =>
            {
                b.Write(number);
                b.Write((byte)1);
                b.Write(severity);
                b.Write((ushort)message.Length);
                b.Write(Encoding.Unicode.GetBytes(message));
                VarChar(b, "");
                VarChar(b, "");
                b.Write(1);
            });
        }

        private static void Done(BinaryWriter w, ushort status, ushort command, long count)
        {
            w.Write((byte)0xFD);
            w.Write(status);
            w.Write(command);
            w.Write(count);
        }
    }
}

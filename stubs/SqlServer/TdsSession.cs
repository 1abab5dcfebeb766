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
                        // An attention is only acknowledged here: each request has already
                        // finished before the next message is read, so nothing is cancelled,
                        // whereas SQL Server stops the running batch.
                        case 6:
                            Done(w, 0x20, 0, 0);
                            break;
                        // Transaction manager requests (type 14), which SqlClient sends to begin,
                        // commit or roll back a transaction, and bulk loads are refused here with
                        // error 50000, whereas SQL Server carries them out.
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
                // The packet size is fixed at 4096 whatever LOGIN7 asks for, which matches Send's
                // 4088-byte payloads plus the 8-byte header; SQL Server grants the size the client
                // requests.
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
                // Only sp_executesql is run here; any other procedure, such as sp_prepare or a
                // user's stored procedure, gets error 2812 as if it did not exist, whereas SQL
                // Server would run it.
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
                    // The batch goes to SQLite, so T-SQL that SQLite still cannot parse after this
                    // rewrite fails here, where SQL Server would run it.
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
                // Every failure is reported as error 50000, severity 16, with SQLite's message,
                // whereas SQL Server gives each error its own number, such as 2627 for a duplicate
                // key.
                Error(w, 50000, 16, e.Message);
                Done(w, 2, 0, 0);
            }
        }

        /// <summary>
        /// Sends the rows with column types that fit the values: int, bigint, float, bit or
        /// nvarchar; a column without values takes its type from the declared one.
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
            w.Write((byte)0x81);
            w.Write((ushort)count);
            for (var i = 0; i < count; i++)
            {
                w.Write(0);
                w.Write((ushort)1);
                if (kinds[i] == 's')
                {
                    w.Write((byte)0xE7);
                    w.Write((ushort)8000);
                    w.Write(Collation);
                }
                else
                {
                    w.Write((byte)"\x26\x26\x6D\x68"["ilfb".IndexOf(kinds[i])]);
                    w.Write((byte)(kinds[i] == 'i' ? 4 : kinds[i] == 'b' ? 1 : 8));
                }
                VarChar(w, reader.GetName(i));
            }
            foreach (var row in rows)
            {
                w.Write((byte)0xD1);
                for (var i = 0; i < count; i++)
                {
                    WriteValue(w, kinds[i], row[i]);
                }
            }
            Done(w, 0x11, 0xC1, rows.Count);
        }

        private static char Kind(string declared, List<object> values)
        {
            var real = Regex.IsMatch(declared, "DEC|NUM|MONEY|FLOA|REAL|DOUB");
            if (values.Count == 0)
            {
                return declared.Contains("INT") ? 'i' : declared == "BIT" ? 'b' : real ? 'f' : 's';
            }
            if (values.All(v => v is long))
            {
                return declared == "BIT" && values.All(v => (long)v == 0 || (long)v == 1) ? 'b' : real ? 'f' : values.All(v => (long)v == (int)(long)v) ? 'i' : 'l';
            }
            return values.All(v => v is long || v is double) ? 'f' : 's';
        }

        private static void WriteValue(BinaryWriter w, char kind, object value)
        {
            if (kind == 's')
            {
                var bytes = value == null ? null : Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                w.Write((ushort)(bytes == null ? 0xFFFF : bytes.Length));
                if (bytes != null)
                {
                    w.Write(bytes);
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
            }
        }

        /// <summary>
        /// Reads a parameter's TYPE_INFO and value: the nvarchar and integer parameters that
        /// SqlClient sends, a long nvarchar in the large-value (PLP) format.
        /// </summary>
        private static object ReadValue(BinaryReader r)
        {
            var type = r.ReadByte();
            if (type == 0x26)
            {
                r.ReadByte();
                var size = r.ReadByte();
                var data = r.ReadBytes(size);
                return size == 0 ? null : (object)(size == 1 ? data[0] : size == 2 ? BitConverter.ToInt16(data, 0) : size == 4 ? BitConverter.ToInt32(data, 0) : BitConverter.ToInt64(data, 0));
            }
            if (type != 0xE7)
            {
                // Any other parameter type, such as datetime, decimal or varbinary, throws outside
                // Execute's handler, so Run logs the message and the connection closes, whereas
                // SQL Server accepts these types.
                throw new NotSupportedException(string.Format("Parameter type 0x{0:X2} is not supported.", type));
            }
            var max = r.ReadUInt16();
            r.ReadBytes(5);
            if (max != 0xFFFF)
            {
                var size = r.ReadUInt16();
                return size == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(size));
            }
            var total = r.ReadUInt64();
            var plp = new MemoryStream();
            for (int size; total != ulong.MaxValue && (size = r.ReadInt32()) > 0;)
            {
                plp.Write(r.ReadBytes(size), 0, size);
            }
            return total == ulong.MaxValue ? null : Encoding.Unicode.GetString(plp.ToArray());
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

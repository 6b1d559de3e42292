// Stand-in for SQL Server: listens on 127.0.0.1 at the port given, speaks the part of TDS 7.4
// that Mono's System.Data.SqlClient uses (PRELOGIN without encryption, LOGIN7, SQL batches) and
// hands each batch to SQLite on the database file given. SERVERPROPERTY('productversion') answers
// CALVILIO_SQL_PRODUCT_VERSION (13.0.5026.0 by default) and GETDATE() the local time.
// Usage: SqlServerStandIn <port> <database file>
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

var port = int.Parse(args[0]);
var database = args[1];
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in on 127.0.0.1,{port}, database {database}");
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() =>
    {
        try
        {
            using (client)
            {
                new TdsSession(client.GetStream(), database).Run();
            }
        }
        catch (Exception e) when (e is IOException || e is EndOfStreamException)
        {
            // The client went away.
        }
    });
}

class TdsSession
{
    const byte PRELOGIN = 0x12, LOGIN7 = 0x10, SQL_BATCH = 0x01, ATTENTION = 0x06, TABULAR = 0x04;
    const int PACKET_SIZE = 4096;
    static readonly byte[] COLLATION = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    readonly Stream stream;
    readonly string database;
    SqliteConnection sqlite;

    public TdsSession(Stream stream, string database)
    {
        this.stream = stream;
        this.database = database;
    }

    public void Run()
    {
        while (true)
        {
            var (type, message) = ReadMessage();
            switch (type)
            {
                case PRELOGIN:
                    Send(PreLoginResponse());
                    break;
                case LOGIN7:
                    Send(LoginResponse());
                    break;
                case SQL_BATCH:
                    // ALL_HEADERS first: its total length, then the batch text in UTF-16.
                    var headers = BitConverter.ToInt32(message, 0);
                    Send(Execute(Encoding.Unicode.GetString(message, headers, message.Length - headers)));
                    break;
                case ATTENTION:
                    var done = new MemoryStream();
                    Done(new BinaryWriter(done), 0x20, 0);
                    Send(done.ToArray());
                    break;
                default:
                    throw new IOException($"TDS message {type} is not supported");
            }
        }
    }

    (byte, byte[]) ReadMessage()
    {
        var message = new MemoryStream();
        byte type, status;
        do
        {
            var header = ReadExactly(8);
            type = header[0];
            status = header[1];
            var length = (header[2] << 8) | header[3];
            message.Write(ReadExactly(length - 8));
        } while ((status & 0x01) == 0);
        return (type, message.ToArray());
    }

    byte[] ReadExactly(int count)
    {
        var buffer = new byte[count];
        stream.ReadExactly(buffer, 0, count);
        return buffer;
    }

    void Send(byte[] data)
    {
        byte packetId = 1;
        var offset = 0;
        do
        {
            var size = Math.Min(PACKET_SIZE - 8, data.Length - offset);
            var last = offset + size == data.Length;
            var length = size + 8;
            stream.Write(new byte[] { TABULAR, (byte)(last ? 1 : 0), (byte)(length >> 8), (byte)length, 0, 0, packetId++, 0 });
            stream.Write(data, offset, size);
            offset += size;
        } while (offset < data.Length);
        stream.Flush();
    }

    static byte[] PreLoginResponse()
    {
        // Options VERSION, ENCRYPTION (2: not supported), INSTOPT and MARS, then their data.
        var data = new byte[] { 0x0B, 0x00, 0x00, 0x00, 0x00, 0x00, 0x02, 0x00, 0x00 };
        var options = new (byte token, byte[] value)[] { (0, new byte[] { 13, 0, 0x13, 0xA2, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (4, new byte[] { 0 }) };
        var result = new MemoryStream();
        var offset = options.Length * 5 + 1;
        foreach (var (token, value) in options)
        {
            result.Write(new[] { token, (byte)(offset >> 8), (byte)offset, (byte)(value.Length >> 8), (byte)value.Length });
            offset += value.Length;
        }
        result.WriteByte(0xFF);
        foreach (var (_, value) in options)
        {
            result.Write(value);
        }
        return result.ToArray();
    }

    /// <summary>
    /// The LOGIN7 message, with its user, password and database, is ignored and every login
    /// succeeds with master as the database. SQL Server instead checks the credentials and switches
    /// to the database that was asked for.
    /// </summary>
    byte[] LoginResponse()
    {
        sqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = database }.ToString());
        sqlite.Open();
        // Only productversion is answered; any other property gives null here, where SQL Server
        // answers many.
        sqlite.CreateFunction("SERVERPROPERTY", (string name) =>
            string.Equals(name, "productversion", StringComparison.OrdinalIgnoreCase)
                ? Environment.GetEnvironmentVariable("CALVILIO_SQL_PRODUCT_VERSION") ?? "13.0.5026.0"
                : null);
        // GETDATE gives text here, not a datetime. The reply types it as DATETIME only because
        // Column.Of recognises its format.
        sqlite.CreateFunction("GETDATE", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));

        var result = new MemoryStream();
        var writer = new BinaryWriter(result);
        EnvChange(writer, 1, BVarChar("master"), BVarChar("master"));
        EnvChange(writer, 7, new byte[] { 5 }.Concat(COLLATION).ToArray(), new byte[] { 0 });
        EnvChange(writer, 4, BVarChar(PACKET_SIZE.ToString()), BVarChar(PACKET_SIZE.ToString()));
        var ack = new MemoryStream();
        ack.WriteByte(1);
        ack.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        ack.Write(BVarChar("Microsoft SQL Server"));
        ack.Write(new byte[] { 13, 0, 0x13, 0xA2 });
        writer.Write((byte)0xAD);
        writer.Write((ushort)ack.Length);
        writer.Write(ack.ToArray());
        Done(writer, 0, 0);
        return result.ToArray();
    }

    static void EnvChange(BinaryWriter writer, byte type, byte[] newValue, byte[] oldValue)
    {
        writer.Write((byte)0xE3);
        writer.Write((ushort)(1 + newValue.Length + oldValue.Length));
        writer.Write(type);
        writer.Write(newValue);
        writer.Write(oldValue);
    }

    static byte[] BVarChar(string text)
    {
        return new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
    }

    static void Done(BinaryWriter writer, ushort status, long rows, ushort command = 0xC1)
    {
        writer.Write((byte)0xFD);
        writer.Write(status);
        writer.Write(command);
        writer.Write(rows);
    }

    byte[] Execute(string sql)
    {
        var result = new MemoryStream();
        var writer = new BinaryWriter(result);
        try
        {
            using var command = sqlite.CreateCommand();
            // The batch reaches SQLite unchanged, with no T-SQL translation, so SQL Server syntax
            // that SQLite does not accept fails with an error.
            command.CommandText = sql;
            using var reader = command.ExecuteReader();
            var sets = new List<(Column[], List<object[]>)>();
            do
            {
                if (reader.FieldCount == 0)
                {
                    continue;
                }

                var rows = new List<object[]>();
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }

                // Column types are guessed from the declared SQLite type or from the values, with
                // no schema as in SQL Server. A column holding only nulls and no declared INT type
                // is sent as NVARCHAR.
                sets.Add((Enumerable.Range(0, reader.FieldCount).Select(i => Column.Of(reader.GetName(i), reader.GetDataTypeName(i), rows.Select(r => r[i]))).ToArray(), rows));
            } while (reader.NextResult());

            foreach (var (columns, rows) in sets)
            {
                WriteResultSet(writer, columns, rows);
            }
            // A batch without results reports its changed rows as an INSERT/UPDATE/DELETE would (0xC3).
            Done(writer, 0x10, sets.Count == 0 ? Math.Max(reader.RecordsAffected, 0) : sets.Last().Item2.Count, (ushort)(sets.Count == 0 ? 0xC3 : 0xC1));
        }
        catch (SqliteException e)
        {
            result.SetLength(0);
            // Every SQLite failure is reported as message 50000, state 1, severity 16, not with
            // the number SQL Server would give.
            Error(writer, e.Message);
            Done(writer, 0x02, 0);
        }
        return result.ToArray();
    }

    static void WriteResultSet(BinaryWriter writer, Column[] columns, List<object[]> rows)
    {
        writer.Write((byte)0x81);
        writer.Write((ushort)columns.Length);
        foreach (var column in columns)
        {
            writer.Write(0);
            // Every column is flagged nullable, whatever its SQLite declaration says.
            writer.Write((ushort)0x0001);
            column.WriteTypeInfo(writer);
            writer.Write(BVarChar(column.Name));
        }
        foreach (var row in rows)
        {
            writer.Write((byte)0xD1);
            for (var i = 0; i < columns.Length; i++)
            {
                columns[i].WriteValue(writer, row[i]);
            }
        }
        Done(writer, 0x11, rows.Count);
    }

    static void Error(BinaryWriter writer, string message)
    {
        var token = new MemoryStream();
        var body = new BinaryWriter(token);
        body.Write(50000);
        body.Write((byte)1);
        body.Write((byte)16);
        body.Write((ushort)message.Length);
        body.Write(Encoding.Unicode.GetBytes(message));
        body.Write(BVarChar("SqlServerStandIn"));
        body.Write((byte)0);
        body.Write(1);
        writer.Write((byte)0xAA);
        writer.Write((ushort)token.Length);
        writer.Write(token.ToArray());
    }

    /// <summary>
    /// A result column typed from its declared SQLite type or, without one, from its values: text
    /// as NVARCHAR, integers as INT (BIGINT when larger), reals as FLOAT, dates as DATETIME.
    /// </summary>
    class Column
    {
        enum Kind { NVarChar, Int, BigInt, Float, DateTime, VarBinary }

        public string Name { get; private init; }
        Kind kind;

        public static Column Of(string name, string declaredType, IEnumerable<object> values)
        {
            var present = values.Where(v => v != null && v != DBNull.Value).ToList();
            var declared = declaredType.ToUpperInvariant();
            Kind kind;
            if (declared.Contains("DATE") || declared.Contains("TIME") || present.Count > 0 && present.All(v => v is string s && IsDate(s)))
                kind = Kind.DateTime;
            else if (present.Count > 0 && present.All(v => v is long))
                kind = present.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? Kind.Int : Kind.BigInt;
            else if (present.Count > 0 && present.All(v => v is double || v is long))
                kind = Kind.Float;
            else if (present.Count > 0 && present.All(v => v is byte[]))
                kind = Kind.VarBinary;
            else
                kind = declared.Contains("INT") && present.Count == 0 ? Kind.Int : Kind.NVarChar;
            return new Column { Name = name, kind = kind };
        }

        static bool IsDate(string text)
        {
            return DateTime.TryParseExact(text, new[] { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }

        public void WriteTypeInfo(BinaryWriter writer)
        {
            switch (kind)
            {
                case Kind.Int: writer.Write(new byte[] { 0x26, 4 }); break;
                case Kind.BigInt: writer.Write(new byte[] { 0x26, 8 }); break;
                case Kind.Float: writer.Write(new byte[] { 0x6D, 8 }); break;
                case Kind.DateTime: writer.Write(new byte[] { 0x6F, 8 }); break;
                case Kind.VarBinary: writer.Write((byte)0xA5); writer.Write((ushort)8000); break;
                default: writer.Write((byte)0xE7); writer.Write((ushort)8000); writer.Write(COLLATION); break;
            }
        }

        public void WriteValue(BinaryWriter writer, object value)
        {
            var isNull = value == null || value == DBNull.Value;
            switch (kind)
            {
                case Kind.Int:
                case Kind.BigInt:
                    writer.Write((byte)(isNull ? 0 : kind == Kind.Int ? 4 : 8));
                    if (!isNull && kind == Kind.Int) writer.Write(Convert.ToInt32(value));
                    if (!isNull && kind == Kind.BigInt) writer.Write(Convert.ToInt64(value));
                    break;
                case Kind.Float:
                    writer.Write((byte)(isNull ? 0 : 8));
                    if (!isNull) writer.Write(Convert.ToDouble(value));
                    break;
                case Kind.DateTime:
                    writer.Write((byte)(isNull ? 0 : 8));
                    if (!isNull)
                    {
                        var date = DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                        writer.Write((int)(date.Date - new DateTime(1900, 1, 1)).TotalDays);
                        writer.Write((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
                    }
                    break;
                case Kind.VarBinary:
                    writer.Write((ushort)(isNull ? 0xFFFF : ((byte[])value).Length));
                    if (!isNull) writer.Write((byte[])value);
                    break;
                default:
                    var bytes = isNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                    writer.Write((ushort)(isNull ? 0xFFFF : bytes.Length));
                    if (!isNull) writer.Write(bytes);
                    break;
            }
        }
    }
}

// Part of the SQL Server stand-in: one client connection, its TDS messages and their replies.
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer;

public class Session
{
    private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    private static readonly DateTime Epoch = new DateTime(1900, 1, 1);
    private enum Kind { Text, Int32, Int64, Double, Decimal, DateTime }

    private readonly TcpClient client;
    private readonly NetworkStream net;
    private readonly SqliteConnection db;
    private readonly Dictionary<int, (string sql, List<string> names)> prepared = new();
    private int packetSize = 4096;
    private BinaryWriter w;

    public Session(TcpClient client, string connectionString)
    {
        this.client = client;
        net = client.GetStream();
        db = new SqliteConnection(connectionString);
    }

    public void Run()
    {
        try
        {
            using (client)
            using (db)
            {
                db.Open();
                while (ReadMessage(out byte type, out byte[] payload))
                {
                    w = new BinaryWriter(new MemoryStream());
                    try
                    {
                        Handle(type, payload);
                    }
                    catch (Exception e) when (!(e is IOException))
                    {
                        // A request that the stand-in cannot read gets an error; the connection stays.
                        w = new BinaryWriter(new MemoryStream());
                        Error(e.Message);
                    }
                    Send(((MemoryStream)w.BaseStream).ToArray());
                }
            }
        }
        catch (IOException) { }
        catch (SocketException) { }
    }

    private bool ReadMessage(out byte type, out byte[] payload)
    {
        var message = new MemoryStream();
        type = 0;
        byte[] header = new byte[8];
        do
        {
            if (!ReadExactly(header)) { payload = null; return false; }
            type = header[0];
            byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadExactly(body)) { payload = null; return false; }
            message.Write(body);
        } while ((header[1] & 0x01) == 0);
        payload = message.ToArray();
        return true;
    }

    private bool ReadExactly(byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = net.Read(buffer, read, buffer.Length - read);
            if (n == 0) return false;
            read += n;
        }
        return true;
    }

    private void Send(byte[] data)
    {
        int max = packetSize - 8, offset = 0;
        byte packetId = 1;
        do
        {
            int length = Math.Min(max, data.Length - offset);
            bool last = offset + length >= data.Length;
            net.Write(new byte[] { 0x04, (byte)(last ? 0x01 : 0x00), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 });
            net.Write(data, offset, length);
            offset += length;
        } while (offset < data.Length);
    }

    private void Handle(byte type, byte[] payload)
    {
        int skip = type == 0x01 || type == 0x03 ? BitConverter.ToInt32(payload, 0) : 0;
        // Any other message type, a transaction manager request among them, gets an empty reply
        // here, where SQL Server would act on it.
        switch (type)
        {
            case 0x12: // prelogin: VERSION and ENCRYPTION=02 (not supported), so the login comes in clear
                w.Write(new byte[] { 0x00, 0x00, 0x0B, 0x00, 0x06, 0x01, 0x00, 0x11, 0x00, 0x01, 0xFF, 0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02 });
                break;
            // The login is accepted without reading it: no user name or password is checked and no
            // database is chosen, unlike SQL Server. The packet size then becomes 8000, whatever
            // size the client asked for.
            case 0x10: // login7
                w.Write(new byte[] { 0xE3, 0x08, 0x00, 0x07, 0x05 });
                w.Write(Collation);
                w.Write((byte)0x00);
                w.Write((byte)0xE3);
                w.Write((ushort)19);
                w.Write((byte)0x04);
                BVarChar("8000");
                BVarChar("4096");
                string program = "SQL Server stand-in";
                w.Write((byte)0xAD);
                w.Write((ushort)(10 + 2 * program.Length));
                w.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04 });
                BVarChar(program);
                w.Write(new byte[] { 0x0F, 0x00, 0x07, 0xD0 });
                Done(0xFD, 0x00, 0x00, 0);
                packetSize = 8000;
                break;
            case 0x01: // SQL batch: ALL_HEADERS, then the text in UCS-2
                Execute(Encoding.Unicode.GetString(payload, skip, payload.Length - skip), new List<(string, object)>(), false);
                break;
            case 0x03: // RPC: ALL_HEADERS, then the call
                Rpc(new BinaryReader(new MemoryStream(payload, skip, payload.Length - skip)));
                break;
            case 0x06: // attention: acknowledge it
                Done(0xFD, 0x20, 0x00, 0);
                break;
        }
    }

    /// <summary>
    /// sp_executesql (10), sp_prepexec (13) and sp_execute (12): the values are bound by the order
    /// of the names in the declaration.
    /// </summary>
    private void Rpc(BinaryReader r)
    {
        ushort nameLength = r.ReadUInt16();
        int proc = nameLength == 0xFFFF ? r.ReadUInt16() : -1;
        if (proc < 0) throw new NotSupportedException("Only sp_executesql, sp_prepexec and sp_execute are served");
        r.ReadUInt16();
        var values = new List<object>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            r.ReadBytes(2 * r.ReadByte());
            r.ReadByte();
            values.Add(ReadValue(r));
        }
        int handle = 0;
        string sql;
        List<string> names;
        switch (proc)
        {
            case 10:
                sql = (string)values[0];
                names = Declared(values.Count > 1 ? (string)values[1] : "");
                values.RemoveRange(0, Math.Min(2, values.Count));
                break;
            case 13:
                handle = prepared.Count + 1;
                sql = (string)values[2];
                names = Declared((string)values[1] ?? "");
                prepared[handle] = (sql, names);
                values.RemoveRange(0, 3);
                break;
            case 12:
                (sql, names) = prepared[Convert.ToInt32(values[0])];
                values.RemoveAt(0);
                break;
            default:
                throw new NotSupportedException("Only sp_executesql, sp_prepexec and sp_execute are served");
        }
        var parameters = names.Zip(values, (name, value) => (name, value)).ToList();
        if (!Execute(sql, parameters, true)) return;
        if (proc == 13)
        {
            w.Write(new byte[] { 0xAC, 0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x00, 0x01, 0x00, 0x26, 0x04, 0x04 });
            w.Write(handle);
        }
        else
        {
            w.Write((byte)0x79);
            w.Write(0);
        }
        Done(0xFE, 0x00, 0xE0, 0);
    }

    private static List<string> Declared(string declaration)
    {
        return Regex.Matches(declaration, @"(@\w+)\s+[^,(]+(\([^)]*\))?").Select(m => m.Groups[1].Value).ToList();
    }

    /// <summary>
    /// Only int, nvarchar, text and datetime parameters are read. Any other type, such as bit,
    /// float or decimal, fails the request with an error, while SQL Server takes them all.
    /// </summary>
    private static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        switch (type)
        {
            case 0x26: // INTN
                r.ReadByte();
                int n = r.ReadByte();
                return n switch { 0 => null, 1 => (object)r.ReadByte(), 2 => (object)r.ReadInt16(), 4 => (object)r.ReadInt32(), _ => (object)r.ReadInt64() };
            case 0xE7: // NVARCHAR
                ushort max = r.ReadUInt16();
                r.ReadBytes(5);
                if (max == 0xFFFF) return ReadPlp(r);
                ushort length = r.ReadUInt16();
                return length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
            case 0x23: // TEXT, in the collation's code page
                r.ReadInt32();
                r.ReadBytes(5);
                int size = r.ReadInt32();
                return size == -1 ? null : Encoding.GetEncoding(1252).GetString(r.ReadBytes(size));
            case 0x6F: // DATETIMN
                r.ReadByte();
                if (r.ReadByte() == 0) return null;
                int days = r.ReadInt32();
                uint ticks = r.ReadUInt32();
                return Epoch.AddDays(days).AddTicks(ticks * TimeSpan.TicksPerSecond / 300);
            default:
                throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not served");
        }
    }

    private static string ReadPlp(BinaryReader r)
    {
        if (r.ReadUInt64() == ulong.MaxValue) return null;
        var bytes = new MemoryStream();
        for (int chunk; (chunk = r.ReadInt32()) != 0;)
        {
            bytes.Write(r.ReadBytes(chunk));
        }
        return Encoding.Unicode.GetString(bytes.ToArray());
    }

    /// <summary>
    /// Runs each statement of the batch in SQLite and writes its results; false after an error.
    /// </summary>
    private bool Execute(string sql, List<(string name, object value)> parameters, bool inProc)
    {
        // The flag covers the whole batch. Every untyped integer column in it, not only
        // SCOPE_IDENTITY(), is then sent as a decimal, where SQL Server would keep each column's
        // own type.
        bool identity = sql.Contains("SCOPE_IDENTITY()", StringComparison.OrdinalIgnoreCase);
        List<string> statements = SqlText.Split(SqlText.Translate(sql));
        byte token = inProc ? (byte)0xFF : (byte)0xFD;
        long mark = 0;
        try
        {
            for (int s = 0; s < statements.Count; s++)
            {
                w.Flush();
                mark = w.BaseStream.Length;
                ushort more = (ushort)(inProc || s < statements.Count - 1 ? 0x01 : 0x00);
                using var cmd = db.CreateCommand();
                cmd.CommandText = statements[s];
                foreach (var (name, value) in parameters)
                {
                    if (Regex.IsMatch(statements[s], Regex.Escape(name) + @"\b")) cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);
                }
                using var reader = cmd.ExecuteReader();
                if (reader.FieldCount == 0)
                {
                    Done(token, (ushort)(0x10 | more), 0x00, Math.Max(0, reader.RecordsAffected));
                    continue;
                }
                var rows = new List<object[]>();
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
                Result(reader, rows, identity);
                Done(token, (ushort)(0x10 | more), 0xC1, rows.Count);
            }
            return true;
        }
        catch (Exception e) when (e is SqliteException || e is FormatException || e is InvalidCastException || e is NotSupportedException)
        {
            // What the failed statement had written is dropped before the error goes out.
            w.Flush();
            w.BaseStream.SetLength(mark);
            Error(e.Message);
            return false;
        }
    }

    /// <summary>
    /// Columns come back as SQL Server types them: int as Int32, datetime as DateTime, nvarchar as
    /// String. A column without a declared type takes the type of its values; SCOPE_IDENTITY() is a
    /// Decimal.
    /// </summary>
    private void Result(SqliteDataReader reader, List<object[]> rows, bool identity)
    {
        var kinds = new Kind[reader.FieldCount];
        for (int i = 0; i < kinds.Length; i++)
        {
            // A column's type comes from its declared name, matched only for int and datetime, or
            // else from its first non-null value. So a column of another declared type with no
            // rows or only nulls goes out as nvarchar, where SQL Server reports the declared type.
            object sample = rows.Select(row => row[i]).FirstOrDefault(v => v != DBNull.Value);
            kinds[i] = reader.GetDataTypeName(i).ToLowerInvariant() switch
            {
                "int" => Kind.Int32,
                "datetime" => Kind.DateTime,
                _ => sample is long ? (identity ? Kind.Decimal : Kind.Int64) : sample is double ? Kind.Double : Kind.Text,
            };
        }
        w.Write((byte)0x81);
        w.Write((ushort)kinds.Length);
        for (int i = 0; i < kinds.Length; i++)
        {
            w.Write(0);
            w.Write((ushort)0x0009);
            w.Write(kinds[i] switch
            {
                Kind.Int32 => new byte[] { 0x26, 0x04 },
                Kind.Int64 => new byte[] { 0x26, 0x08 },
                Kind.Double => new byte[] { 0x6D, 0x08 },
                Kind.Decimal => new byte[] { 0x6C, 0x11, 0x26, 0x00 },
                Kind.DateTime => new byte[] { 0x6F, 0x08 },
                _ => new byte[] { 0xE7, 0x40, 0x1F }.Concat(Collation).ToArray(),
            });
            BVarChar(kinds[i] == Kind.Decimal ? "" : reader.GetName(i));
        }
        foreach (object[] row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < kinds.Length; i++)
            {
                Value(kinds[i], row[i]);
            }
        }
    }

    private void Value(Kind kind, object value)
    {
        if (value == DBNull.Value)
        {
            if (kind == Kind.Text) w.Write((ushort)0xFFFF);
            else w.Write((byte)0);
            return;
        }
        switch (kind)
        {
            case Kind.Int32:
                w.Write((byte)4);
                w.Write(Convert.ToInt32(value, CultureInfo.InvariantCulture));
                break;
            case Kind.Int64:
                w.Write((byte)8);
                w.Write((long)value);
                break;
            case Kind.Double:
                w.Write((byte)8);
                w.Write((double)value);
                break;
            case Kind.Decimal:
                long number = (long)value;
                w.Write((byte)0x11);
                w.Write((byte)(number < 0 ? 0 : 1));
                w.Write((ulong)Math.Abs(number));
                w.Write(0UL);
                break;
            case Kind.DateTime:
                DateTime time = value is DateTime d ? d : DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                w.Write((byte)8);
                w.Write((time.Date - Epoch).Days);
                w.Write((uint)Math.Round(time.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond));
                break;
            default:
                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                w.Write((ushort)text.Length);
                w.Write(text);
                break;
        }
    }

    /// <summary>
    /// Every error goes out as number 50000, state 1, class 16, carrying the exception's message
    /// (SQLite's, for a failed statement). SQL Server would send its own error number and wording,
    /// so code reading SqlException.Number always sees 50000 here.
    /// </summary>
    private void Error(string message)
    {
        string server = "SqlServer";
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 4));
        w.Write(50000);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)message.Length);
        w.Write(Encoding.Unicode.GetBytes(message));
        BVarChar(server);
        BVarChar("");
        w.Write(1);
        Done(0xFD, 0x02, 0x00, 0);
    }

    private void Done(byte token, ushort status, ushort command, long count)
    {
        w.Write(token);
        w.Write(status);
        w.Write(command);
        w.Write(count);
    }

    private void BVarChar(string text)
    {
        w.Write((byte)text.Length);
        w.Write(Encoding.Unicode.GetBytes(text));
    }
}

// Stand-in for SQL Server: listens on 127.0.0.1, speaks the part of the TDS protocol that the
// program's SqlClient uses (shared/tds-notes.md) and hands the SQL to SQLite.
// Usage: SqlServer PORT DATABASE_FILE SCHEMA_FILE (the schema runs when the database file is new).
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServer;

public static class Program
{
    public static void Main(string[] args)
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        int port = int.Parse(args[0]);
        string connectionString = new SqliteConnectionStringBuilder { DataSource = args[1] }.ToString();
        if (!File.Exists(args[1]) || new FileInfo(args[1]).Length == 0)
        {
            using var db = new SqliteConnection(connectionString);
            db.Open();
            using var cmd = db.CreateCommand();
            cmd.CommandText = File.ReadAllText(args[2]);
            cmd.ExecuteNonQuery();
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port + ", data in " + args[1]);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new Session(client, connectionString).Run()) { IsBackground = true }.Start();
        }
    }
}

/*
 * Holds the shared test setup and helpers. Station starts the stub SQL server as a separate dotnet
 * process on a free port with a new database file. It rewrites Packing.ini to point at that
 * server, a private printer and qty=2, and blocks until the port accepts connections. Helpers run
 * raw SQL and store history rows through the program's own table classes. Ui reads private form
 * fields by reflection and opens ReprintFrm from Form1's button, running test code from an
 * Application.Idle handler. Test parallelization is turned off for the assembly, so the single ini
 * file and static state are used by one test at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using lib;
using lib.model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Packing.Tests
{
    /// <summary>
    /// Ties the name "Station" to one Station instance that every class marked with that collection
    /// shares and can take through its constructor.
    /// </summary>
    [CollectionDefinition("Station")]
    public class StationCollection : ICollectionFixture<Station> { }

    /// <summary>
    /// Starts the SQL Server stand-in on a free port with a fresh database and points the
    /// program's Packing.ini (beside the tests) at it, with a printer of its own.
    /// </summary>
    public class Station : IDisposable
    {
        public static readonly string Root = FindRoot();
        /// <summary>
        /// "test-" plus eight hex characters, so this fixture's prints land in a folder no other
        /// run uses.
        /// </summary>
        public readonly string Printer = "test-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly Process server;

        public Station()
        {
            // Relative paths below, Packing.ini and db/schema.sql, resolve against the test
            // binaries' folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            int port = FreePort();
            string db = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
            // Takes the first SqlServer.dll found anywhere under the stub's bin folder, whatever
            // build configuration made it.
            string dll = Directory.GetFiles(Path.Combine(Root, "stubs", "SqlServer", "bin"), "SqlServer.dll", SearchOption.AllDirectories).First();
            // The stub gets its port, database file and schema script as arguments.
            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {port} \"{db}\" db/schema.sql") { UseShellExecute = false });
            string ini = File.ReadAllText("Packing.ini");
            // (?m) makes ^ and $ match at each line, so only lines beginning exactly "ServerName="
            // change. The value uses SQL Server's "host,port" form.
            ini = Regex.Replace(ini, @"(?m)^ServerName=.*$", $"ServerName=127.0.0.1,{port}");
            ini = Regex.Replace(ini, @"(?m)^printer=.*$", "printer=" + Printer);
            ini = Regex.Replace(ini, @"(?m)^qty=.*$", "qty=2");
            File.WriteAllText("Packing.ini", ini);
            // Up to 200 refused connections are retried 100 ms apart, about 20 seconds. After that
            // the filter is false and the SocketException escapes the constructor.
            for (int i = 0; ; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) when (i < 200) { Thread.Sleep(100); }
            }
        }

        public string PrintFolder => Path.Combine(Root, "stubs", "Acrobat", "printed", Printer);

        /// <summary>
        /// Stops the server and removes any prints left in this fixture's folder.
        /// </summary>
        public void Dispose()
        {
            server.Kill();
            if (Directory.Exists(PrintFolder)) Directory.Delete(PrintFolder, true);
        }

        public static void Sql(string sql)
        {
            // A DbTable with no table set is used only to run the given statement.
            new DbTable().executeUpdate(sql);
        }

        /// <summary>
        /// Stores a printed pallet through the program's own TblHistoryPrint.add.
        /// </summary>
        public static int AddHistory(string pallet, DateTime printDate, string inspectionDate = "2026-11-05", string abbreviation = "T1/B2/F3", bool returnId = false)
        {
            return new TblHistoryPrint().add(new Dictionary<string, object> {
                { "Pallet_Serial_No", pallet }, { "Print_Date", printDate }, { "Part_No", "PN-1" }, { "Part_Code", "C1" },
                { "Part_Name", "Valve body" }, { "Abbreviation", abbreviation }, { "Serial_No", Serials(pallet) },
                { "Inspection_Date", inspectionDate }, { "Qty", 48 }, { "User_Name", "kim" } }, returnId);
        }

        public static string Serials(string pallet)
        {
            // Gives 48 serials, e.g. "P0001-01" through "P0001-48", joined by '|', matching the
            // Qty of 48 stored by AddHistory.
            return string.Join("|", Enumerable.Range(1, 48).Select(i => pallet + "-" + i.ToString("D2")));
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free loopback port; stopping the listener releases it for
            // the server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Packing.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    /// <summary>
    /// Drives the forms as a user does: the reprint screen opens through Form1's Reprint button.
    /// </summary>
    public static class Ui
    {
        public static T Field<T>(object owner, string name)
        {
            // Looks up a private instance field by exact name; T must match the field's type or
            // the cast throws.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Opens ReprintFrm from Form1, runs act on it, then closes it. An NG dialog that opens on
        /// the way is closed, and its header and sub-header are returned.
        /// </summary>
        public static string WithReprintFrm(Action<ReprintFrm> act)
        {
            string ng = null;
            bool started = false;
            Exception failure = null;
            // Runs each time the UI message loop goes idle. It is removed as soon as PerformClick
            // returns, so it only acts while a loop opened by that click is running.
            EventHandler idle = (s, e) =>
            {
                // The NG dialog is checked before ReprintFrm, so one raised inside act is read and
                // closed on the next idle pass, letting act continue.
                NgFrm ngFrm = Application.OpenForms.OfType<NgFrm>().FirstOrDefault(f => f.Visible);
                if (ngFrm != null)
                {
                    ng = Field<Label>(ngFrm, "lblNgHeader").Text + " : " + Field<Label>(ngFrm, "lblNgSubHeader").Text;
                    ngFrm.Close();
                    return;
                }
                ReprintFrm frm = Application.OpenForms.OfType<ReprintFrm>().FirstOrDefault(f => f.Visible);
                // Idle fires repeatedly; started makes act run only once.
                if (frm == null || started) return;
                started = true;
                // An exception thrown on the message loop is held here and rethrown after the
                // click. Closing the form in finally lets PerformClick return either way.
                try { act(frm); }
                catch (Exception ex) { failure = ex; }
                finally { frm.Close(); }
            };
            using (var main = new Form1())
            {
                main.Show();
                Application.Idle += idle;
                try { Field<Button>(main, "btnReprint").PerformClick(); }
                finally { Application.Idle -= idle; }
            }
            // Rethrows with the original stack trace so the test failure points into act.
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
            Assert.True(started, "Form1's Reprint button did not open ReprintFrm");
            return ng;
        }

        public static void ClickRow(DataGridView grid, int row)
        {
            // Calls the protected OnCellClick for column 1 of the given row, raising CellClick
            // without a real mouse click.
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(1, row) });
        }
    }
}

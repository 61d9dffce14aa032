/*
 * These tests run TblHistoryPrint's query helpers against tblHistoryPrint in the database that
 * Station reaches. They cover get, set, remove, executeQuery, executeUpdate, executeQueryAsync,
 * getAllCsv and toQueryString. The Station collection keeps these tests from running in parallel
 * with others that use the same table. xUnit builds a new instance for each test, so the
 * constructor empties the table before every test.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using lib.model;
using Xunit;

namespace Packing.Tests
{
    [Collection("Station")]
    public class DbTableTests
    {
        /// <summary>
        /// The subclass only makes the protected toQueryString callable, joining its conditions
        /// with AND.
        /// </summary>
        private class Table : TblHistoryPrint
        {
            public string Where(Dictionary<string, object> cols) => toQueryString(cols, " AND ");
        }

        private readonly Table table = new Table();

        public DbTableTests()
        {
            Station.Sql("DELETE FROM tblHistoryPrint");
        }

        [Fact]
        public void AddGetSetAndRemove()
        {
            // Without returnId, AddHistory gives 1. With returnId it gives the new row's id, and
            // successive rows get consecutive ids.
            Assert.Equal(1, Station.AddHistory("A1", new DateTime(2026, 12, 1, 8, 0, 0)));
            int id = Station.AddHistory("A2", new DateTime(2026, 12, 2, 8, 0, 0), returnId: true);
            Assert.True(id > 0);
            Assert.Equal(id + 1, Station.AddHistory("A3", new DateTime(2026, 12, 3, 8, 0, 0), returnId: true));

            var cols = new Dictionary<string, object> { { "Pallet_Serial_No", "" }, { "Qty", "" }, { "Print_Date", "" } };
            // The arguments are the filter, a row limit of 2, the ordering column and descending
            // order. So of A1 to A3, all with Qty 48, only A3 and A2 come back, typed as int and
            // DateTime.
            List<object[]> rows = table.get(cols, "Qty = 48", "2", "Pallet_Serial_No", "Desc");
            Assert.Equal(new[] { "A3", "A2" }, rows.Select(r => r[0]));
            Assert.Equal(48, rows[0][1]);
            Assert.Equal(new DateTime(2026, 12, 3, 8, 0, 0), rows[0][2]);

            // The apostrophe in O'Neil must be quoted and the null must become SQL NULL. The call
            // reports one row changed.
            Assert.Equal(1, table.set(new Dictionary<string, object> { { "User_Name", "O'Neil" }, { "Print_Date", new DateTime(2026, 12, 9, 7, 30, 0) }, { "Qty", null } }, "Pallet_Serial_No = 'A1'"));
            Assert.Equal(new object[] { "O'Neil", new DateTime(2026, 12, 9, 7, 30, 0), DBNull.Value },
                table.executeQuery("SELECT User_Name, Print_Date, Qty FROM tblHistoryPrint WHERE Pallet_Serial_No = 'A1'")[0]);
            Assert.Equal("A1", table.get(cols, table.Where(new Dictionary<string, object> { { "User_Name", "O'Neil" } })).Single()[0]);

            // Called with no condition, remove deletes nothing and gives 0.
            Assert.Equal(0, table.remove());
            Assert.Equal(1, table.remove("Pallet_Serial_No = 'A3'"));
            Assert.Equal(new[] { "A1", "A2" }, table.get(cols, orderby: "Pallet_Serial_No").Select(r => r[0]));
        }

        [Fact]
        public void GetAllCsvWritesDatesAsYyMMddHHmmss()
        {
            Station.AddHistory("C1", new DateTime(2026, 12, 1, 8, 5, 9), abbreviation: "T1 \"A\"/B2/F3");
            // Each field is quoted with inner quotes doubled, the print date reads 261201 080509,
            // and the line ends with Environment.NewLine.
            Assert.Equal("\"C1\",\"261201 080509\",\"PN-1\",\"C1\",\"Valve body\",\"T1 \"\"A\"\"/B2/F3\",\"" + Station.Serials("C1") + "\",\"2026-11-05\",\"48\"" + Environment.NewLine,
                table.getAllCsv());
        }

        [Fact]
        public async Task ExecuteUpdateAndExecuteQueryAsync()
        {
            Station.AddHistory("U1", DateTime.Now);
            Station.AddHistory("U2", DateTime.Now);
            Assert.Equal(2, table.executeUpdate("UPDATE tblHistoryPrint SET Qty = 10"));
            List<object[]> rows = await table.executeQueryAsync("SELECT Pallet_Serial_No, Qty FROM tblHistoryPrint ORDER BY Pallet_Serial_No");
            Assert.Equal(new object[] { "U1", 10 }, rows[0]);
            Assert.Equal(new object[] { "U2", 10 }, rows[1]);
        }

        [Fact]
        public void SqlErrorsThrowFromQueriesAndUpdatesAndLeaveTheConnectionUsable()
        {
            // The message is SQLite's wording, carried back through SqlException. After each
            // failure the same connection must still take the insert and query below.
            var error = Assert.Throws<SqlException>(() => table.executeQuery("SELECT Missing_Column FROM tblHistoryPrint"));
            Assert.Contains("no such column", error.Message);
            var missing = new Dictionary<string, object> { { "Missing_Column", "" } };
            Assert.Throws<SqlException>(() => table.get(missing));
            Assert.Throws<SqlException>(() => table.set(missing));
            Assert.Throws<SqlException>(() => table.remove("Missing_Column = 1"));
            Assert.Equal(1, Station.AddHistory("E1", DateTime.Now));
            Assert.Single(table.executeQuery("SELECT Pallet_Serial_No FROM tblHistoryPrint"));
        }
    }
}

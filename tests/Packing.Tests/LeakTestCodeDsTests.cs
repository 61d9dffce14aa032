/*
 * Runs LeakTestCodeDs lookups against the stub database shared through the Station collection.
 * They cover traceability rows for the serial a leak-test code names, the background form of that
 * lookup with its finished event, part-master rows by part number, the highest pallet serial, and
 * the stored data for reprinting one pallet. Before each test the constructor empties three tables
 * and seeds the traceability rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using lib;
using Packing.lib.datasource;
using Xunit;

namespace Packing.Tests
{
    /// <summary>
    /// Joins the collection whose shared Station fixture starts the server and rewrites
    /// Packing.ini, so the SQL in the constructor has a database to reach.
    /// </summary>
    [Collection("Station")]
    public class LeakTestCodeDsTests
    {
        public LeakTestCodeDsTests()
        {
            // xUnit runs the constructor before every test, so each test starts from exactly these
            // rows.
            Station.Sql("DELETE FROM tblTraceabilityData; DELETE FROM tblPartMst; DELETE FROM tblHistoryPrint");
            var traceability = new DbTable { __TABLE = "tblTraceabilityData" };
            // S1 has three rows stored with processes 2, 1, 3, and two carry LT1 while one carries
            // LT9. S2 has a single LT2 row.
            foreach (var (serial, process, code) in new[] { ("S1", 2, "LT1"), ("S1", 1, "LT1"), ("S1", 3, "LT9"), ("S2", 1, "LT2") })
            {
                traceability.add(new Dictionary<string, object> { { "Serial_No", serial }, { "Process_No", process }, { "LeakTest_Code", code } });
            }
        }

        [Fact]
        public void TraceabilityRowsOfTheSerialThatALeakTestCodeNames()
        {
            var ds = new LeakTestCodeDs("B1", "LT1", "2026-12-14 13:07:00");
            List<object[]> rows = ds.GetRelatedTraceabilityData();
            // Column 1 is Process_No. Looking up LT1 finds serial S1 and then returns all of S1's
            // rows, the LT9 row included, ordered 1, 2, 3 rather than in insertion order.
            Assert.Equal(new object[] { 1, 2, 3 }, rows.Select(r => r[1]));
            Assert.Equal("S1", ds.SerialNo);
            // The returned list is the very object kept in RelatedTraceabilityDataList.
            Assert.Same(rows, ds.RelatedTraceabilityDataList);

            // A code containing quotes is matched as a literal and finds nothing. The lookup then
            // resets SerialNo and the list to null, so values from the LT1 call do not linger.
            ds.LeakTestCode = "none' OR '1'='1";
            Assert.Empty(ds.GetRelatedTraceabilityData());
            Assert.Null(ds.SerialNo);
            Assert.Null(ds.RelatedTraceabilityDataList);
        }

        [Fact]
        public void TheBackgroundLookupEndsInOnFinishedGetRelatedTraceabilityData()
        {
            // Has no handler, to show the background lookup still completes and fills its fields
            // without a subscriber, while running alongside the second one.
            var unwatched = new LeakTestCodeDs("B2", "LT1", isGetTraceabilityDataInBackground: true);
            var finished = new ManualResetEventSlim();
            var ds = new LeakTestCodeDs("B1", "LT2", isGetTraceabilityDataInBackground: true);
            ds.OnFinishedGetRelatedTraceabilityData += _ => finished.Set();
            // Waits up to 20 seconds for the event raised when the background lookup ends.
            Assert.True(finished.Wait(TimeSpan.FromSeconds(20)));
            Assert.Equal("S2", ds.SerialNo);
            // S2 has only one row; column 0 is Serial_No.
            Assert.Equal("S2", ds.RelatedTraceabilityDataList.Single()[0]);
            // With no event to wait on, this polls until the list is set.
            Assert.True(SpinWait.SpinUntil(() => unwatched.RelatedTraceabilityDataList != null, TimeSpan.FromSeconds(20)));
            Assert.Equal("S1", unwatched.SerialNo);
        }

        [Fact]
        public void PartMasterByPartNumberClearsTheFieldsOnNoMatch()
        {
            // The only part-master row, since the constructor emptied tblPartMst.
            new DbTable { __TABLE = "tblPartMst" }.add(new Dictionary<string, object> {
                { "Part_No", "PN-1" }, { "Part_Name", "Valve body" }, { "Part_Code", "C1" }, { "Abbreviation", "T1/B2/F3" } });
            var ds = new LeakTestCodeDs("B1", "LT1");
            Assert.Single(ds.GetRelatedMstData("PN-1"));
            Assert.Equal(new[] { "Valve body", "C1", "T1/B2/F3", "PN-1" }, new[] { ds.PartName, ds.PartCode, ds.Abbreviation, ds.PartNo });

            // With no match the result is empty and all four fields plus the list go back to null,
            // dropping the PN-1 values.
            Assert.Empty(ds.GetRelatedMstData("PN-2"));
            Assert.Equal(new string[] { null, null, null, null }, new[] { ds.PartName, ds.PartCode, ds.Abbreviation, ds.PartNo });
            Assert.Null(ds.RelatedMstDataList);
        }

        [Fact]
        public void HighestPalletSerialAndTheStoredPrintOfOnePallet()
        {
            // Even with tblHistoryPrint empty, one row comes back, holding DBNull.
            Assert.Equal(DBNull.Value, LeakTestCodeDs.GetRelatedSerialPrintData().Single()[0]);
            Station.AddHistory("P0001", new DateTime(2026, 12, 1, 8, 0, 0));
            Station.AddHistory("P0003", new DateTime(2026, 12, 2, 8, 0, 0));
            Station.AddHistory("P0002", new DateTime(2026, 12, 3, 8, 0, 0));
            // P0003 wins though P0002 was printed later, so the value is the highest pallet
            // serial, not the newest print.
            Assert.Equal("P0003", LeakTestCodeDs.GetRelatedSerialPrintData().Single()[0]);

            object[] row = LeakTestCodeDs.GetRelatedReprintDataSelect("P0002").Single();
            // Columns in order: pallet, print date, part no, part code, part name, abbreviation,
            // joined serials, inspection date, qty, user. These match what Station.AddHistory
            // stored.
            Assert.Equal(new object[] { "P0002", new DateTime(2026, 12, 3, 8, 0, 0), "PN-1", "C1", "Valve body", "T1/B2/F3", Station.Serials("P0002"), "2026-11-05", 48, "kim" }, row);
            Assert.Empty(LeakTestCodeDs.GetRelatedReprintDataSelect("P0009"));
        }
    }
}

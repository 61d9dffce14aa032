/*
 * Saves a WorkingState as JSON and reads it back two ways: WorkingState.Load and the generic
 * JsonFileReader.ReadAsync. Both results must hold the indexer entry and the constructor values,
 * and a null member must be left out of the written file.
 */
using System.IO;
using System.Threading.Tasks;
using Packing.lib;
using Xunit;

namespace Packing.Tests
{
    public class JsonStateTests
    {
        [Fact]
        public async Task SaveThenLoadGivesBackTheStateWithNullMembersLeftOut()
        {
            string path = Path.GetTempFileName();
            // The last argument lands in part_no and is null. The third argument ("5") is not
            // compared after loading.
            var state = new WorkingState("2", "P0001", "5", "LT1", "2026-12-14 13:07:00", "S1", "Valve body", "C1", "T1/B2/F3", null);
            state["scan_count"] = "6";
            WorkingState.Save(state, path);
            // part_no is null, so its name must not appear anywhere in the saved text.
            Assert.DoesNotContain("part_no", File.ReadAllText(path));

            // Both readers are checked against the same expectations, so they must agree on every
            // field.
            foreach (WorkingState loaded in new[] { WorkingState.Load(path), await JsonFileReader.ReadAsync<WorkingState>(path) })
            {
                Assert.Equal("6", loaded["scan_count"]);
                Assert.Equal(new[] { "2", "P0001", "LT1", "2026-12-14 13:07:00", "S1", "Valve body", "C1", "T1/B2/F3", null },
                    new[] { loaded.step, loaded.pallet_no, loaded.leaktest_code, loaded.packing_time, loaded.serial_no, loaded.part_name, loaded.part_code, loaded.abbreviation, loaded.part_no });
            }
        }
    }
}

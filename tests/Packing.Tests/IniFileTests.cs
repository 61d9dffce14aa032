/*
 * Checks IniFile.Read against a temporary Station.ini. A key is read from a named section. Keys
 * read with no section resolve to [Station], whose name matches the file's. A missing section, a
 * missing key or a missing file each give an empty string rather than an error.
 */
using System.IO;
using lib;
using Xunit;

namespace Packing.Tests
{
    public class IniFileTests
    {
        [Fact]
        public void ReadsNamedAndFileNamedSectionsAndGivesEmptyForWhatIsMissing()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "Station.ini");
            File.WriteAllText(path, "[DataBase]\nServerName = db1\n\n[Station]\nqty=2\nServerName=other\n");

            var ini = new IniFile(path);
            Assert.Equal("db1", ini.Read("ServerName", "DataBase"));
            Assert.Equal("2", ini.Read("qty"));
            // Gives "other", not "db1": with no section given, only [Station] is searched, even
            // though [DataBase] also holds ServerName.
            Assert.Equal("other", ini.Read("ServerName"));
            Assert.Equal("", ini.Read("qty", "Missing"));
            Assert.Equal("", ini.Read("Missing", "DataBase"));
            Assert.Equal("", new IniFile(Path.Combine(dir, "none.ini")).Read("qty"));
        }
    }
}

/*
 * Checks IniHelper's reads, writes and deletes on an ini file at a new temp path per instance,
 * deleted in Dispose.
 */
using System;
using System.IO;
using Gallevio.Base.Util;
using Xunit;

namespace Gallevio.Base.Util.Tests
{
    public class IniHelperTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");

        public void Dispose()
        {
            File.Delete(path);
        }

        [Fact]
        public void WriteReadDelete_KeysAndSections()
        {
            IniHelper ini = new IniHelper(path);
            Assert.True(ini.Write("Db", "Host", "127.0.0.1"));
            Assert.True(ini.Write("db", "User", "sa"));
            Assert.True(ini.Write("Web", "Port", "80"));
            // Section and key names match regardless of case, so this write replaces the Host
            // value written under "Db", and later reads in any casing find it.
            Assert.True(ini.Write("DB", "HOST", "localhost"));
            Assert.Equal("localhost", ini.Read("dB", "host"));
            Assert.Equal("sa", ini.Read("Db", "User"));
            // A missing key reads as null, not an empty string.
            Assert.Null(ini.Read("Db", "Missing"));
            Assert.True(ini.DeleteKey("Db", "user"));
            Assert.Null(ini.Read("Db", "User"));
            Assert.Equal("localhost", ini.Read("Db", "Host"));
            Assert.True(ini.DeleteSection("db"));
            Assert.Null(ini.Read("Db", "Host"));
            Assert.Equal("80", ini.Read("Web", "Port"));
            // After section db is deleted only Web is left, written with CRLF line ends and no
            // spaces around the equals sign.
            Assert.Equal("[Web]\r\nPort=80\r\n", File.ReadAllText(path));
        }

        [Fact]
        public void NullSectionOrKey_Throws()
        {
            IniHelper ini = new IniHelper(path);
            // A null section or key throws ArgumentNullException on both Write and Read.
            Assert.Throws<ArgumentNullException>(() => ini.Write(null, "k", "v"));
            Assert.Throws<ArgumentNullException>(() => ini.Write("s", null, "v"));
            Assert.Throws<ArgumentNullException>(() => ini.Read(null, "k"));
            Assert.Throws<ArgumentNullException>(() => ini.Read("s", null));
        }
    }
}

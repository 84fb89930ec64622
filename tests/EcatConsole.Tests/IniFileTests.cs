/*
 * Writes and reads an INI file through IniFileLib; each test gets its own directory under the temp
 * path, which Dispose deletes recursively.
 */
using System;
using System.IO;
using System.Text;
using IniFileLib;
using Xunit;

namespace EcatConsole.Tests
{
    public class IniFileTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string file;

        public IniFileTests()
        {
            Directory.CreateDirectory(dir);
            file = Path.Combine(dir, "EcatConsole.ini");
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Reads into a 256-character buffer and hands back the length that GetPrivateProfileString
        /// returns, which for "NodeA" is its 5 characters.
        /// </summary>
        private static string Read(string section, string key, string def, string path, out uint len)
        {
            var value = new StringBuilder(256);
            len = IniFile.GetPrivateProfileString(section, key, def, value, value.Capacity, path);
            return value.ToString();
        }

        [Fact]
        public void WritesAndReadsBackSettings()
        {
            uint len;
            // The write calls return nonzero on success.
            Assert.NotEqual(0u, IniFile.WritePrivateProfileInt("Node", "Cycle", 1000, file));
            Assert.NotEqual(0u, IniFile.WritePrivateProfileString("Node", "Name", "NodeA", file));
            Assert.NotEqual(0u, IniFile.WritePrivateProfileString("Eni", "Path", "C:\\eni.xml", file));
            // The integer written as 1000 reads back as 1000, so the default of -1 is not used.
            Assert.Equal(1000u, IniFile.GetPrivateProfileInt("Node", "Cycle", -1, file));
            Assert.Equal("NodeA", Read("Node", "Name", "", file, out len));
            Assert.Equal(5u, len);

            // Overwriting one key leaves the other key of the same section and the other section
            // unchanged.
            IniFile.WritePrivateProfileString("Node", "Name", "NodeB", file);
            Assert.Equal("NodeB", Read("Node", "Name", "", file, out len));
            Assert.Equal(1000u, IniFile.GetPrivateProfileInt("Node", "Cycle", -1, file));
            Assert.Equal("C:\\eni.xml", Read("Eni", "Path", "", file, out len));
        }

        [Fact]
        public void MissingSettingGivesTheDefault()
        {
            uint len;
            IniFile.WritePrivateProfileString("Node", "Name", "NodeA", file);
            // The default is returned, with its length of 4, for a missing key, a missing section
            // and a missing file alike; GetPrivateProfileInt likewise returns its default of 7.
            Assert.Equal("none", Read("Node", "Other", "none", file, out len));
            Assert.Equal(4u, len);
            Assert.Equal("none", Read("Other", "Name", "none", file, out len));
            Assert.Equal("none", Read("Node", "Name", "none", file + ".missing", out len));
            Assert.Equal(4u, len);
            Assert.Equal(7u, IniFile.GetPrivateProfileInt("Node", "Other", 7, file));
        }
    }
}

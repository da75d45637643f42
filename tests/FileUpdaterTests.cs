/*
 * Exercises Updater on local files only. Each test gets a fresh temp folder holding Local.dll,
 * copied from FileUpdater's own assembly, plus New.dll and a server.xml that names a version and a
 * link to New.dll, all reached through file URIs. A newer server version must be reported,
 * downloaded and swapped in, with the old file kept as Local.dll_backup. Without a local file, the
 * new one is moved in with no backup. An equal, older or unreadable server version is not newer.
 */
using System;
using System.IO;
using FileUpdater;
using Xunit;

namespace Tests
{
    public class FileUpdaterTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder, and
        /// Dispose deletes it with everything in it.
        /// </summary>
        private readonly string m_folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        // The local file is a copy of FileUpdater.dll, version 1.0; the server names version major.minor.
        private Updater createUpdater(string serverXml, bool localFilePresent = true)
        {
            string local = Path.Combine(m_folder, "Local.dll");
            if (localFilePresent)
                File.Copy(typeof(Updater).Assembly.Location, local);
            File.WriteAllText(Path.Combine(m_folder, "New.dll"), "new file");
            File.WriteAllText(Path.Combine(m_folder, "server.xml"), serverXml);
            // A Uri built from a plain path is a file URI, so the server description is read from
            // disk.
            return new Updater(local, new Uri(Path.Combine(m_folder, "server.xml")));
        }

        private string serverXml(int major, int minor)
        {
            // For example, serverXml(1, 1) names 1.1, which Version's operator ranks above 1.0:
            // the majors tie and minor 1 > 0.
            return string.Format("<Version><Major>{0}</Major><Minor>{1}</Minor><Link>{2}</Link></Version>",
                major, minor, new Uri(Path.Combine(m_folder, "New.dll")));
        }

        [Fact]
        public void NewerServerVersionIsDownloadedAndReplacesTheFileKeepingABackup()
        {
            Updater updater = createUpdater(serverXml(1, 1));
            byte[] old = File.ReadAllBytes(Path.Combine(m_folder, "Local.dll"));

            Assert.True(updater.IsNewVersionAvailable);
            Assert.True(updater.Download());
            updater.SwitchOldToNew();

            Assert.Equal("new file", File.ReadAllText(Path.Combine(m_folder, "Local.dll")));
            Assert.Equal(old, File.ReadAllBytes(Path.Combine(m_folder, "Local.dll_backup")));
            Assert.False(File.Exists(Path.Combine(m_folder, "Local.dll_tmp")));
        }

        [Fact]
        public void AbsentLocalFileIsMovedIn()
        {
            // 0.1 is older than the local 1.0 would be, yet it counts as new because there is no
            // local file to compare it with.
            Updater updater = createUpdater(serverXml(0, 1), false);

            Assert.True(updater.IsNewVersionAvailable);
            Assert.True(updater.Download());
            updater.SwitchOldToNew();

            Assert.Equal("new file", File.ReadAllText(Path.Combine(m_folder, "Local.dll")));
            Assert.False(File.Exists(Path.Combine(m_folder, "Local.dll_backup")));
        }

        [Theory]
        [InlineData("<Version><Major>1</Major><Minor>0</Minor><Link>file:///New.dll</Link></Version>")]
        [InlineData("<Version><Major>0</Major><Minor>9</Minor><Link>file:///New.dll</Link></Version>")]
        [InlineData("<Version><Major>2</Major>")]
        public void EqualOlderOrUnreadableServerVersionIsNotNewer(string xml)
        {
            // The third case is cut-off XML, so it checks that an unreadable server file gives
            // false instead of an exception.
            Assert.False(createUpdater(xml).IsNewVersionAvailable);
        }
    }
}

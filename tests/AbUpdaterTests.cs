/*
 * Checks the UpdateInfo XML round trip. Every field written with WriteToFile, including nested
 * setting entries and web addresses, must come back equal from LoadFromFile. A truncated file or
 * an absent file must load as null.
 */
using System.IO;
using AbUpdater.Model;
using Xunit;

namespace Tests
{
    public class AbUpdaterTests
    {
        [Fact]
        public void UpdateInfoWrittenToAFileIsReadBackWhole()
        {
            string file = Path.GetTempFileName();
            // 1.5 and 2.25 are exact binary fractions, so the float equality checks below hold
            // exactly after the values pass through text.
            UpdateInfo info = new UpdateInfo() { ApplicationName = "Song Downloader", LatestSettingsVersion = 1.5f, LatestApplicationVersion = 2.25f };
            info.SettingChanges.Add(new SettingChanges() { Category = "Proxy", RemoveAllEntriesOfThisCategoryFirst = false });
            info.SettingChanges[0].Entries.Add(new NameValuePair() { Name = "Port", Value = "8080" });
            info.WebAddresses.Add(new WebAddress() { Name = "Setup", Url = "http://example.org/setup.exe" });

            Assert.True(UpdateInfo.WriteToFile(info, file));
            UpdateInfo read = UpdateInfo.LoadFromFile(file);
            File.Delete(file);

            Assert.Equal("Song Downloader", read.ApplicationName);
            Assert.Equal(1.5f, read.LatestSettingsVersion);
            Assert.Equal(2.25f, read.LatestApplicationVersion);
            Assert.Equal("Proxy", read.SettingChanges[0].Category);
            Assert.False(read.SettingChanges[0].RemoveAllEntriesOfThisCategoryFirst);
            Assert.Equal("Port", read.SettingChanges[0].Entries[0].Name);
            Assert.Equal("8080", read.SettingChanges[0].Entries[0].Value);
            Assert.Equal("Setup", read.WebAddresses[0].Name);
            Assert.Equal("http://example.org/setup.exe", read.WebAddresses[0].Url);
        }

        [Fact]
        public void MissingOrBrokenFileGivesNull()
        {
            string file = Path.GetTempFileName();
            // The unclosed element makes the file invalid XML, so loading it must give null rather
            // than a partial object.
            File.WriteAllText(file, "<UpdateInfo><ApplicationName>");

            Assert.Null(UpdateInfo.LoadFromFile(file));
            // The path with .missing appended is never created, so this covers the unreadable-file
            // case.
            Assert.Null(UpdateInfo.LoadFromFile(file + ".missing"));
            File.Delete(file);
        }
    }
}

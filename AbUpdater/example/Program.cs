/*
 * Builds an UpdateInfo holding one settings category with one entry and one web address, writes it
 * as XML to the first argument or to UpdateInfo.xml in the temp folder, loads it back and prints
 * every field of the copy. It then prints each text of the German UpdateMessages implementation.
 * The write result is printed but not checked, and the printed values come from the loaded copy,
 * so they show what actually survived the file round trip.
 */
using System;
using System.IO;
using AbUpdater.Languages;
using AbUpdater.Model;
using AbUpdater.Model.Languages;

namespace AbUpdaterExample {
    /// <summary>
    /// Writes an update-info file, reads it back and prints it with the German dialog texts.
    /// Usage: AbUpdaterExample.exe [FILE]
    /// </summary>
    class Program {
        static void Main(string[] args) {
            string file = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "UpdateInfo.xml");

            UpdateInfo info = new UpdateInfo();
            info.ApplicationName = "YouTube Song Downloader";
            info.LatestSettingsVersion = 3;
            info.LatestApplicationVersion = 1.2f;
            SettingChanges changes = new SettingChanges();
            changes.Category = "Download";
            changes.Entries.Add(new NameValuePair() { Name = "Quality", Value = "192" });
            info.SettingChanges.Add(changes);
            info.WebAddresses.Add(new WebAddress() { Name = "Setup", Url = "http://example.org/setup.exe" });
            Console.WriteLine("Written to {0}: {1}", file, UpdateInfo.WriteToFile(info, file));

            // Reads into a separate object, so any field WriteToFile or LoadFromFile drops shows
            // up as a difference in the printout rather than going unnoticed.
            UpdateInfo read = UpdateInfo.LoadFromFile(file);
            Console.WriteLine("{0}: settings {1}, application {2}", read.ApplicationName, read.LatestSettingsVersion, read.LatestApplicationVersion);
            foreach (SettingChanges category in read.SettingChanges) {
                Console.WriteLine("  [{0}] remove all entries first: {1}", category.Category, category.RemoveAllEntriesOfThisCategoryFirst);
                foreach (NameValuePair entry in category.Entries) {
                    Console.WriteLine("    {0} = {1}", entry.Name, entry.Value);
                }
            }
            foreach (WebAddress address in read.WebAddresses) {
                Console.WriteLine("  {0}: {1}", address.Name, address.Url);
            }

            // Held through the interface type, so any other language's implementation can be put
            // here without changing the printing loop.
            UpdateMessages messages = new UpdateMessagesDE();
            // The array follows the interface's declaration order, so the output lists the dialog
            // texts in that order.
            foreach (string text in new string[] { messages.MessageConnect, messages.MessageDownload, messages.MessageUpdate,
                    messages.MessageReady, messages.MessageCancel, messages.MessageContinue, messages.MessageSuccessNoUpdate,
                    messages.MessageSuccessSettingUpdate, messages.MessageSuccessMajorUpdate,
                    messages.MessageSuccessMajorUpdateWebsite, messages.MessageFailure }) {
                Console.WriteLine(text);
            }
        }
    }
}

/*
 * Holds the update description for one application: its name, the latest application and settings
 * version numbers, web addresses and batches of setting changes. The two static methods move a
 * whole UpdateInfo to and from a file through SerializationHelper; the other members are plain
 * properties over fields.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using AbCommons.Serialization;

namespace AbUpdater.Model {
    public class UpdateInfo {
        public List<SettingChanges> SettingChanges {
            get {
                return settingChanges;
            }
            set {
                settingChanges = value;
            }
        }

        public List<WebAddress> WebAddresses {
            get {
                return webAddresses;
            }
            set {
                webAddresses = value;
            }
        }

        public string ApplicationName {
            get {
                return applicationName;
            }
            set {
                applicationName = value;
            }
        }

        public float LatestSettingsVersion {
            get {
                return latestSettingsVersion;
            }
            set {
                latestSettingsVersion = value;
            }
        }

        public float LatestApplicationVersion {
            get {
                return latestApplicationVersion;
            }
            set {
                latestApplicationVersion = value;
            }
        }

        /// <summary>
        /// With nothing set, the name reads 'unknown', both versions are 0, and both lists are
        /// empty rather than null.
        /// </summary>
        private string applicationName = "unknown";
        private float latestSettingsVersion;
        private float latestApplicationVersion;
        private List<SettingChanges> settingChanges = new List<SettingChanges>();
        private List<WebAddress> webAddresses = new List<WebAddress>();

        /// <summary>
        /// Deserialize yields an object that is cast here, so a result of another type makes the
        /// cast throw InvalidCastException, while a null result passes through as null.
        /// </summary>
        public static UpdateInfo LoadFromFile(string filename) {
            return (UpdateInfo)SerializationHelper.Deserialize(typeof(UpdateInfo), filename);
        }

        /// <summary>
        /// Returns whatever bool Serialize reports for writing ui to filename.
        /// </summary>
        public static bool WriteToFile(UpdateInfo ui, string filename) {
            return SerializationHelper.Serialize(ui, filename);
        }
    }
}

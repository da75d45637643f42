using System;
using System.IO;
using System.Xml.Serialization;

namespace AbCommons.Serialization {
    /// <summary>
    /// Reads and writes an object as an XML file.
    /// </summary>
    public static class SerializationHelper {
        /// <summary>
        /// The object read from the file, or null when the file can't be read as that type.
        /// </summary>
        public static object Deserialize(Type type, string filename) {
            try {
                using (FileStream stream = File.OpenRead(filename)) {
                    return new XmlSerializer(type).Deserialize(stream);
                }
            } catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Whether the object was written to the file.
        /// </summary>
        public static bool Serialize(object obj, string filename) {
            try {
                using (FileStream stream = File.Create(filename)) {
                    new XmlSerializer(obj.GetType()).Serialize(stream, obj);
                }
                return true;
            } catch (Exception) {
                return false;
            }
        }
    }
}

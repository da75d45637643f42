/*
 * Compares a local assembly file's version with the version given in a server XML file, downloads
 * the newer file next to it and swaps it in. The constructor reads both versions once, so later
 * calls work from that snapshot. SwitchOldToNew needs Download to have run first, because it
 * consumes the "_tmp" file that Download writes. Failures are swallowed and show up only as
 * default values or a false result.
 */
using System;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using System.Reflection;
using System.IO;

namespace FileUpdater
{
    public class Updater
    {
        #region Members
        private string m_fileName;

        private Uri m_serverXmlFile;

        private Version m_localVersion;

        private ServerVersion m_serverVersion;
        #endregion

        #region CTors
        /// <summary>
        /// Both lookups run here, so creating the object already reads the local file and fetches
        /// the server XML.
        /// </summary>
        public Updater(string fileName, Uri serverXmlFile)
        {
            m_fileName = fileName;
            m_serverXmlFile = serverXmlFile;

            m_localVersion = getLocalVersion();
            m_serverVersion = getServerVersion();

        }
        #endregion


        #region Properties
        public bool IsNewVersionAvailable
        {
            get { return m_localVersion < m_serverVersion; }
        }
        #endregion


        #region Private
        /// <summary>
        /// Expects a root Version element with Major, Minor and Link children. Any failure,
        /// including a document with a DTD (which Prohibit rejects), leaves the remaining fields at
        /// their defaults; a bad Minor still keeps the Major that was already set.
        /// </summary>
        private ServerVersion getServerVersion()
        {
            ServerVersion result = new ServerVersion();

            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Prohibit;

                XDocument doc;
                using (XmlReader reader = XmlReader.Create(m_serverXmlFile.ToString(), settings))
                {
                    doc = XDocument.Load(reader);
                }

                result.Major = int.Parse(doc.Element("Version").Element("Major").Value);
                result.Minor = int.Parse(doc.Element("Version").Element("Minor").Value);
                result.Link = new Uri(doc.Element("Version").Element("Link").Value);

                        
            }
            catch (Exception)
            {
            }

            return result;
        }

        private Version getLocalVersion()
        {

            Version result = new Version();

            try
            {
                // Reads the version from the file without loading it; a missing or non-assembly
                // file returns the defaults.
                AssemblyName localAssembly = AssemblyName.GetAssemblyName(m_fileName);

                result.Major = localAssembly.Version.Major;
                result.Minor = localAssembly.Version.Minor;
            }
            catch 
            { 

            }
   

            return result;
        }
        #endregion


        #region Public
        /// <summary>
        /// Writes to fileName plus "_tmp" rather than over the file itself, leaving the swap to
        /// SwitchOldToNew.
        /// </summary>
        public bool Download()
        {
            bool response = false;
            try
            {
                using (var fileDownloader = new WebClient())
                {
                    // download the file
                    fileDownloader.DownloadFile(m_serverVersion.Link, m_fileName + "_tmp");
                }
                response = true;
            }
            catch { }

            return response;
        }

        public bool SwitchOldToNew()
        {
            bool response = false;
            try
            {
                // File.Replace needs an existing destination, so a first install falls back to a
                // plain move; replacing keeps the previous file as the "_backup" copy.
                if (File.Exists(m_fileName))
                {
                    File.Replace(m_fileName + "_tmp", m_fileName, m_fileName + "_backup");
                }
                else
                {
                    File.Move(m_fileName + "_tmp", m_fileName);
                }
                response = true;
            }
            catch
            { }

            return response;
        }
        #endregion

    }

    internal class ServerVersion : Version
    {
        #region Properties
        public Uri Link { get; set; }
        #endregion
    }

}

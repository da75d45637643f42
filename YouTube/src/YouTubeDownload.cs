using System;
using System.ComponentModel;
using System.Net;


namespace YouTube
{
    // This one downloads the content of YouTube and saves it to the disk
    public class YouTubeDownload:IDisposable
    {
        private string m_fileName;      //Save to file
        private YouTubeInfo m_info;     // Current YouTubeInstance

        private EventHandler m_started, m_statusChanged, m_completed;
        private CanceledEventHandler m_canceled;

        private WebClient m_client;     // WebClient is used to download
        private bool m_running;         // if IsRunning is called
        private bool m_abort;           // Internal abort-field
        private long m_totalBytesToReceive;
        private long m_bytesReceived;

        /// <summary>
        /// The file, to which the content is saved
        /// </summary>
        public string FileName
        {
            get { return m_fileName; }
        }

        /// <summary>
        /// Instances of YouTubeInfo that has created the YouTubeDownload
        /// </summary>
        public YouTubeInfo Info
        {
            get { return m_info; }
        }

        /// <summary>
        /// Raised, when the download has started
        /// </summary>
        public event EventHandler Started
        {
            add { m_started += value; }
            remove { m_started -= value; }
        }

        /// <summary>
        /// Raised after the progress was changed
        /// </summary>
        public event EventHandler StatusChanged
        {
            add { m_statusChanged += value; }
            remove { m_statusChanged -= value; }
        }

        /// <summary>
        /// Raised when the download was completed
        /// </summary>
        public event EventHandler Completed
        {
            add { m_completed += value; }
            remove { m_completed -= value; }
        }

        /// <summary>
        /// Raised if the downloaded was abortet, cancled or an error occured
        /// </summary>
        public event CanceledEventHandler Canceled
        {
            add { m_canceled += value; }
            remove { m_canceled -= value; }
        }

       public bool IsAborted
        {
            get{ return m_abort;}
            set { m_abort = value; }
        }

       /// <summary>
       /// Total to reveive in bytes
       /// </summary>
       public long TotalBytesToReceive
        {
            get { return m_totalBytesToReceive; }
        }

        /// <summary>
        /// Currently received in bytes
        /// </summary>
       public long BytesReceived
        {
            get { return m_bytesReceived; }
        }

        /// <summary>
        /// Status of the download-process
        /// </summary>
       public uint Status { get; set; }

        /// <summary>
        /// Indicates whether the process is completed or not
        /// </summary>
        public bool Done { get; set; }

        /// <summary>
        /// Indicates whether the process is running or completed
        /// </summary>
        public bool Running
        {
            get { return m_running; }
        }

        /// <summary>
        /// Create an instance of YouTubeDownload
        /// Don't call it directly, use YouTubeInfo.CreateDownloadInfo for this matter
        /// </summary>
        public YouTubeDownload(string fileName, YouTubeInfo info)
        {
            Status = 0;


            m_client = new WebClient();
            m_client.DownloadFileCompleted += m_client_DownloadFileCompleted;
            m_client.DownloadProgressChanged += m_client_DownloadProgressChanged;

            m_fileName = fileName;
            m_info = info;
        }

        /// <summary>
        /// Abort downloading the file
        /// </summary>
        public void Abort()
        {
            // Just abort the client
            m_abort = true;
            m_client.CancelAsync();
        }

        // This one saves the progress of the download
        void m_client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Without a content length the total is -1 (or 0), and the status stays 0
            uint status = e.TotalBytesToReceive > 0 ? (uint)((float)e.BytesReceived / e.TotalBytesToReceive * 100.0f) : 0;

            if (this.Status != status)
            {
                m_bytesReceived = e.BytesReceived;
                m_totalBytesToReceive = e.TotalBytesToReceive;

                this.Status = status;

                if (m_statusChanged != null)
                    m_statusChanged(this, new EventArgs());
            }
           
        }

        // Is called when the client has completed or has canceled
        void m_client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            Done = true;
            m_running = false;


            if (IsAborted || e.Cancelled || e.Error != null)
            {
                if (m_canceled != null)
                {
                    if(IsAborted)
                        m_canceled(this, null);
                    else // Error
                        m_canceled(this, e.Error);
                }
            }
            else
            {
                if (m_completed != null)
                    m_completed(this, new EventArgs());
            }

            
           
        }

        /// <summary>
        /// Start the download as background operation
        /// </summary>
        public void DownloadAsync()
        {
            if (!Running)
            {
                m_abort = false;
                m_running = true;

                if (m_started != null)
                    m_started(this, new EventArgs());

                m_client.Headers.Add( "user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
                m_client.DownloadFileAsync(Info.Link, m_fileName);
            }
        }

        /// <summary>
        /// If the YouTubeDownload-instance is cleared, for any reason,
        /// the download process is canceled.
        /// </summary>
        public void Dispose()
        {
            if (Running)
            {
                Abort();
                m_running = false;
            }
            m_client.Dispose();
        }

        // Used for the Canceled-event, error is null if the download was aborted
        public delegate void CanceledEventHandler(object sender, Exception error);
    }
}

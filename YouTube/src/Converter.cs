using System;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace YouTube
{
    // Base class for the (Mp3/Video)-Converter
    public abstract class Converter:IDisposable
    {
        // Current converters are encoding
        private static int s_count = 0;
        // static lock object that synchronizes access 
        private static object s_lock = new object();

        /// <summary>
        /// Is raised on output text from converting
        /// the raiser is the thread that reads the output of the process
        /// </summary>
        public event OutputEventHandler Output;
        // Fields of properties
        private string m_inFileName, m_outFileName;
        // The ffmpeg process
        private Process m_process;
        // Async thread if ConvertAsync is called, else null
        private Thread m_asyncThread;

        // Events

        private EventHandler m_started, m_completed;
        private EventHandler m_canceled;

        /// <summary>
        /// File to convert
        /// </summary>
        public string InFileName
        {
            get { return m_inFileName; }
        }

        /// <summary>
        /// Filename of the conveted file
        /// </summary>
        public string OutFileName
        {
            get { return m_outFileName; }
        }

        /// <summary>
        /// Is raised before the conversion processs starts
        /// </summary>
        public event EventHandler Started
        {
            add { m_started += value; }
            remove { m_started -= value; }
        }

        /// <summary>
        /// Is raised after the conversion process was finished
        /// </summary>
        public event EventHandler Completed
        {
            add { m_completed += value; }
            remove { m_completed -= value; }
        }

        /// <summary>
        /// Is raised if the conversion was canceled (see Cancel-method),
        /// or if ConvertAsync could not convert, e.g. because ffmpeg.exe is missing
        /// </summary>
        public event EventHandler Canceled
        {
            add { m_canceled += value; }
            remove { m_canceled -= value; }
        }

        /// <summary>
        /// Initialize the Converter with an infile and an outfile
        /// </summary>
        /// <param name="inFileName"></param>
        /// <param name="outFileName"></param>
        public Converter(string inFileName, string outFileName)
        {
            m_inFileName = inFileName;
            m_outFileName = outFileName;
        }

        // Override the method createArgs() to deliver the ffmpeg arguments
        // See class implementations of Converter
        protected virtual string createArgs()
        {
            return string.Empty;
        }

        /// <summary>
        /// Start the conversion now
        /// </summary>
        public void ConvertNow()
        {
            this.convert(createArgs());
        }

        /// <summary>
        /// Start the conversion as a background-thread
        /// </summary>
        public void ConvertAsync()
        {
            m_asyncThread = new Thread(delegate()
            {
                try
                {
                    this.ConvertNow();
                }
                catch (Exception)
                {
                    if (m_canceled != null)
                        m_canceled(this, new EventArgs());
                }

                m_asyncThread = null;
            });

            m_asyncThread.Start();
        }
        /// <summary>
        /// Cancel the current conversion process
        /// </summary>
        public void Cancel()
        {
            // We clos the thread, for asynchron mode and also the process

            try
            {
                if (m_asyncThread != null)
                    m_asyncThread.Abort();
            }
            catch { }

            try
            {
                m_process.Kill();
                m_process.Close();
            }
            catch { }
        }

        /// <summary>
        /// Deletes the file, on which the converter worked
        /// </summary>
        public void DeleteInFileName()
        {
            try
            {
                File.Delete(m_inFileName);
            }
            catch { }
        }

        // Convert the given file-type to a string
        public static string ConversionTypeToString(ConversionType type)
        {
            string result = "flv";

            if (type == ConversionType.AVI)
                result = "avi";
            else if (type == ConversionType.MP4)
                result = "mp4";

            return result;            
        }

        // Here we do the work

        private void convert(string args)
        {
            // We lock the section, where the converter starts
            lock (s_lock)
            {
                string fullpath = string.Format("{0}ffmpeg.exe", getAppPath());

                string argument = string.Format(" -i \"{0}\" {1} \"{2}\"", m_inFileName, args, m_outFileName);


                if (File.Exists(m_outFileName))
                {
                    try
                    {
                        File.Delete(m_outFileName);
                    }
                    catch
                    {
                        Thread.Sleep(10000);

                        try
                        {
                            File.Delete(m_outFileName);
                        }
                        catch
                        {
                            
                        }
                    }
                }
               

                // Now the process starts
                if (m_started != null)
                    m_started(this, new EventArgs());

                m_process = new Process();
                m_process.StartInfo.FileName = fullpath;
                m_process.StartInfo.Arguments = argument;
                m_process.StartInfo.UseShellExecute = false;
                m_process.StartInfo.RedirectStandardOutput = true;
                m_process.StartInfo.RedirectStandardError = true;
                m_process.StartInfo.CreateNoWindow = true;
                m_process.Start();

                s_count++;

                m_process.ErrorDataReceived += m_process_ErrorDataReceived;

                // The priority can't be set when the process has exited already
                try
                {
                    if (s_count == 1)
                        m_process.PriorityClass = ProcessPriorityClass.Normal;
                    else if (s_count < 10)
                        m_process.PriorityClass = ProcessPriorityClass.BelowNormal;
                    else
                        m_process.PriorityClass = ProcessPriorityClass.Idle;
                }
                catch (InvalidOperationException) { }
            }

            // Waiting
            try
            {
                m_process.BeginErrorReadLine();
                m_process.WaitForExit();
            }
            catch (Exception) { }
            finally
            {
                // One conversion is finished now, also when Cancel aborts the thread
                lock (s_lock)
                {
                    s_count--;
                }
            }
            if (m_completed != null)
                m_completed(this, new EventArgs());
        }

        // Wird aufgerufen, wenn ffmpeg Meldungen ausgibt
        private void m_process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (Output != null)
                Output(this, e.Data);
        }

        // For internal use
        private static string getAppPath()
        {
            Module[] m;
            m = Assembly.GetExecutingAssembly().GetModules();

            string dirPath = Path.GetDirectoryName(m[0].FullyQualifiedName);
            if (dirPath != "")
                if (dirPath[dirPath.Length - 1] != '\\')
                    dirPath += '\\';

            return dirPath;
        }

        // Implements IDisposable
        // When the converter is disposed, the current conversion is canceled
        public void Dispose()
        {
            this.Cancel();

            if (m_process != null)
                m_process.Dispose();
        }

        // Used for the Converter.Output-events
        public delegate void OutputEventHandler(Converter converter, string text);

        // The conversions types
        public enum ConversionType
        {
            MP4 = 1,
            AVI = 0,
            FLV = 2
        }
    }
}

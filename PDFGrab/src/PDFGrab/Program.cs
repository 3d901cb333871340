/*
 * Starts the WinForms application on its Main form and offers two static helpers: one finds the
 * directory of the running assembly, the other appends timestamped lines to a log file there. The
 * log writer is a single lazily opened StreamWriter shared by all callers and guarded by a lock,
 * so each line is written and flushed whole.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace PDFGrab
{
    static class Program
    {
        public static string hRoot = "HKEY_CURRENT_USER\\CYVAVIA\\PDFGrab";
        public static PDFEdit.config programConfig = new PDFEdit.config();
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Main());
        }

        public static string GetCurrentExecutingDirectory()
        {
            try {
                // CodeBase is a URI, so its path is escaped; unescaping turns, for example, %20
                // back into a space.
                UriBuilder uri = new UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(System.Uri.UnescapeDataString(uri.Path));
            }
            catch (Exception) { }
            return "";
        }
        private static readonly object Locker = new object();
        private static StreamWriter m_logFile = null;
        /// <summary>
        /// Вед╕ передачу даних у лог-файл
        /// </summary>
        /// <param name="sText">Рядок, що передається у лог-файл</param>
        public static void LOG(string sText)
        {
            try
            {
                lock (Locker)
                {
                    // Size is checked only on an already open writer, so the first call after
                    // start appends to an existing file whatever its size.
                    if (m_logFile != null && m_logFile.BaseStream.Length > 1000000)
                    {
                        // Ротируем лог-файл
                        string logFileName = Path.Combine(GetCurrentExecutingDirectory(), "PDFGrab.log");
                        string logBackFileName = Path.Combine(GetCurrentExecutingDirectory(), "PDFGrab_log.bak");
                        try
                        {
                            m_logFile.Flush();
                            m_logFile.Close();
                            m_logFile = null;
                            // The old backup is deleted first because File.Move fails when the
                            // target exists.
                            File.Delete(logBackFileName);
                            File.Move(logFileName, logBackFileName);
                        }
                        catch { }
                    }
                       
                    // Also reopens the writer after a failed rotation, since it was set to null.
                    if (m_logFile == null)
                    {
                        string logFileName = Path.Combine(GetCurrentExecutingDirectory(), "PDFGrab.log");
                        m_logFile = new StreamWriter(logFileName, true, Encoding.GetEncoding(1251));
                    }
                    m_logFile.WriteLine(DateTime.Now.ToString() + "\t" + sText);
                    // Flushing each line keeps entries on disk if the process ends abruptly.
                    m_logFile.Flush();
                }
            }
            catch (Exception) { }
        }
    }
}

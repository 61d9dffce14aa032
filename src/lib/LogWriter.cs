/*
 * Process-wide logger that appends one line per call, as time|LEVEL|message, to log.txt beside the
 * assembly, or to a per-day file when date appending is on. Each call opens and closes the file,
 * write errors are swallowed, and the level is only written as text, so no level is filtered out.
 */
using System;
using System.IO;

namespace lib
{
    public class LogWriter
    {
        public enum LogLevel
        {
            INFO, DEBUG, WARN, ERROR
        }
        private static LogWriter logWriter = null;
        public static bool Disable = false;

        public static LogWriter getInstance()
        {
            if (logWriter == null) logWriter = new LogWriter();
            return logWriter;
        }

        private string m_logDir = string.Empty;
        private string m_logFile = string.Empty;
        private bool m_appendDate = false;

        private LogWriter()
        {
            // Uses the folder of the assembly's first module as the default log directory.
            m_logDir = Path.GetDirectoryName(GetType().Assembly.GetModules()[0].FullyQualifiedName);
            m_logFile = m_logDir + "\\log.txt";
        }

        /// <summary>
        /// Resets the file name to log.txt in the new folder; with date appending on, Log
        /// recomputes the name on each call anyway.
        /// </summary>
        public void setLogDir(String dir)
        {
            m_logDir = dir;
            m_logFile = m_logDir + "\\log.txt";
        }
        public void setAppendDate(bool appendDate)
        {
            m_appendDate = appendDate;
        }

        public void Log(String logMessage, LogLevel logLevel = LogLevel.INFO)
        {
            // Recomputed on every call, so output moves to a new logging_yyyyMMdd.log file when
            // the day changes.
            if (m_appendDate) m_logFile = string.Format("{0}\\logging_{1}.log", m_logDir, DateTime.Now.ToString("yyyyMMdd"));
            try
            {
                using (StreamWriter w = File.AppendText(m_logFile))
                {
                    Log(logMessage, w, logLevel);
                }
            }
            catch (Exception) { }
        }

        public void Info(string logMessage)
        {
            Log(logMessage, LogLevel.INFO);
        }
        public void Warn(string logMessage)
        {
            Log(logMessage, LogLevel.WARN);
        }
        public void Debug(string logMessage)
        {
            Log(logMessage, LogLevel.DEBUG);
        }

        public void Error(string logMessage)
        {
            Log(logMessage, LogLevel.ERROR);
        }

        /// <summary>
        /// Writes the array as one entry: each string is quoted and followed by a newline, with a
        /// comma before all but the first. For example, a and b give the three lines ["a", ,"b" and
        /// ].
        /// </summary>
        public void Log(String[] arry, LogLevel logLevel = LogLevel.INFO)
        {
            if (m_appendDate) m_logFile = string.Format("{0}\\logging_{1}.log", m_logDir, DateTime.Now.ToString("yyyyMMdd"));
            try
            {
                using (StreamWriter w = File.AppendText(m_logFile))
                {
                    string log = "[";
                    bool first = true;
                    foreach (string s in arry)
                    {
                        log += string.Format("{0}\"{1}\"\n", first ? "" : ",", s);
                        first = false;
                    }
                    log += "]";
                    Log(log, w, logLevel);
                }
            }
            catch (Exception) { }
        }

        private void Log(string logMessage, TextWriter txtWriter, LogLevel logLevel)
        {
            // Disable is checked only here, after the caller has already opened the file with
            // AppendText, so disabling still creates a missing log file.
            if (Disable) return;
            try
            {
                txtWriter.WriteLine("{0}|{1}|{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), logLevel.ToString(), logMessage);
            }
            catch (Exception) { }
        }
    }
}

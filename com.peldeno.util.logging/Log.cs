/*
 * Routes log messages through an Enterprise Library LogWriter held in static state, filters them
 * by a severity limit and keeps a running text history for display. ConfigLogger must run before
 * any Write or SetSeverityLevelLimit call, because both reach the writer through Instance, which
 * throws while none is set. Write maps the local LogLevel onto TraceEventType and drops messages
 * less severe than the limit. It forwards the rest and appends them to LogHistory, whose setter
 * raises StaticPropertyChanged. LogFolder creates the per-user log directory on its first read.
 */
using com.peldeno.util.logging.config;
using Logging.Resources;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace com.peldeno.util.logging
{
    /// <summary>
    /// All members are static and the constructor is private, so instances can only be created from
    /// inside this class.
    /// </summary>
    public abstract class Log
    {

        /// <summary>
        /// Raised with a null sender because the changed property is static; this event name lets
        /// WPF bindings observe static properties.
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;
        static void NotifyStaticPropertyChanged(string propertyName)
        {
            if (StaticPropertyChanged != null)
                StaticPropertyChanged(null, new PropertyChangedEventArgs(propertyName));
        }

        #region member
        private static LogWriter _LogWriter;
        /// <summary>
        /// An empty string marks that InitFolder has not run yet.
        /// </summary>
        private static string _LogFolder = string.Empty;
        private static string _LogFile = string.Empty;
        private static string _LogHistory = string.Empty;
        /// <summary>
        /// Defaults to Information, so Verbose messages are dropped until the limit is raised.
        /// </summary>
        private static TraceEventType _SeverityLevelLimit = TraceEventType.Information;
        #endregion member

        #region Konstruktor
        private Log()
        {
        }
        #endregion Konstruktor

        #region static member
        public static LogWriter Instance
        {
            get
            {
                if (_LogWriter == null)
                {
                    throw new InvalidOperationException("Logging must first be initialized by ConfigLogger(LoggingConfiguration config)");
                }
                return _LogWriter;
            }
        }

        public static TraceEventType SeverityLevelLimit
        {
            get
            {
                return _SeverityLevelLimit;
            }

        }

        public static string LogFolder
        {
            get
            {
                // InitFolder also deletes any existing Program.log, so the first read in a process
                // clears the previous run's program log.
                if (_LogFolder == string.Empty)
                    InitFolder();
                return _LogFolder;
            }
        }

        public static string LogHistory
        {
            get
            {
                return _LogHistory;
            }
            set
            {
                // Every assignment, including each += from Write, raises the notification with the
                // full new text.
                _LogHistory = value;
                NotifyStaticPropertyChanged("LogHistory");
            }
        }

        #endregion static member

        /// <summary>
        /// Methode zur Konfiguration des Loggers
        /// </summary>
        /// <param name="config"></param>
        public static void ConfigLogger(LoggingConfiguration config)
        {
            // Each call replaces the writer, so later Write calls use only the most recent
            // configuration.
            _LogWriter = new LogWriter(config);
        }


        /// <summary>
        /// Methode zum Setzen des Levellimit
        /// Alle gesetzten Logberichte über diesem Level werden nicht weitergeleitet. 
        /// </summary>
        /// <param name="level">
        /// Enum Level
        /// </param> 
        public static void SetSeverityLevelLimit(LogLevel level)
        {
            TraceEventType levelLimit;
            // The confirmation is written before the new limit is stored, so the old limit filters
            // it. Going from Error to Verbose, for example, the Information-level message is
            // dropped because Information (8) is above Error (2).
            switch (level)
            {
                case LogLevel.Critical:
                    levelLimit = TraceEventType.Critical;
                    Write(Strings.Logging_setLevelLimit_critical, LogConfig.CAT_CTRL, LogLevel.Information);
                    break;

                case LogLevel.Error:
                    levelLimit = TraceEventType.Error;
                    Write(Strings.Logging_setLevelLimit_error, LogConfig.CAT_CTRL, LogLevel.Information);
                    break;

                case LogLevel.Warning:
                    levelLimit = TraceEventType.Warning;
                    Write(Strings.Logging_setLevelLimit_warning, LogConfig.CAT_CTRL, LogLevel.Information);
                    break;

                case LogLevel.Information:
                    levelLimit = TraceEventType.Information;
                    Write(Strings.Logging_setLevelLimit_information, LogConfig.CAT_CTRL, LogLevel.Information);
                    break;

                case LogLevel.Verbose:
                    levelLimit = TraceEventType.Verbose;
                    Write(Strings.Logging_setLevelLimit_verbose, LogConfig.CAT_CTRL, LogLevel.Information);
                    break;

                // Reached only for a byte value outside the five named members, such as
                // (LogLevel)7. The limit then falls back to Information and the user sees an error
                // box.
                default:
                    levelLimit = TraceEventType.Information;
                    Write(Strings.Logging_level_unknown, LogConfig.CAT_CTRL, LogLevel.Error);
                    MessageBox.Show(Strings.Logging_level_unknown, Strings.Logging_error,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }

            _SeverityLevelLimit = levelLimit;
        }


        /// <summary>
        /// Log.Write() bietet die Möglichkeit einen Loglevel zu setzen, wird dieser nicht gesetzt,
        /// wird Default Information genommen.
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="Category"></param>
        public static void Write(object Message, string Category)
        {
            Write(Message, Category, LogLevel.Information); // Default Information
        }


        /// <summary>
        /// Methode zum empfangen einer Logmeldung (Message) mit Kategorie (Category)
        /// und LogLevel.
        /// </summary>
        /// <param name="Message">Die zu protokollierende Nachricht</param>
        /// <param name="Category">Die Kategorie</param>
        /// <param name="level">Severitylevel</param>
        public static void Write(object Message, string Category, LogLevel level)
        {
            TraceEventType logLevel;
            switch (level)
            {
                case LogLevel.Critical:
                    logLevel = TraceEventType.Critical;
                    break;

                case LogLevel.Error:
                    logLevel = TraceEventType.Error;
                    break;

                case LogLevel.Warning:
                    logLevel = TraceEventType.Warning;
                    break;

                case LogLevel.Information:
                    logLevel = TraceEventType.Information;
                    break;

                case LogLevel.Verbose:
                    logLevel = TraceEventType.Verbose;
                    break;

                // An unnamed value logs an Error-level notice through a nested Write, which uses a
                // named member and so cannot recurse again. This call then continues at
                // Information.
                default:
                    logLevel = TraceEventType.Information;
                    Write(Strings.Logging_level_unknown, LogConfig.CAT_CTRL, LogLevel.Error);
                    MessageBox.Show(Strings.Logging_level_unknown, Strings.Logging_error,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }


            // TraceEventType values grow as severity falls (Critical 1, Error 2, Warning 4,
            // Information 8, Verbose 16), so <= keeps messages at least as severe as the limit.
            // With the limit at Warning, Error passes and Information is dropped. Instance throws
            // here if ConfigLogger has not run.
            if (Instance.IsLoggingEnabled() && logLevel <= _SeverityLevelLimit)
            {
                // A null message is replaced before forwarding so the history line below can call
                // ToString on it.
                if (Message == null)
                {
                    Message = "WARNING! Log message not found!";
                }
                Instance.Write(
                    Message,
                    Category,
                    0,
                    0,
                    logLevel);

                // Each forwarded message appends one line in the form "Category: text".
                LogHistory += Category + ": " + Message.ToString() + "\n";
            }
        }
        /// <summary>
        /// Das Enum LogLevel bietet die einzelnen Loglevel. 
        /// </summary>
        public enum LogLevel : byte
        {
            Critical,
            Error,
            Warning,
            Information,
            Verbose
        }


        private static void InitFolder()
        {
            // Builds ApplicationData/product/log, creating each level if it is missing. It then
            // records Program.log inside it and deletes any existing copy.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string product = GetAssemblyAttribute<AssemblyProductAttribute>(a => a.Product);
            string fullPath = Path.Combine(folder, product);
            if (!Directory.Exists(fullPath))
                Directory.CreateDirectory(fullPath);

            _LogFolder = Path.Combine(fullPath, "log");
            if (!Directory.Exists(_LogFolder))
                Directory.CreateDirectory(_LogFolder);

            _LogFile = Path.Combine(_LogFolder, "Program.log");
            if (File.Exists(_LogFile))
                File.Delete(_LogFile);

        }

        private static string GetAssemblyAttribute<T>(Func<T, string> value) where T : Attribute
        {
            // Reads the attribute from the entry assembly, so the folder follows the running
            // program's product name rather than this library's.
            T attribute = (T)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(T));
            return value.Invoke(attribute);
        }
    }
}

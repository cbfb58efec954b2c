/*
 * Stand-in for Enterprise Library Logging (not served by any registry here). It holds only what
 * the logging library calls: a LoggingConfiguration of named log sources, each with a level and
 * its trace listeners, and a LogWriter that hands every entry to the listeners of the source
 * named by its category.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    /// <summary>
    /// One log message as the listeners receive it.
    /// </summary>
    public class LogEntry
    {
        public object Message { get; set; }
        public string Category { get; set; }
        public TraceEventType Severity { get; set; }
        public DateTime TimeStamp { get; set; }
    }

    public class LoggingConfiguration
    {
        internal readonly Dictionary<string, LogSource> Sources = new Dictionary<string, LogSource>();

        public LogSource AddLogSource(string name, SourceLevels level, bool autoFlush)
        {
            LogSource source = new LogSource(name, level, autoFlush);
            Sources[name] = source;
            return source;
        }
    }

    public class LogWriter
    {
        private readonly LoggingConfiguration config;
        private readonly object writeLock = new object();

        public LogWriter(LoggingConfiguration config)
        {
            this.config = config;
        }

        /// <summary>
        /// No setting of this stand-in turns logging off, so it is always enabled.
        /// </summary>
        public bool IsLoggingEnabled()
        {
            return true;
        }

        public void Write(object message, string category, int priority, int eventId, TraceEventType severity)
        {
            LogSource source;
            if (!config.Sources.TryGetValue(category, out source) || ((int)source.Level & (int)severity) == 0)
            {
                return;
            }

            LogEntry entry = new LogEntry { Message = message, Category = category, Severity = severity, TimeStamp = DateTime.UtcNow };
            lock (writeLock)
            {
                foreach (TraceListener listener in source.Listeners)
                {
                    listener.TraceData(new TraceEventCache(), category, severity, eventId, entry);
                    if (source.AutoFlush)
                    {
                        listener.Flush();
                    }
                }
            }
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// A named source: entries of its category reach its listeners when the level lets them pass.
    /// </summary>
    public class LogSource
    {
        internal readonly List<TraceListener> Listeners = new List<TraceListener>();

        internal LogSource(string name, SourceLevels level, bool autoFlush)
        {
            Name = name;
            Level = level;
            AutoFlush = autoFlush;
        }

        internal string Name { get; }
        internal SourceLevels Level { get; }
        internal bool AutoFlush { get; }

        public void AddTraceListener(TraceListener listener)
        {
            Listeners.Add(listener);
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Formatters
{
    /// <summary>
    /// Fills the tokens {message}, {category}, {severity} and {timestamp(local)} of a template.
    /// </summary>
    public class TextFormatter
    {
        private readonly string template;

        public TextFormatter(string template)
        {
            this.template = template;
        }

        public string Format(LogEntry entry)
        {
            return template
                .Replace("{timestamp(local)}", entry.TimeStamp.ToLocalTime().ToString())
                .Replace("{severity}", entry.Severity.ToString())
                .Replace("{category}", entry.Category)
                .Replace("{message}", Convert.ToString(entry.Message));
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners
{
    using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;

    /// <summary>
    /// Appends each entry, formatted and framed by the optional header and footer lines, to a file.
    /// </summary>
    public class FlatFileTraceListener : TextWriterTraceListener
    {
        private readonly string header;
        private readonly string footer;
        private readonly TextFormatter formatter;

        public FlatFileTraceListener(string fileName, string header, string footer, TextFormatter formatter)
            : base(fileName)
        {
            this.header = header;
            this.footer = footer;
            this.formatter = formatter;
        }

        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
        {
            LogEntry entry = data as LogEntry;
            if (entry == null)
            {
                base.TraceData(eventCache, source, eventType, id, data);
                return;
            }

            if (header != null)
            {
                WriteLine(header);
            }
            WriteLine(formatter.Format(entry));
            if (footer != null)
            {
                WriteLine(footer);
            }
        }
    }
}

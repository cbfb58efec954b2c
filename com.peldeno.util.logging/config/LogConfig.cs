/*
 * Builds the Enterprise Library configuration that sends the XML category to XML.log and the GUI
 * and Controller categories to Program.log. Both files sit in Log.LogFolder and share one text
 * layout.
 */
using com.peldeno.util.logging;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace com.peldeno.util.logging.config
{
    public static class LogConfig
    {

        /// <summary>
        /// Names are padded to the ten characters of "Controller" so lines align. Callers must pass
        /// these exact strings, spaces included, because they are the log source keys.
        /// </summary>
        public static string CAT_GUI = "GUI       ";
        public static string CAT_CTRL = "Controller";
        public static string CAT_XML = "XML       ";

        public static LoggingConfiguration getConfig()
        {

            TextFormatter theFormat = new TextFormatter("{severity}|{timestamp(local)}: {message}");

            // Reading Log.LogFolder here runs InitFolder on first use, which clears Program.log.
            // XML.log is cleared explicitly, so a fresh process starts both files empty.
            if (File.Exists(Log.LogFolder + "\\XML.log"))
                {
                System.IO.File.Delete(Log.LogFolder + "\\XML.log");
            };

            FlatFileTraceListener programLog = new FlatFileTraceListener(Log.LogFolder + "\\Program.log", null, null, theFormat);
            FlatFileTraceListener xmlLog = new FlatFileTraceListener(Log.LogFolder + "\\XML.log", null, null, theFormat);

            LoggingConfiguration config = new LoggingConfiguration();

            // The true argument turns on auto-flush. The GUI and Controller sources share the
            // single programLog listener.
            config.AddLogSource(LogConfig.CAT_XML, SourceLevels.All, true).AddTraceListener(xmlLog);
            config.AddLogSource(LogConfig.CAT_GUI, SourceLevels.All, true).AddTraceListener(programLog);
            config.AddLogSource(LogConfig.CAT_CTRL, SourceLevels.All, true).AddTraceListener(programLog);



            return config;
        }

    }
}

/*
 * Checks the severity limit of the static Log wrapper. A flat-file listener with a
 * severity|message formatter is wired to one source, the limit is raised to Warning, and three
 * messages are written. Only the Error must reach both the in-memory history and the file. The
 * limit is put back at the end because it is shared static state.
 */
using System.Diagnostics;
using System.IO;
using com.peldeno.util.logging;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;
using Xunit;

namespace ACGTool.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void MessagesAboveTheLimitAreDropped()
        {
            string file = TestSetup.NewFolder() + "test.log";
            FlatFileTraceListener listener = new FlatFileTraceListener(file, null, null, new TextFormatter("{severity}|{message}"));
            LoggingConfiguration config = new LoggingConfiguration();
            config.AddLogSource("Test", SourceLevels.All, true).AddTraceListener(listener);
            Log.ConfigLogger(config);

            Log.SetSeverityLevelLimit(Log.LogLevel.Warning);
            // The history accumulates across tests, so it is cleared before this test's messages.
            Log.LogHistory = string.Empty;
            Log.Write("detail", "Test", Log.LogLevel.Information);
            // Written without a level, this one is expected to be dropped along with the
            // Information message.
            Log.Write("careful", "Test");
            Log.Write("broken", "Test", Log.LogLevel.Error);
            // Closing flushes the listener so the file can be read.
            listener.Close();

            Assert.Equal(TraceEventType.Warning, Log.SeverityLevelLimit);
            // History lines take the form "source: message" with a newline after each.
            Assert.Equal("Test: broken\n", Log.LogHistory);
            Assert.Equal("Error|broken", File.ReadAllText(file).Trim());

            Log.SetSeverityLevelLimit(Log.LogLevel.Information);
        }
    }
}

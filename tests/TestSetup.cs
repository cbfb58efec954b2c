using System;
using System.Collections.Generic;
using System.IO;
using com.peldeno.util.logging;
using Localization;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Xunit;

// The libraries keep static state (translations, log writer, the in-memory CAN buses).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ACGTool.Tests
{
    internal static class TestSetup
    {
        /// <summary>
        /// The libraries translate and log on their error paths: give them an empty dictionary
        /// and a log writer without sources unless a test has set its own.
        /// </summary>
        public static void Libraries()
        {
            if (TranslateXml.TranslatedDictionary == null)
            {
                TranslateXml.TranslatedDictionary = new Dictionary<string, string>();
            }
            Log.ConfigLogger(new LoggingConfiguration());
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "acgtool-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder + Path.DirectorySeparatorChar;
        }
    }
}

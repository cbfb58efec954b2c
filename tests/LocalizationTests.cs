/*
 * Tests the localization reader. One test reads the translations shipped with the program. The
 * other builds a small password-protected archive in which one entry lacks the requested language,
 * points the reader at it, and checks that such an entry yields an empty string instead of another
 * entry's text.
 */
using System;
using System.IO;
using System.Text;
using Ionic.Zip;
using Localization;
using Xunit;

namespace ACGTool.Tests
{
    public class LocalizationTests
    {
        /// <summary>
        /// The program's XML\LocalizedStrings.res, copied beside the tests, which run in their output folder.
        /// </summary>
        [Fact]
        public void ShippedTranslationsAreRead()
        {
            TranslateXml.InitTranslatedDictionnary("EN");

            Assert.Equal("ACG Tool", TranslateXml.GetValue("GUI_ProgramName"));
            Assert.Equal("Connect", TranslateXml.GetValue("GUI_action_connect"));
            // An unknown key gives the marker "-!-" rather than null or an exception.
            Assert.Equal("-!-", TranslateXml.GetValue("GUI_NoSuchKey"));
        }

        [Fact]
        public void AnEntryWithoutTheLanguageTakesNoOtherEntrysText()
        {
            string xml = "<TranslateXml><String key=\"first\"><EN>One</EN></String><String key=\"second\"><DE>Zwei</DE></String></TranslateXml>";
            using (ZipFile zip = new ZipFile())
            {
                zip.Password = "<localization-archive-password>";
                zip.AddEntry("localization.xml", Encoding.UTF8.GetBytes(xml));
                // The archive goes into the XML folder under the current directory, where the
                // reader looks for the file named by SourceFile.
                zip.Save(Path.Combine(Environment.CurrentDirectory, "XML", "Entries.res"));
            }

            TranslateXml.SourceFile = "Entries.res";
            try
            {
                TranslateXml.InitTranslatedDictionnary("EN");
            }
            finally
            {
                // SourceFile is static, so it is restored even if loading throws; otherwise later
                // tests would read this archive.
                TranslateXml.SourceFile = "LocalizedStrings.res";
            }

            Assert.Equal("One", TranslateXml.GetValue("first"));
            // "second" has only a DE text, and with EN requested it must come back empty, not as
            // "One".
            Assert.Equal(string.Empty, TranslateXml.GetValue("second"));
        }
    }
}

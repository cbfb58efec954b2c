using System;
using System.IO;
using Ionic.Zip;
using Localization;
using Xunit;

namespace ACGTool.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void TranslationsAreReadFromThePasswordZip()
        {
            string folder = Path.Combine(Environment.CurrentDirectory, "XML");
            Directory.CreateDirectory(folder);
            using (ZipFile zip = new ZipFile())
            {
                zip.Password = "<localization-archive-password>";
                zip.AddEntry("localization.xml", "<TranslateXml><Text key=\"GUI_Ok\"><DE>Gut</DE><EN>Ok</EN></Text></TranslateXml>");
                zip.Save(Path.Combine(folder, "TestStrings.res"));
            }
            string shipped = TranslateXml.SourceFile;
            TranslateXml.SourceFile = "TestStrings.res";
            try
            {
                TranslateXml.InitTranslatedDictionnary("EN");
            }
            finally
            {
                TranslateXml.SourceFile = shipped;
            }

            Assert.Equal("Ok", TranslateXml.GetValue("GUI_Ok"));
            Assert.Equal("-!-", TranslateXml.GetValue("GUI_NoSuchKey"));
        }
    }
}

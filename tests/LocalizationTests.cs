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
            Assert.Equal("-!-", TranslateXml.GetValue("GUI_NoSuchKey"));
        }
    }
}

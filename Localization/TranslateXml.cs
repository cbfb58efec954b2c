/*
 * Builds a key-to-text lookup for one language from a password-protected zip archive. OpenXml
 * copies the archive into a temp folder under the user's application data, extracts the XML from
 * it, loads it and deletes both temp files. InitTranslatedDictionnary walks that XML and fills the
 * shared static dictionary, which GetValue then reads. InitTranslatedDictionnary must run before
 * GetValue, since the dictionary is null until then.
 */
namespace Localization
{
    public static class TranslateXml
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Resolved from the working directory once, when the type is initialized, so a later
        /// directory change does not move it.
        /// </summary>
        private static string XmlPath = System.Environment.CurrentDirectory + "\\XML\\";
        public static string SourceFile = "LocalizedStrings.res";
        public static System.Collections.Generic.Dictionary<string, string> TranslatedDictionary;
        private const string XML_ROOTNODE = "TranslateXml";
        /// <summary>
        /// Fill the dictionnary for a language
        /// </summary>
        /// <param name="language"></param>
        public static void InitTranslatedDictionnary(string language)
        {
            System.Xml.XmlDocument docTranslateXml = OpenXml(XmlPath, SourceFile);
            string Value = string.Empty;
            string Key = string.Empty;
            // A new dictionary is made on every call, so a second call drops the previous
            // language's entries.
            TranslatedDictionary = new System.Collections.Generic.Dictionary<string, string>();
            try
            {
                // Load into a XmlDocument and find the first node
                foreach (System.Xml.XmlNode nodeTranslate in docTranslateXml.SelectNodes(XML_ROOTNODE))
                {
                    foreach (System.Xml.XmlNode nodeContent in nodeTranslate.ChildNodes)
                    {
                        // Reset for each entry, so an entry without a child named after the
                        // language maps to an empty string instead of keeping the prior entry's
                        // text.
                        Value = string.Empty;
                        foreach (System.Xml.XmlNode nodeLanguage in nodeContent.ChildNodes)
                        {
                            // The element name must match exactly, case included, and the last
                            // matching child wins; for language "fr" and children
                            // <en>Hello</en><fr>Bonjour</fr>, Value becomes "Bonjour".
                            if (language == nodeLanguage.Name)
                                Value = nodeLanguage.InnerText;
                        }
                        Key = nodeContent.Attributes["key"].Value;
                        // A duplicate key throws here and a missing key attribute throws above;
                        // both land in the catch and leave the dictionary partly filled.
                        TranslatedDictionary.Add(Key, Value);
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.Fatal("Error - " + XmlPath + SourceFile + ": " + ex.Message);
                throw new System.Exception("Error - " + XmlPath + SourceFile + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Open XML
        /// </summary>
        /// <returns></returns>
        private static System.Xml.XmlDocument OpenXml(string path, string filename)
        {
            string tmpPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "tmp\\");

            if (!System.IO.Directory.Exists(tmpPath))
                System.IO.Directory.CreateDirectory(tmpPath);

            System.Xml.XmlDocument XmlTranslated = new System.Xml.XmlDocument();
            string xmlFileName = "localization.xml";
            try
            {
                // Leftovers from an earlier run are removed first because File.Copy without
                // overwrite throws when the target exists.
                if (System.IO.File.Exists(tmpPath + filename))
                    System.IO.File.Delete(tmpPath + filename);
                if (System.IO.File.Exists(tmpPath + xmlFileName))
                    System.IO.File.Delete(tmpPath + xmlFileName);

                // Copy the file with the possibility to extract it
                System.IO.File.Copy(path + filename, tmpPath + filename);
                using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(tmpPath + filename))
                {
                    zip[xmlFileName].ExtractWithPassword(tmpPath, "<localization-archive-password>");
                }

                // The temp files are deleted only after a successful load; after a failure they
                // remain until the next call clears them.
                XmlTranslated.Load(tmpPath + xmlFileName);
                System.IO.File.Delete(tmpPath + xmlFileName);
                System.IO.File.Delete(tmpPath + filename);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Error - " + filename + ": " + ex.Message);
            }
            return XmlTranslated;
        }

        /// <summary>
        /// Translation
        /// </summary>
        /// <returns></returns>
        public static string GetValue(string Key)
        {
            string text = "-!-";
            // On a miss, TryGetValue sets text to null, so the marker is assigned again and
            // unknown keys return "-!-".
            if (!TranslatedDictionary.TryGetValue(Key, out text))
            {
                log.Warn(Localization.Resources.Strings.Localization_StringNotFound + Key);
                text = "-!-";
            }
            return text;
        }
    }
}

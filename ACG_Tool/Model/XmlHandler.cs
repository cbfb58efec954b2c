/*
 * Serializes a Gauge to XML and packs it into a password-protected, AES-256 encrypted zip archive,
 * and reverses that to read a Gauge back from such an archive. Both directions work in a "tmp"
 * folder under the user's roaming application data and always use the fixed entry name
 * database.xml, so export and import share that scratch file and are not meant to run at the same
 * time. Errors are never thrown to callers: each method logs the error, shows a localized message
 * box, and reports failure through a Status value or a null result.
 */
namespace ACG_Tool.Model
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Xml;
    using System.Xml.Serialization;
    using ACG_Tool.GUI;
    using GarroNix.XML;
    using Ionic.Zip;
    using ImageHelper;
    using log4net;
    using Localization;

    /// <summary>
    /// The class is used to handle the database.
    /// </summary>
    public class XmlHandler
    {
        /// <summary>
        /// Specifies the name od the temporary files.
        /// </summary>
        private const string TempFilename = "database.xml";

        /// <summary>
        /// Password of the database archive.
        /// </summary>
        private const string ZipPassword = "<zip-password>";

        /// <summary>
        /// Instance of the logger
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Export the data to an .zip file.
        /// </summary>
        /// <param name="source">Object of gauge</param>
        /// <param name="filename">The filename and the path were the file is saved.</param>
        /// <returns>Return if it was succesfull or not</returns>
        public static Status ExportZIP(Gauge source, string filename)
        {
            // The folder path is built on every call and ends in a backslash because later paths
            // are formed by plain string concatenation (folderPath + TempFilename) rather than
            // Path.Combine.
            string folderPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "tmp\\");
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            Status returnValue = Status.SUCCESS;

            try
            {
                // A database.xml left by an earlier run is removed first, so the serializer starts
                // from a fresh file.
                if (File.Exists(folderPath + TempFilename))
                {
                    File.Delete(folderPath + TempFilename);
                }

                // Serialize the object to a temporary XML file
                System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                settings.Indent = true;
                // UTF-16 is written into the XML declaration and byte-order mark, so
                // XmlReader.Create in GetGaugeFromXml can detect it without being told the
                // encoding.
                settings.Encoding = System.Text.Encoding.Unicode;
                settings.NewLineChars = "\n";
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Gauge));
                // The using block closes and flushes the writer before the zip step, so the
                // archive picks up the complete file.
                using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(folderPath + TempFilename, settings))
                {
                    serializer.Serialize(writer, source);
                }

                // Save the ZIP file
                using (ZipFile zip = new ZipFile())
                {
                    zip.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                    // An empty directory path stores the entry at the archive root under the name
                    // database.xml, which is exactly the key GetGaugeFromXml looks up. The
                    // encryption applies to entries added after it is set, so it comes first; the
                    // password is set on that single entry.
                    zip.Encryption = EncryptionAlgorithm.WinZipAes256;
                    zip.AddFile(folderPath + TempFilename, string.Empty).Password = ZipPassword;
                    zip.Save(filename);
                }

                // Removes the unencrypted XML once the archive has been written.
                File.Delete(folderPath + TempFilename);
            }
            catch (Exception e)
            {
                // The exception type only chooses the message. Every branch then falls through to
                // the shared save-failed warning, so a failure shows two message boxes.
                // XmlSerializer raises InvalidOperationException when the Gauge cannot be
                // serialized.
                if (e is InvalidOperationException)
                {
                    log.Error(TranslateXml.GetValue("XML_wrong_format"));
                    MessageBox.Show(TranslateXml.GetValue("XML_wrong_format"), TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else if (e is FileNotFoundException)
                {
                    log.Error(TranslateXml.GetValue("XML_file_not_found") + "\n" + filename);
                    MessageBox.Show(TranslateXml.GetValue("XML_file_not_found") + "\n" + filename, TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else if (e is FormatException)
                {
                    log.Error(TranslateXml.GetValue("XML_wrong_format"));
                    MessageBox.Show(TranslateXml.GetValue("XML_wrong_format"), TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    log.Error(e.Message);
                    MessageBox.Show(e.Message, TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
                }

                MessageBox.Show(TranslateXml.GetValue("GUI_save_failed"), TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Warning);
                // Callers compare the result against SUCCESS (value 0), and FAILED is the only
                // other value.
                returnValue = Status.FAILED;
            }

            return returnValue;
        }

        /// <summary>
        /// Convert the given XML file to a gauge object.
        /// </summary>
        /// <param name="gaugePath">File to open.</param>
        /// <returns>The gauge class that includes all information.</returns>
        public static Gauge GetGaugeFromXml(string gaugePath)
        {
            log.Debug("Gauge From Xml file: " + gaugePath);
           
            // This is the same scratch folder ExportZIP uses, so a database.xml left there by
            // either method is cleared below before extraction.
            string folderPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "tmp\\");
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }            
            Gauge result = null;
            // Only the file name is kept, so the archive can be copied into the scratch folder
            // under that name. For example, C:\cfg\Truck.acg becomes tmp\Truck.acg.
            string file = Path.GetFileName(gaugePath);

            try
            {
                if (File.Exists(folderPath + TempFilename))
                {
                    File.Delete(folderPath + TempFilename);
                }

                if (File.Exists(folderPath + file))
                {
                    File.Delete(folderPath + file);
                }

                // The zip reader opens the copy, not the user's file. File.Copy throws if the
                // target already exists, which is why a stale copy is deleted just above.
                File.Copy(gaugePath, folderPath + file);

                // Read the ZIP file
                using (ZipFile zip = ZipFile.Read(folderPath + file))
                {
                    // Extraction writes database.xml into the scratch folder, where the FileStream
                    // below opens it. A wrong password or an archive without that entry surfaces
                    // as an exception handled by the catch block.
                    zip[TempFilename].ExtractWithPassword(folderPath, ZipPassword);
                }

                using (FileStream fStream = new FileStream(folderPath + TempFilename, FileMode.Open))
                {
                    using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(fStream))
                    {
                        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Gauge));
                        // The "as" cast gives null instead of throwing if the result is not a
                        // Gauge. Malformed XML makes XmlSerializer throw
                        // InvalidOperationException, which the catch reports as wrong format.
                        result = serializer.Deserialize(reader) as Gauge;
                    }
                }

                // Both scratch files are deleted only after the using blocks have closed their
                // streams, because Windows will not delete a file that is still open.
                File.Delete(folderPath + TempFilename);
                File.Delete(folderPath + file);
            }
            catch (Exception e)
            {
                if (e is InvalidOperationException)
                {
                    MessageBox.Show(TranslateXml.GetValue("XML_wrong_format"), TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    log.Fatal(TranslateXml.GetValue("XML_wrong_format"));
                }
                else if (e is FileNotFoundException)
                {
                    MessageBox.Show(TranslateXml.GetValue("XML_file_not_found") + "\n" + gaugePath, TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    log.Fatal(TranslateXml.GetValue("XML_file_not_found"));
                }
                else
                {
                    MessageBox.Show(e.Message, TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    log.Fatal(e.Message);
                }

                // Callers treat null as failure; LoadGaugeConfiguration returns FAILED when it
                // gets null.
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Used to specify the return type of all functions.
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// Success
            /// </summary>
            SUCCESS = 0,

            /// <summary>
            /// Fail
            /// </summary>
            FAILED,
        }
    }
}

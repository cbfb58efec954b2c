/*
 * Reads a password-protected zip archive, extracts its firmware.xml into a temporary folder under
 * the application data folder, and deserializes it into a list of NewFirmwareInfo. Every entry in
 * that list must have a new version, a flash file name and at least one old firmware version.
 * ExtractFirmwareInfoFromZip drives this path, always deletes the extracted xml afterwards and
 * turns any failure into a null result. Callers then pick one entry with
 * ExtractFirmwareInfoForDeviceType and test it with ContainsOldSoftwareVersion. The Interpret
 * methods separately decode hex strings into addresses and byte arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Ionic.Zip;
using log4net;
using GarvoFen.Model;
using Localization;
using System.Globalization;

namespace GarvoFen
{
    public class FirmwareXmlReader
    {
        /// <summary>
        /// Log4Net object
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Extracts the new firmware info from the .zip file.
        /// </summary>
        /// <param name="zipPath">Path of the folder that holds the zip file.</param>
        /// <param name="zipFileName">Name of the zip file.</param>
        /// <returns>the firmware info list, or null if extraction failed</returns>
        public List<NewFirmwareInfo> ExtractFirmwareInfoFromZip(string zipPath, string zipFileName)
        {
            string xmlPath = String.Empty;
            List<NewFirmwareInfo> newFirmwareInfo = new List<NewFirmwareInfo>();

            try
            {
                // Both steps throw on failure, and the catch below turns every error into null, so
                // callers must check for null rather than for an empty list.
                xmlPath = ExtractXmlFromZip(zipPath, zipFileName);
                newFirmwareInfo = ExtractFirmwareInfoFromXml(xmlPath);
            }
            catch (Exception)
            {
                newFirmwareInfo = null;
            }
            finally
            {
                // xmlPath stays empty if extraction failed before returning, so the delete only
                // runs once the xml was written; the extracted file never outlives this call.
                if (!String.IsNullOrEmpty(xmlPath) && File.Exists(xmlPath))
                {
                    File.Delete(xmlPath);
                }
            }

            return newFirmwareInfo;
        }

        /// <summary>
        /// Extracts the firmware info for device type.
        /// </summary>
        /// <param name="firmwareInfos">The firmware information list.</param>
        /// <param name="deviceType">Type of the device.</param>
        public NewFirmwareInfo ExtractFirmwareInfoForDeviceType(List<NewFirmwareInfo> firmwareInfos, string deviceType)
        {
            NewFirmwareInfo newFirmwareInfo = null;

            // An empty device type returns null without scanning the list.
            if (deviceType != String.Empty)
            {
                // The loop does not stop at the first match, so the last matching entry in list
                // order wins. For example, "A1" against "A1_x.hex" then "A1_y.hex" returns the
                // second. Matching is a case-sensitive substring test.
                foreach (NewFirmwareInfo firmwareInfo in firmwareInfos)
                {
                    if (firmwareInfo.FlashFileName.Contains(deviceType))
                    {
                        newFirmwareInfo = firmwareInfo;
                    }
                }
            }

            return newFirmwareInfo;
        }

        /// <summary>
        /// Checks whether the new firmware contains the old software version.
        /// </summary>
        /// <param name="newFirmware">The new firmware.</param>
        /// <param name="oldVersion">The old version.</param>
        public bool ContainsOldSoftwareVersion(NewFirmwareInfo newFirmware, string oldVersion)
        {
            bool oldVersionFound = false;

            // A null firmware, such as one with no match for the device type, yields false instead
            // of throwing.
            if (newFirmware != null)
            {
                foreach (string item in newFirmware.OldFirmwareList)
                {
                    // Uses exact, case-sensitive equality, so "1.2" does not match "1.20".
                    if (item == oldVersion)
                    {
                        oldVersionFound = true;
                        break;
                    }
                }
            }

            return oldVersionFound;
        }

        /// <summary>
        /// Interprets the eeprom.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="eepromAddress">The eeprom address.</param>
        /// <param name="value">The value.</param>
        public void InterpretEeprom(string source, out UInt16 eepromAddress, out byte[] value)
        {
            string strAddress = String.Empty;
            string strTmp = String.Empty;
            // The first four characters are the hex address, and the rest are value bytes of two
            // characters each. For example, "00101A2B" gives count (8-4)/2 = 2, address 0x0010 and
            // value {0x1A, 0x2B}. An odd trailing character is dropped by the integer division.
            int count = String.IsNullOrEmpty(source) ? 0 : (source.Length - 4) / 2;
            // Null or empty input returns these defaults: address 0 and an empty array.
            value = new byte[0];
            eepromAddress = 0;

            if (!String.IsNullOrEmpty(source))
            {
                value = new byte[count];

                strAddress = source.Substring(0, 4);

                // A source shorter than four characters throws before any parsing, and unlike the
                // other Interpret methods, no parse error is caught or logged here.
                char[] sourceValue = source.ToCharArray(4, (count * 2));

                int byteCount = 0;
                int byteIndex = 0;


                foreach (char item in sourceValue)
                {
                    strTmp += item.ToString();
                    byteCount++;

                    // Every second character completes one byte, which is parsed as hex into the
                    // next index before strTmp is reset for the next pair.
                    if (byteCount == 2)
                    {
                        value[byteIndex] = byte.Parse(strTmp, NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                        byteCount = 0;
                        byteIndex++;
                        strTmp = String.Empty;
                    }
                }

                // The address is parsed after the value bytes, so a malformed value throws before
                // a malformed address is noticed.
                eepromAddress = UInt16.Parse(strAddress, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Interprets the read write.
        /// </summary>
        /// <param name="source">The source.</param>
        public UInt16 InterpretReadWrite(string source)
        {
            UInt16 address = 0;

            // Only the first four hex characters are read. For example, "1F40abcd" gives 0x1F40
            // (8000), and the rest is ignored.
            if (!String.IsNullOrEmpty(source))
            {
                try
                {
                    address = UInt16.Parse(source.Substring(0, 4), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (ArgumentOutOfRangeException)
                {
                    log.Error(TranslateXml.GetValue("XML_wrong_format"));
                    throw;
                }
                catch (FormatException)
                {
                    log.Error(TranslateXml.GetValue("XML_wrong_format"));
                    throw;
                }
            }

            return address;
        }

        /// <summary>
        /// Interprets the write blocks.
        /// </summary>
        /// <param name="source">The source.</param>
        public byte[] InterpretWriteBlocks(string source)
        {
            byte[] value = new byte[0];

            if (!String.IsNullOrEmpty(source))
            {
                // Each pair of hex characters becomes one byte, and an odd final character is
                // ignored. For example, "0A0B1" gives {0x0A, 0x0B}.
                value = new byte[source.Length / 2];

                for (int i = 0; i < value.Length; i++)
                {
                    // A non-hex pair such as "G1" is logged and rethrown, which ends the whole
                    // decode.
                    try
                    {
                        value[i] = byte.Parse(source.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        log.Error(TranslateXml.GetValue("XML_wrong_format"));
                        throw;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Copies the firmware file to a temporary folder, extracts the firmware xml from it and returns the path of the extracted xml
        /// </summary>
        private static string ExtractXmlFromZip(string path, string filename)
        {
            // All extraction uses one fixed tmp folder. Leftovers with the same names are
            // therefore deleted first, so that File.Copy and extraction do not clash with existing
            // files.
            string zipPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"tmp\");
            string nameXml = "firmware.xml";

            try
            {
                // path and filename are joined by plain concatenation, so path must already end
                // with a directory separator.
                if (!File.Exists(path + filename))
                {
                    log.Error(TranslateXml.GetValue("FirmwareUpdate_ExtractXml_FileDoNotexist") + path + filename);
                    throw new FileNotFoundException();
                }

                if (!Directory.Exists(zipPath))
                {
                    Directory.CreateDirectory(zipPath);
                }

                if (File.Exists(zipPath + filename))
                {
                    File.Delete(zipPath + filename);
                }
                if (File.Exists(zipPath + nameXml))
                {
                    File.Delete(zipPath + nameXml);
                }

                // The archive is read from a copy rather than from its original location, and the
                // copy is deleted once firmware.xml has been extracted.
                File.Copy(path + filename, zipPath + filename);

                using (ZipFile zip = ZipFile.Read(zipPath + filename))
                {
                    // Only the entry named firmware.xml is extracted, with a fixed password; a
                    // missing entry or a failed extraction ends up in the catch below.
                    zip[nameXml].ExtractWithPassword(zipPath, "ZIP_PASSWORD_PLACEHOLDER");
                }

                File.Delete(zipPath + filename);
            }
            catch (Exception e)
            {
                // Every failure, including the missing-file case above, is logged a second time
                // with the unzip message and then rethrown.
                log.Error(TranslateXml.GetValue("FirmwareUpdate_ExtractXml_UnzipFailed") + path + filename);
                throw e;
            }

            // The caller must delete the returned file.
            return zipPath + nameXml;

        }

        /// <summary>
        /// Method to extract the data from the FirmwareXml
        /// </summary>
        /// <param name="filePath"> path to the xml file</param>
        private List<NewFirmwareInfo> ExtractFirmwareInfoFromXml(string filePath)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(List<NewFirmwareInfo>));
            FileStream xmlStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);

            List<NewFirmwareInfo> xmlContent = null;

            try
            {
                xmlContent = (List<NewFirmwareInfo>)deserializer.Deserialize(xmlStream);

                // Validation is all-or-nothing: one entry without a new version, a flash file name
                // or an old firmware version rejects the whole list.
                foreach (var item in xmlContent)
                {
                    if (String.IsNullOrEmpty(item.NewVersion))
                    {
                        log.Error(TranslateXml.GetValue("FirmwareUpdate_ExtractXml_NewVersionMissing"));
                        throw new Exception();
                    }
                    if (String.IsNullOrEmpty(item.FlashFileName))
                    {
                        log.Error(TranslateXml.GetValue("FirmwareUpdate_ExtractXml_FlashFileNameMissing"));
                        throw new Exception();
                    }
                    if (item.OldFirmwareList.Count() == 0)
                    {
                        log.Error(TranslateXml.GetValue("FirmwareUpdate_ExtractXml_OldFirmwareMissing"));
                        throw new Exception();
                    }
                }

                xmlStream.Close();
            }
            catch (Exception e)
            {
                // The stream is closed before rethrowing so that ExtractFirmwareInfoFromZip can
                // delete the file; validation failures are logged twice, first with the specific
                // message and then with this one.
                log.Error(TranslateXml.GetValue("FirmwareUpdate_ExtractXml_InterpretXmlFailed"));
                xmlStream.Close();
                throw e;
            }

            return xmlContent;
        }

    }
}

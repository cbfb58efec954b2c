/*
 * Parses a Motorola S-record text file into SRecordModel objects and groups the data records into
 * contiguous memory segments. A caller first passes a path to MHXBinaryReader. It reads the whole
 * file as text, decodes each line's type, byte count, address and data, and checks the checksum of
 * every line. It returns null instead of throwing when the file is missing, unreadable or
 * malformed. The resulting list then goes to ExtractSegmentsFromRecords, which joins S1 to S3
 * records whose addresses step by 0x10 and throws InvalidDataException on any failure. The field
 * lastAddress carries state from record to record and from call to call on the same instance.
 */
using GarvoFen.Model;
using log4net;
using Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace GarvoFen
{
    public class MhxToByte
    {
        private static readonly ILog log = log4net.LogManager.GetLogger
                (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region S-Record Constants
        /// <summary>
        /// Fixed layout of a record line: 'S' at character 0, the type digit at 1, a two-digit byte
        /// count at 2 and the address from 4.
        /// </summary>
        private const byte SRECORD_START_CODE = 0x53;
        private const int START_CODE_OFFSET = 0;
        private const int START_CODE_LENGTH = 1;
        private const int SRECORD_TYPE_OFFSET = START_CODE_OFFSET + START_CODE_LENGTH;
        private const int SRECORD_TYPE_LENGTH = 1;
        private const int BYTE_COUNT_OFFSET = SRECORD_TYPE_OFFSET + SRECORD_TYPE_LENGTH;
        private const int BYTE_COUNT_LENGTH = 2;
        private const int SRECORD_ADDRESS_OFFSET = BYTE_COUNT_OFFSET + BYTE_COUNT_LENGTH;
        private const int SRECORD_ADDRESS_LENGTH = 4;
        private const int CHECKSUM_LENGTH = 2;
        /// <summary>
        /// Number of hex characters in the address field, indexed by record type S0 to S9; S1 has a
        /// 2-byte address (4 characters), S2 3 bytes and S3 4 bytes. A type digit above 9 indexes
        /// past the end and throws.
        /// </summary>
        private static int[] sRecord_Address_Length = new int[] { 4, 4, 6, 8, 8, 4, 6, 8, 6, 4 };
        private const int SRECORD_TYPE_S0 = 0;
        private const int SRECORD_TYPE_S1 = 1;
        private const int SRECORD_TYPE_S2 = 2;
        private const int SRECORD_TYPE_S3 = 3;
        private const int SRECORD_TYPE_S4 = 4;
        private const int SRECORD_TYPE_S5 = 5;
        private const int SRECORD_TYPE_S6 = 6;
        private const int SRECORD_TYPE_S7 = 7;
        private const int SRECORD_TYPE_S8 = 8;
        private const int SRECORD_TYPE_S9 = 9;
        #endregion

        /// <summary>
        /// Start address of the previous data record seen by ExtractSegmentsFromRecords. It starts
        /// at 0 and is not reset between calls, so a later call compares its first record against
        /// the last address of the earlier one.
        /// </summary>
        private uint lastAddress;

        /// <summary>
        /// One run of consecutive data records: Payload holds their data bytes in file order, and
        /// StartAddress is the address of the first record.
        /// </summary>
        public class MhxSegment
        {
            public MhxSegment()
            {
                Payload = new List<byte>();
                StartAddress = 0;
                EndAddress = 0;
                Length = 0;
            }

            public List<byte> Payload { get; set; }

            public uint StartAddress { get; set; }

            /// <summary>
            /// Address of the last record in the segment, not of its last byte.
            /// </summary>
            public uint EndAddress { get; set; }

            /// <summary>
            /// Counts records, not bytes; three records of 16 bytes each give Length 3.
            /// </summary>
            public uint Length { get; set; }
        }


        /// <summary>
        /// Checks if the recorded CheckSum of the actual S-Record is valid
        /// </summary>
        /// <param name="currentLine">Line of MHX file that is examined</param>
        /// <param name="currentSRecord">Record with the maintained CheckSum by S-Record</param>
        /// <returns></returns>
        public bool IsChecksumValid(String currentLine, SRecordModel currentSRecord)
        {
            byte recordedCheckSum = 0;
            // For header and data records the checksum follows the data. An S1 line with 16 data
            // bytes has it at 4 + 4 + 32 = 40, that is, characters 40 and 41.
            if (SRECORD_TYPE_S0 == currentSRecord.Type ||
                SRECORD_TYPE_S1 == currentSRecord.Type ||
                SRECORD_TYPE_S2 == currentSRecord.Type ||
                SRECORD_TYPE_S3 == currentSRecord.Type)
            {
                // Starting position of CheckSum is Address plus length of Address (sum) plus length of Data
                recordedCheckSum = Convert.ToByte(currentLine.Substring
                    (SRECORD_ADDRESS_OFFSET + sRecord_Address_Length[currentSRecord.Type] +
                    currentSRecord.DataCount * 2, CHECKSUM_LENGTH), 16);
            }
            // These types carry no data, so the checksum directly follows the address; any type
            // outside both branches leaves recordedCheckSum at 0.
            if (SRECORD_TYPE_S5 == currentSRecord.Type ||
                SRECORD_TYPE_S6 == currentSRecord.Type ||
                SRECORD_TYPE_S7 == currentSRecord.Type ||
                SRECORD_TYPE_S8 == currentSRecord.Type ||
                SRECORD_TYPE_S9 == currentSRecord.Type)
            {
                // Starting position of CheckSum is Address plus length of Address (sum)
                recordedCheckSum = Convert.ToByte(currentLine.Substring
                    (SRECORD_ADDRESS_OFFSET + sRecord_Address_Length[currentSRecord.Type], CHECKSUM_LENGTH), 16);
            }
            // CheckSum is computed from the parsed fields, so this comparison only holds if Type,
            // DataLength and Data were all set from this same line.
            return currentSRecord.CheckSum == recordedCheckSum;
        }

        /// <summary>
        /// Reads .mhx-File and creates S-Record objects from it
        /// </summary>
        /// <param name="filePath">Path of to read .mhx-File</param>
        /// <returns>List of S-Records</returns>
        public List<SRecordModel> MHXBinaryReader(string filePath)
        {
            // An empty string here means a missing or unreadable file, already logged, and leads
            // to null below.
            string fileContent = ReadSRecordBinaryToString(filePath);
            List<SRecordModel> result = new List<SRecordModel>();
            try
            {
                if (!String.IsNullOrEmpty(fileContent))
                {
                    // Each character of Environment.NewLine acts as a separator; the empty strings
                    // produced between adjacent separators are dropped.
                    string[] lines = fileContent.Split(Environment.NewLine.ToCharArray()).Where(line => line.Length > 0).ToArray();
                    foreach (string line in lines)
                    {
                        SRecordModel sRecord = new SRecordModel();
                        // A line not starting with 'S' rejects the whole file with null, without
                        // logging.
                        if (line[START_CODE_OFFSET] != SRECORD_START_CODE)
                        {
                            return null;
                        }
                        // Type must be assigned before DataLength, because the DataLength setter
                        // uses it to derive DataCount.
                        sRecord.Type = Convert.ToInt32(line.Substring(SRECORD_TYPE_OFFSET, SRECORD_TYPE_LENGTH), 16);
                        sRecord.Address = Convert.ToUInt32(line.Substring(SRECORD_ADDRESS_OFFSET, sRecord_Address_Length[sRecord.Type]), 16);
                        // The byte count covers the address, data and checksum bytes; for example,
                        // 0x13 on an S1 line gives DataCount 19 - 2 - 1 = 16.
                        sRecord.DataLength = Convert.ToInt32(line.Substring(BYTE_COUNT_OFFSET, BYTE_COUNT_LENGTH), 16);
                        // Data bytes start right after the address, two hex characters each; other
                        // types keep Data null.
                        if (SRECORD_TYPE_S0 == sRecord.Type || SRECORD_TYPE_S1 == sRecord.Type || SRECORD_TYPE_S2 == sRecord.Type || SRECORD_TYPE_S3 == sRecord.Type)
                        {
                            sRecord.Data = new byte[sRecord.DataCount];
                            for (int i = 0; i < sRecord.DataCount; i++)
                            {
                                sRecord.Data[i] = Convert.ToByte
                                    (line.Substring
                                    (SRECORD_ADDRESS_OFFSET + sRecord_Address_Length[sRecord.Type] + 2 * i, 2), 16);
                            }
                        }
                        bool checksumIsValid = IsChecksumValid(line, sRecord);
                        if (!checksumIsValid)
                        {
                            log.Error("Checksum invalid! Line: " + line);
                            // One bad checksum discards every record parsed so far.
                            return null;
                        }
                        result.Add(sRecord);
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                StringBuilder message = new StringBuilder();
                message.AppendLine(TranslateXml.GetValue("FirmwareUpdate_ExtractXml_ReadMhxFileFailed") + filePath)
                       .AppendLine(ex.ToString());
                log.Error(message.ToString());
                // Any parse error, such as a non-hex character or a line too short for Substring,
                // ends here and yields null instead of an exception.
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Extracts all segments form list of S-Records
        /// </summary>
        /// <param name="records">List of S-Records</param>
        /// <returns>List of Segments</returns>
        public List<MhxSegment> ExtractSegmentsFromRecords(List<SRecordModel> records)
        {
            List<MhxSegment> segmentsList = new List<MhxSegment>();
            int segmentIndex = 0;
            try
            {
                foreach (SRecordModel sRecord in records)
                {
                    if (sRecord.Type != SRECORD_TYPE_S1 && sRecord.Type != SRECORD_TYPE_S2 && sRecord.Type != SRECORD_TYPE_S3) continue; //skip header, count and termination records

                    // A record continues the current segment only if its address is exactly 0x10
                    // above the previous one. For example, 0x1000, 0x1010 and 0x1020 form one
                    // segment, and 0x2000 starts the next.
                    if (sRecord.Address != lastAddress + 0x10) //new segment
                    {
                        segmentIndex++;
                        segmentsList.Add(new MhxSegment());
                        segmentsList[segmentIndex - 1].StartAddress = sRecord.Address;
                    }

                    // segmentIndex - 1 is the most recently added segment.
                    segmentsList[segmentIndex - 1].Payload.AddRange(sRecord.Data);
                    segmentsList[segmentIndex - 1].EndAddress = sRecord.Address;
                    segmentsList[segmentIndex - 1].Length++;
                    lastAddress = sRecord.Address;
                }
                // Rejects an empty result, such as a file with no S1 to S3 records, as well as any
                // segment without data.
                if (!AreSegmentsCorrect(segmentsList))
                {
                    log.Error("Segment records incorrect!");
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                log.Error(TranslateXml.GetValue("FirmwareUpdate_ExtractXml_ExctractSegmentsFromMhxFailed"));
                // Every failure in the loop, including a null records list, is turned into
                // InvalidDataException carrying the localized message.
                throw new InvalidDataException(TranslateXml.GetValue("FirmwareUpdate_ExtractXml_ExctractSegmentsFromMhxFailed"));
            }
            return segmentsList;
        }

        /// <summary>
        /// Check whether all segments exist and have all member variables set
        /// </summary>
        /// <param name="segments">List of segments to check</param>
        /// <returns>True whether all Segments exist and have values, otherwise false</returns>
        private bool AreSegmentsCorrect(List<MhxSegment> segments)
        {
            bool valid = true;
            // An empty list counts as invalid, so a file without data records is rejected.
            if (segments == null || segments.Count == 0) return false;

            foreach (MhxSegment segment in segments)
            {
                // The loop keeps going after a failure; the result is the same as stopping early.
                if (segment.Length == 0 || segment.Payload == null || segment.Payload.Count == 0)
                    valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Read file to string
        /// </summary>
        /// <param name="filePath">Path of file to read</param>
        /// <returns></returns>
        private string ReadSRecordBinaryToString(string filePath)
        {
            string result = String.Empty;
            try
            {
                // A missing file is logged here and then again by the catch below, which returns
                // an empty string.
                if (!File.Exists(filePath))
                {
                    log.Error(TranslateXml.GetValue("FirmwareUpdate_ExtractXml_FileDoNotexist") + filePath);
                    throw new FileNotFoundException();
                }
                using (StreamReader reader = new StreamReader(new FileStream(filePath, FileMode.Open, FileAccess.Read)))
                {
                    result = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                // Callers get an empty string for every failure and cannot tell it from an empty
                // file.
                result = String.Empty;
                log.Error(TranslateXml.GetValue("FirmwareUpdate_ExtractXml_ReadMhxFileFailed") + filePath + ex.ToString());
            }
            return result;
        }
    }
}

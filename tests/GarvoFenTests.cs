/*
 * Tests for the firmware side of the tool. Firmware info is serialized to XML inside a
 * password-protected zip, read back through FirmwareXmlReader, and the matching entry is picked
 * for a device type. EEPROM data is looked up by product number, and EEPROM, read/write and
 * write-block hex strings are decoded. S-record flash files are parsed by MhxToByte and merged
 * into address segments. Each test writes its own files into a fresh temporary folder, except the
 * first, which reads the firmware info shipped in the output folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using GarvoFen;
using GarvoFen.Model;
using Ionic.Zip;
using Xunit;

namespace ACGTool.Tests
{
    public class GarvoFenTests
    {
        public GarvoFenTests()
        {
            // The library's error paths translate and log, so a dictionary and a log writer must
            // exist before any reader runs.
            TestSetup.Libraries();
        }

        /// <summary>
        /// Writes a firmware info archive the way FirmwareXmlReader reads it.
        /// </summary>
        private static void WriteInfoFile(string path, List<NewFirmwareInfo> infos)
        {
            using (MemoryStream xml = new MemoryStream())
            using (ZipFile zip = new ZipFile())
            {
                // The list is serialized as a whole, so the archive holds one XML document with
                // every entry.
                new XmlSerializer(typeof(List<NewFirmwareInfo>)).Serialize(xml, infos);
                zip.Password = "ZIP_PASSWORD_PLACEHOLDER";
                zip.AddEntry("firmware.xml", xml.ToArray());
                zip.Save(path);
            }
        }

        private static NewFirmwareInfo Info(string flashFile, string newVersion, params string[] oldVersions)
        {
            // Tail arguments become the old versions from which this firmware may be flashed.
            return new NewFirmwareInfo { FlashFileName = flashFile, NewVersion = newVersion, OldFirmwareList = oldVersions.ToList() };
        }

        [Fact]
        public void ShippedFirmwareInfoIsRead()
        {
            // The trailing separator is needed because the reader is handed a folder prefix and a
            // file name separately.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Firmware") + Path.DirectorySeparatorChar;
            List<NewFirmwareInfo> infos = new FirmwareXmlReader().ExtractFirmwareInfoFromZip(folder, "ACG_SW.info");

            NewFirmwareInfo info = Assert.Single(infos);
            Assert.Equal("01.00.00", info.NewVersion);
            Assert.Equal("ACG_38335500.mhx", info.FlashFileName);
        }

        [Fact]
        public void IncompleteOrMissingFirmwareInfoGivesNull()
        {
            string folder = TestSetup.NewFolder();
            // The first entry is complete. The second has an empty new version, and that one
            // incomplete entry is expected to void the whole file.
            WriteInfoFile(folder + "bad.info", new List<NewFirmwareInfo> { Info("A1_x.mhx", "01.02.03", "01.02.00"), Info("B.mhx", "", "01.00.00") });
            FirmwareXmlReader reader = new FirmwareXmlReader();

            Assert.Null(reader.ExtractFirmwareInfoFromZip(folder, "bad.info"));
            // A missing archive gives null rather than an exception.
            Assert.Null(reader.ExtractFirmwareInfoFromZip(folder, "missing.info"));
        }

        [Fact]
        public void FirmwareIsChosenByDeviceTypeAndOldVersion()
        {
            List<NewFirmwareInfo> infos = new List<NewFirmwareInfo> { Info("A1_x.mhx", "01.02.03", "01.02.00"), Info("A1_y.mhx", "02.00.00", "01.09.00") };
            FirmwareXmlReader reader = new FirmwareXmlReader();

            // Both flash file names start with "A1_", and the test expects the second entry,
            // A1_y.mhx with new version 02.00.00, to be chosen.
            Assert.Equal("A1_y.mhx", reader.ExtractFirmwareInfoForDeviceType(infos, "A1").FlashFileName);
            Assert.Null(reader.ExtractFirmwareInfoForDeviceType(infos, string.Empty));
            Assert.True(reader.ContainsOldSoftwareVersion(infos[0], "01.02.00"));
            // "01.02.0" is a prefix of the listed "01.02.00" but does not count, so versions are
            // matched as whole strings.
            Assert.False(reader.ContainsOldSoftwareVersion(infos[0], "01.02.0"));
            Assert.False(reader.ContainsOldSoftwareVersion(null, "01.02.00"));
        }

        [Fact]
        public void EepromDataIsTakenForTheProductNumberOnly()
        {
            NewFirmwareInfo info = Info("A1_x.mhx", "01.02.03", "01.02.00");
            // Entries are keyed by "A2C" plus the product number, and lookups below use the number
            // without that prefix.
            info.NewEEPROMValuesList.Add(new NewEEPROMValues { A2CNumbers = { "A2C38335500" }, ReadWrite = { "FDB8", "0000" }, WriteBlocks = { "0A0B", "" }, EEPROMValues = { "FDBE1E" } });
            info.NewEEPROMValuesList.Add(new NewEEPROMValues { A2CNumbers = { "A2C38331000" }, ReadWrite = { "FDB3" } });

            Assert.True(info.ContainsReadWrite("38335500"));
            Assert.True(info.ContainsWriteBlocks("38335500"));
            Assert.True(info.ContainsEEPROMValues("38335500"));
            // The second entry has read/write addresses but no EEPROM values, so each kind of data
            // is checked on its own.
            Assert.False(info.ContainsEEPROMValues("38331000"));
            Assert.False(info.ContainsReadWrite("12345678"));
            // Of the two read/write strings only "FDB8" comes back; "0000" is absent from the
            // result.
            Assert.Equal(new List<ushort> { 0xFDB8 }, info.GetReadWrite("38335500"));
            // The empty write-block string adds no block, so one two-byte array is left.
            Assert.Equal(new[] { new byte[] { 0x0A, 0x0B } }, info.GetWriteBlocksFromXml("38335500"));
        }

        [Fact]
        public void EepromStringsAreDecoded()
        {
            FirmwareXmlReader reader = new FirmwareXmlReader();
            ushort address;
            byte[] value;
            // The first four hex digits are the address, 0x0010, and the remaining pairs become
            // the value bytes 0x1A, 0x2B.
            reader.InterpretEeprom("00101A2B", out address, out value);
            Assert.Equal(0x0010, address);
            Assert.Equal(new byte[] { 0x1A, 0x2B }, value);

            // Only the first four hex digits are used, so the trailing "abcd" does not change the
            // result 0x1F40.
            Assert.Equal(0x1F40, reader.InterpretReadWrite("1F40abcd"));
            Assert.Throws<FormatException>(() => reader.InterpretReadWrite("ZZZZ"));

            // Pairs of digits become bytes, and the odd trailing "1" is dropped.
            Assert.Equal(new byte[] { 0x0A, 0x0B }, reader.InterpretWriteBlocks("0A0B1"));
            Assert.Throws<FormatException>(() => reader.InterpretWriteBlocks("G1"));
        }

        /// <summary>
        /// An S1 record of sixteen bytes at the address, with its checksum.
        /// </summary>
        private static string Record(ushort address, byte first)
        {
            // Count 0x13 is 19 bytes: two address bytes, sixteen data bytes and the checksum byte.
            byte[] bytes = new byte[] { 0x13, (byte)(address >> 8), (byte)address }.Concat(Enumerable.Range(first, 16).Select(i => (byte)i)).ToArray();
            // One's complement of the low byte of the sum. At 0x1000 with first byte 0 the sum is
            // 0x13 + 0x10 + 0 + 120 = 155 (0x9B), so the checksum is 0x64.
            byte checksum = (byte)~bytes.Aggregate(0, (sum, b) => sum + b);
            return "S1" + BitConverter.ToString(bytes).Replace("-", "") + checksum.ToString("X2");
        }

        [Fact]
        public void SRecordsBecomeSegments()
        {
            string folder = TestSetup.NewFolder();
            string header = "S00900004845414445524D";
            // The 0x1000 and 0x1010 records are contiguous and should merge. The 0x2000 record
            // starts a second segment.
            File.WriteAllText(folder + "ok.mhx", string.Join("\n", header, Record(0x1000, 0), Record(0x1010, 16), Record(0x2000, 32), "S5030003F9", "S9030000FC") + "\n");
            // The last line declares nineteen bytes but carries only its address.
            File.WriteAllText(folder + "truncated.mhx", string.Join("\n", header, Record(0x1000, 0), "S1131010") + "\n");
            string broken = Record(0x1000, 0);
            // Replacing the correct checksum 0x64 with 00 makes the record fail its check.
            File.WriteAllText(folder + "broken.mhx", broken.Substring(0, broken.Length - 2) + "00\n");
            MhxToByte mhx = new MhxToByte();

            List<SRecordModel> records = mhx.MHXBinaryReader(folder + "ok.mhx");
            // The S0 header and the S5 and S9 records are kept in the list along with the data
            // records.
            Assert.Equal(new[] { 0, 1, 1, 1, 5, 9 }, records.Select(r => r.Type));
            Assert.Equal(16, records[1].DataCount);

            List<MhxToByte.MhxSegment> segments = mhx.ExtractSegmentsFromRecords(records);
            Assert.Equal(2, segments.Count);
            Assert.Equal(0x1000u, segments[0].StartAddress);
            // EndAddress is the start of the last merged record, not its last byte, and Length 2
            // matches the two records merged.
            Assert.Equal(0x1010u, segments[0].EndAddress);
            Assert.Equal(2u, segments[0].Length);
            Assert.Equal(Enumerable.Range(0, 32).Select(i => (byte)i), segments[0].Payload);
            Assert.Equal(0x2000u, segments[1].StartAddress);

            // A single bad checksum or truncated record makes the whole file yield null.
            Assert.Null(mhx.MHXBinaryReader(folder + "broken.mhx"));
            Assert.Null(mhx.MHXBinaryReader(folder + "truncated.mhx"));
        }
    }
}

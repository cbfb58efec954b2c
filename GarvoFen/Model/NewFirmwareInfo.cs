using System;
using System.Collections.Generic;
using System.Linq;

namespace GarvoFen.Model
{
    /// <summary>
    /// Provides all info from TargetInfo.xml belonging to a FLASH FileName in the Control
    /// </summary>
    public class NewFirmwareInfo
    {
        /// <summary>
        /// Provides all info from TargetInfo.xml belonging to a FLASH FileName in the Control
        /// </summary>
        public NewFirmwareInfo()
        {
            FlashFileName = String.Empty;
            NewVersion = String.Empty;
            EraseStartAddress = String.Empty;
            EraseLength = String.Empty;
            OldFirmwareList = new List<string>();
            NewEEPROMValuesList = new List<NewEEPROMValues>();
        }
        
        public string FlashFileName { get; set; }
        public string NewVersion { get; set; }
        /// <summary>
        /// Start address
        /// </summary>
        public string EraseStartAddress { get; set; }
        /// <summary>
        /// Length of data block
        /// </summary>
        public string EraseLength { get; set; }

        public List<string> OldFirmwareList { get; set; }
        public List<NewEEPROMValues> NewEEPROMValuesList { get; set; }

        /// <summary>
        /// TargetInfo.xml only contains A2C-numbers instead of product-number.
        /// Render the difference. Example: 
        /// Product number: P10000-A0FIN
        /// A2C-Number: P1000000-003
        /// </summary>
        /// <param name="productNumber">Product number to get A2C number from</param>
        /// <returns></returns>
        public bool ContainsEEPROMValues(string productNumber)
        {
            bool result = false;
            foreach(NewEEPROMValues value in NewEEPROMValuesList)
            {
                result |= value.ContainsEEPROMValues(productNumber);
            }
            return result;
        }
        /// <summary>
        /// TargetInfo.xml only contains A2C-numbers instead of product-number.
        /// Render the difference. Example: 
        /// Product number: P10000-A0FIN
        /// A2C-Number: P1000000-003
        /// </summary>
        /// <param name="productNumber">Product number to get A2C number from</param>
        /// <returns></returns>
        public bool ContainsReadWrite(string productNumber)
        {
            bool result = false;
            foreach (NewEEPROMValues value in NewEEPROMValuesList)
            {
                result |= value.ContainsReadWrite(productNumber);
            }
            return result;
        }
        /// <summary>
        /// TargetInfo.xml only contains A2C-numbers instead of product-number.
        /// Render the difference. Example: 
        /// Product number: P10000-A0FIN
        /// A2C-Number: P1000000-003
        /// </summary>
        /// <param name="productNumber">Product number to get A2C number from</param>
        /// <returns></returns>
        public bool ContainsWriteBlocks(string productNumber)
        {
            bool result = false;
            foreach (NewEEPROMValues value in NewEEPROMValuesList)
            {
                result |= value.ContainsWriteBlocks(productNumber);
            }
            return result;
        }

        /// <summary>
        /// Render signal IDs - its not necessary for the user to know about signal IDs.
        /// Read pairs from XML.
        /// TargetInfo.xml only contains A2C-numbers instead of product-number.
        /// Render the difference. Example: 
        /// Product number: P10000-A0FIN
        /// A2C-Number: P1000000-003
        /// </summary>
        /// <param name="productNumber">Product number to get A2C number from</param>
        /// <returns></returns>
        public List<ushort> GetReadWrite(string productNumber)
        {
            FirmwareXmlReader xmlReader = new FirmwareXmlReader();
            List<ushort> readWrite = new List<ushort>();
            Console.WriteLine("**DEBUG** ID-List reading");
            foreach (NewEEPROMValues values in NewEEPROMValuesList)
            {
                foreach (string a2c in values.A2CNumbers)
                {
                    if (a2c.EndsWith(productNumber))
                    {
                        foreach (string idValue in values.ReadWrite)
                        {
                            ushort id = xmlReader.InterpretReadWrite(idValue);
                            if (id != 0)
                            {
                                readWrite.Add(id);
                            }
                        }
                    }
                }
            }
            Console.WriteLine("**DEBUG** ID-List read");
            return readWrite;
        }
        
        /// <summary>
        /// Render write-blocks - its not necessary for the user to know about write-blocks.
        /// Read pairs from XML.
        /// TargetInfo.xml only contains A2C-numbers instead of product-number.
        /// Render the difference. Example: 
        /// Product number: P10000-A0FIN
        /// A2C-Number: P1000000-003
        /// </summary>
        /// <param name="productNumber">Product number to get A2C number from</param>
        /// <returns></returns>
        public List<byte[]> GetWriteBlocksFromXml(string productNumber)
        {
            FirmwareXmlReader xmlReader = new FirmwareXmlReader();
            List<byte[]> eeprom = new List<byte[]>();
            Console.WriteLine("**DEBUG** EEPROM-List reading");
            foreach (NewEEPROMValues values in NewEEPROMValuesList)
            {
                foreach (string a2c in values.A2CNumbers)
                {
                    if (a2c.EndsWith(productNumber))
                    {
                        foreach (string hex in values.WriteBlocks)
                        {
                            byte[] block = xmlReader.InterpretWriteBlocks(hex);
                            if (block.Length != 0)
                            {
                                eeprom.Add(block);
                            }
                        }
                    }
                }
            }
            Console.WriteLine("**DEBUG** EEPROM-List read");
            return eeprom;
        }
    }
}

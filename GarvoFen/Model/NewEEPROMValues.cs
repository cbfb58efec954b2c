/*
 * Holds four lists of strings for one group of A2C numbers and answers, per product number,
 * whether a given list has entries. Each Contains method scans A2CNumbers for the first entry
 * ending with productNumber, then reports whether the whole matching list is non-empty. The lists
 * are not paired with individual A2C numbers. With no matching A2C number, or an empty A2CNumbers,
 * the answer is false.
 */
using System;
using System.Collections.Generic;

namespace GarvoFen.Model
{
    public class NewEEPROMValues
    {
        public NewEEPROMValues()
        {
            A2CNumbers = new List<string>();
            EEPROMValues = new List<string>();
            ReadWrite = new List<string>();
            WriteBlocks = new List<string>();
        }
        public List<string> A2CNumbers { get; set; }
        public List<string> EEPROMValues { get; set; }
        public List<string> ReadWrite { get; set; }
        public List<string> WriteBlocks { get; set; }

        public bool ContainsEEPROMValues(string productNumber)
        {
            bool result = false;
            foreach(string a2c in A2CNumbers)
            {
                // EndsWith is a suffix match, so an empty productNumber matches the first entry.
                if (a2c.EndsWith(productNumber))
                {
                    result = EEPROMValues.Count > 0;
                    break;
                }
            }
            return result;
        }
        public bool ContainsReadWrite(string productNumber)
        {
            bool result = false;
            foreach (string a2c in A2CNumbers)
            {
                if (a2c.EndsWith(productNumber))
                {
                    result = ReadWrite.Count > 0;
                    break;
                }
            }
            return result;
        }
        public bool ContainsWriteBlocks(string productNumber)
        {
            bool result = false;
            foreach (string a2c in A2CNumbers)
            {
                if (a2c.EndsWith(productNumber))
                {
                    result = WriteBlocks.Count > 0;
                    break;
                }
            }
            return result;
        }
    }
}

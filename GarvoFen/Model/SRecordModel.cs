/*
 * Holds one decoded S-record and recomputes its checksum from the stored fields. Type must be set
 * before DataLength, because the setter derives DataCount by subtracting the address bytes for
 * that type plus one checksum byte.
 */
using System;
using System.Linq;

namespace GarvoFen.Model
{
    /// <summary>
    /// S-Records read from MHX file
    /// </summary>
    public class SRecordModel
    {
        private static byte startSign = 0x53; 
        private static int[] sRecord_Address_Length = new int[] { 4, 4, 6, 8, 8, 4, 6, 8, 6, 4 };

        #region Properties
        public byte[] Data { get; set; }
        public byte StartSign { get { return startSign; } }
        private int dataLength ;
        public int DataLength {
            get {
                return dataLength;
            }
            set {
                dataLength = value;
                // For example, byte count 5 on an S1 record gives 5 - (4 / 2 + 1) = 2 data bytes.
                DataCount = dataLength - ((sRecord_Address_Length[Type] / 2) + 1);
            }
        }
        public int DataCount { get; set; }
        public UInt32 Address { get; set; }
        public int Type { get; set; }

        public byte CheckSum
        {
            get
            {
                // Sums the byte count, all four address bytes and the data in wrapping byte
                // arithmetic, then inverts the result. For example, count 5, address 0x1234 and
                // data 01 02 sum to 0x4E, giving 0xB1.
                byte checkSum = (byte)DataLength;
                checkSum += (byte)(Address & 0x000000FF);
                checkSum += (byte)((Address & 0x0000FF00) >> 8);
                checkSum += (byte)((Address & 0x00FF0000) >> 16);
                checkSum += (byte)((Address & 0xFF000000) >> 24);
                for (int i = 0; i < DataCount; i++)
                {
                    checkSum += Data[i];
                }
                checkSum = (byte)~checkSum;
                return checkSum;
            }
        }

        #endregion

    }
}

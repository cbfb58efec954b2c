/*
 * Loads a 1-bit-per-pixel BMP file and cuts its pixels into fixed rectangular regions, each packed
 * as bytes of eight vertically stacked pixels. The constructor reads the whole file into memory
 * and slices out the raw header fields. It bit-reverses and inverts each pixel byte, then checks
 * the bit depth and size. It splits the pixel data into padded rows in top-to-bottom order and
 * adds zero rows until the count is a multiple of eight. Last, it fills each ObjectData region
 * column by column. Every step relies on fields set by the one before, so the call order in the
 * constructor must stay as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Localization;

namespace ImageHelper
{
    public class BMPImage
    {
        private string m_FilePath = String.Empty;
        private MemoryStream m_FileContent = new MemoryStream();
        /// <summary>
        /// The logo is 132 by 43 pixels; LOGO_HEIGHT also sets the height of the narrow region at
        /// x=128, which covers the last four columns.
        /// </summary>
        private const int LOGO_WIDTH = 132;
        private const int LOGO_HEIGHT = 43;
        /// <summary>
        /// After buildRowList, index 0 is the top image row; after FillPaddingBytes, the count is a
        /// multiple of eight.
        /// </summary>
        private List<Row> _rowList = new List<Row>();
        /// <summary>
        /// Bytes per stored row, including the BMP padding to a four-byte boundary; set by
        /// calculateRowLength.
        /// </summary>
        private int _rowbyteCount;

        private byte[] m_BMstring;
        /// <summary>
        /// 0x42("B"), 0x4D("M")
        /// </summary>
        public byte[] BMstring
        {
            get { return m_BMstring; } 
        }

        private byte[] m_FileSize;
        public byte[] FileSize
        {
            get { return m_FileSize; }
        }

        
        private byte[] m_reserved;
        public byte[] Reserved
        {
            get { return m_reserved; }
        }

        /// <summary>
        /// offset, at which the picture data can be found
        /// </summary>
        private byte[] m_bfOffBits;
        public byte[] BfOffBits
        {
            get { return m_bfOffBits; }
        }

        private byte[] m_bSize;
        public byte[] BSize
        {
            get { return m_bSize; }
        }

        private byte[] m_bWidth;
        public byte[] BWidth
        {
            get { return m_bWidth; }
        }

        private byte[] m_bHeight;
        public byte[] bHeight
        {
            get { return m_bHeight; }
        }

        private byte[] m_bPlanes;
        public byte[] BPlanes
        {
            get { return m_bPlanes; }
        }

        private byte[] m_biBitCount;
        public byte[] BiBitCount
        {
            get { return m_biBitCount; }
        }
        private byte[] m_biCompression;
        public byte[] BiCompression
        {
            get { return m_biCompression; }
        }

        private byte[] m_biSizeImage;
        public byte[] biSizeImage
        {
            get { return m_biSizeImage; }
        }
        private byte[] m_biXPelsPerMeter;
        public byte[] BiXPelsPerMeter
        {
            get { return m_biXPelsPerMeter; }
        }
    
        private byte[] m_biYPelsPerMeter;
        public byte[] BiYPelsPerMeter
        {
            get { return m_biYPelsPerMeter; }
        }
        
        private byte[] m_biClrUsed;
        public byte[] BiClrUsed
        {
            get { return m_biClrUsed; }
        }
        
        private byte[] m_biClrImportant;

        public byte[] BiClrImportant
        {
            get { return m_biClrImportant; }
        }


        /// <summary>
        /// Holds the bytes from bfOffBits to the end of the file, already passed through
        /// ReverseAndInvert.
        /// </summary>
        private byte[] m_PictureData;
        /// <summary>
        /// byte[] of only the picture data
        /// </summary>
        public byte[] PictureData
        {
            get { return m_PictureData; }
        }

        /// <summary>
        /// Filled once by initializeObjects; each entry carries its packed bytes after
        /// construction.
        /// </summary>
        private List<ObjectData> _ObjectList = new List<ObjectData>();
        public List<ObjectData> ObjectList
        {
            get { return _ObjectList; }
        }

        public BMPImage(string ImagePath, int AllowedWidth, int AllowedHeight)
        {
            m_FilePath = ImagePath;

            openFile();
            divideFileData();
            checkHeight(AllowedWidth, AllowedHeight);
            calculateRowLength(BitConverter.ToInt32(m_bWidth, 0));
            buildRowList();
            FillPaddingBytes();
            initializeObjects();
        }

        private void initializeObjects()
        {
            // Arguments are (height, width, x, y). The four 32x32 tiles span x=0..127 on rows
            // 0..31, and each gives 4 bands × 32 columns = 128 bytes.
            _ObjectList.Add(new ObjectData( 32, 32, 0, 0));
            _ObjectList.Add(new ObjectData( 32, 32, 32, 0));
            _ObjectList.Add(new ObjectData( 32, 32, 64, 0));
            _ObjectList.Add(new ObjectData( 32, 32, 96, 0));

            // A height of 11 is rounded up to 16, so these read rows 32..47; that works only
            // because FillPaddingBytes pads 43 rows to 48.
            _ObjectList.Add(new ObjectData( 11, 64, 0, 32));
            _ObjectList.Add(new ObjectData( 11, 64, 64, 32));
            // A height of 43 becomes 48, giving 6 bands × 4 columns = 24 bytes for columns
            // 128..131.
            _ObjectList.Add(new ObjectData(LOGO_HEIGHT, 4, 128, 0));

            foreach (ObjectData o in ObjectList)
            {
                FillObject(o);
            }
        }

        private void openFile()
        {
            try
            {

                // Any failure to open or read, such as a missing file, is replaced by a localized
                // message that includes the path.
                FileStream fs = new FileStream(m_FilePath, FileMode.Open, FileAccess.Read);
                fs.CopyTo(m_FileContent);
                fs.Close();

            }
            catch (Exception e)
            {
                throw new Exception(Localization.TranslateXml.GetValue("WelcomeLogo_CannotOpenFile") + "\n" + m_FilePath);
            }
        }

        private void buildRowList()
        {
            // The pixel data must hold a whole number of padded rows. For example, 43 rows of 20
            // bytes need exactly 860 bytes.
            if (m_PictureData.Length % _rowbyteCount > 0)
                throw new Exception(Localization.TranslateXml.GetValue("WelcomeLogo_WrongLength"));

            for (int i = 0; i < m_PictureData.Length / _rowbyteCount; i++)
            {
                _rowList.Add( new Row( m_PictureData.Skip( i * _rowbyteCount).Take( _rowbyteCount).ToArray()));
            }
            // BMP stores the bottom row first, so the list is reversed to put the top row at index
            // 0.
            _rowList.Reverse();
        }

        /// <summary>
        /// logo height must be exactly dividable by eight due to the bit info
        /// fill up height until dividable by eight is reached
        /// also add new line of rows if missing.
        /// </summary>
        private void FillPaddingBytes()
        {
            int i = _rowList.Count;
            // Rounds the row count up to the next multiple of eight, for example 43 → 48.
            for (; i % 8 > 0; i++);

            while (_rowList.Count < i)
            {
                // Padding rows are all zero bits, so pixels read from them add nothing to the
                // packed bytes.
                _rowList.Add(new Row(new byte[_rowbyteCount]));
            }
        }

        /// <summary>
        /// Each band of eight rows gives one byte per column. Bit p is the pixel at row
        /// StartY+8·band+p, so bit 0 is the top pixel. Bytes are appended band by band, left to
        /// right within a band.
        /// </summary>
        private void FillObject(ObjectData o)
        {
            int RowsToFetchAtOnce = o.ObjectHeight / 8;//iteration for rows
            int IterationForWidth = 0;
            byte DataByte = 0;
            for (int i = 0; i < RowsToFetchAtOnce; i++)
            {
                for (int j = o.StartX; j < o.StartX + o.ObjectWidth; j++)
                {
                    IterationForWidth = i * 8;
                    for (int p = 0; p < 8; p++)
                    {
                        // Convert.ToByte turns the bool pixel into 0 or 1 before it is shifted
                        // into place; p is at most 7, so the result fits in a byte.
                        DataByte |= Convert.ToByte(
                            Convert.ToByte(_rowList[p + o.StartY + IterationForWidth].RowdataBits.Get(j)) << p);
                    }
                    o.addByte(DataByte);
                    DataByte = 0;
                }
            }
        }
        /// <summary>
        /// Bitmap image MUST have rows with length dividable by four. So check and fill up with zeros else.
        /// </summary>
        private void calculateRowLength(int Number)
        {
            // Rounds the pixel width up to whole bytes and then to a multiple of four bytes. For a
            // width of 132: 136 bits, 17 bytes, then 20 bytes per row.
            for (; Number % 8 > 0; Number++) ;

            _rowbyteCount = Number / 8;

            while (_rowbyteCount % 4 > 0)
                _rowbyteCount++;
        }
        /// <summary>
        /// Divides the file data into the header defined data
        /// </summary>
        private void divideFileData()
        {
            int offset = 0;
            int len = 0;
            // The offsets below follow the 14-byte BMP file header and the 40-byte info header,
            // with fields kept as raw little-endian bytes. If the file is shorter, the arrays come
            // out short and the later BitConverter calls throw.
            byte[] _FileData = m_FileContent.ToArray();
   
            // 0x42("B"), 0x4D("M")
            m_BMstring = _FileData.Skip(0).Take(2).ToArray();
            m_FileSize = _FileData.Skip(2).Take(4).ToArray();
            m_reserved = _FileData.Skip(6).Take(4).ToArray();
            m_bfOffBits = _FileData.Skip(10).Take(4).ToArray();
            m_bSize = _FileData.Skip(14).Take(4).ToArray();
            m_bWidth = _FileData.Skip(18).Take(4).ToArray();
            m_bHeight = _FileData.Skip(22).Take(4).ToArray();    
            m_bPlanes = _FileData.Skip(26).Take(2).ToArray();
            m_biBitCount = _FileData.Skip(28).Take(2).ToArray();        
            m_biCompression = _FileData.Skip(30).Take(4).ToArray();
            m_biSizeImage = _FileData.Skip(34).Take(4).ToArray();       
            m_biXPelsPerMeter = _FileData.Skip(38).Take(4).ToArray();
            m_biYPelsPerMeter = _FileData.Skip(42).Take(4).ToArray();        
            m_biClrUsed = _FileData.Skip(46).Take(4).ToArray();
            m_biClrImportant = _FileData.Skip(50).Take(4).ToArray();
            // The pixel data runs from bfOffBits to the end of the file, so any colour table in
            // between is skipped and not read.
            offset = BitConverter.ToInt32(m_bfOffBits, 0);
            len = _FileData.Length - offset;
            m_PictureData = _FileData.Skip(offset).Take(len).ToArray();
  
            
            // BitArray reads the least significant bit first, while BMP puts the leftmost pixel in
            // the most significant bit. Reversing each byte makes bit index j in Row match pixel
            // column j.
            for (int i = 0; i < m_PictureData.Length; i++)
            {
                m_PictureData[i] = ReverseAndInvert(m_PictureData[i]);
            }

        }

        /// <summary>
        /// swaps nibbles, reverse bits per byte and invert pixels
        /// because BMP standard is messed up.
        /// </summary>
        private static byte ReverseAndInvert(byte b)
        {
            // Three swaps reverse the bit order: nibbles, then bit pairs (masks 0xCC/0x33), then
            // single bits (0xAA/0x55). For example, 0x80 → 0x08 → 0x02 → 0x01.
            int nibblesSwapped = (b >> 4 | (b & 15) << 4);
            int pairsSwapped = (nibblesSwapped & 204) >> 2 | (nibblesSwapped & 51) << 2;
            int bitsReversed = (pairsSwapped & 170) >> 1 | (pairsSwapped & 85) << 1;
            // Inverting flips each pixel value, so a bit set here means a bit cleared in the file.
            return (byte)~bitsReversed;
        }

        /// <summary>
        /// Check if given image has the format needed for a welcome logo
        /// </summary>
        private void checkHeight(int Width, int Height)
        {
            //check height not larger than 0x7FFFFFFF
            int iHeight = BitConverter.ToInt32(m_bHeight, 0);
            int iWidth = BitConverter.ToInt32(m_bWidth, 0);
            // Only 1-bit images are accepted; any other bit depth throws before the size check.
            bool isMonochrome =  BitConverter.ToInt16(m_biBitCount, 0) == 1;//1 bit per pixel == black mono
            if (!isMonochrome)
                throw new Exception(TranslateXml.GetValue("WelcomeLogo_WrongColor"));
            // Byte 3 is the high byte of a little-endian int, so a value of 0x80 or more means a
            // negative number (a top-down BMP). The size check runs if either dimension is
            // non-negative; if both are negative, a format error is thrown.
            if (m_bHeight[3] < 0x80 || m_bWidth[3] < 0x80)
            {
                if (Height != iHeight || Width != iWidth)
                    throw new Exception(TranslateXml.GetValue("WelcomeLogo_WrongSize"));
            }
            else
                throw new Exception(TranslateXml.GetValue("WelcomeLogo_WrongFormat"));
        }

    }

    /// <summary>
    /// Describes one rectangle of the image and collects its packed bytes, which FillObject appends
    /// through addByte.
    /// </summary>
    public class ObjectData
    {
        private int objectWidth;
        private int objectHeight;
        private int startX;
        private int startY;

        private int _ObjectBytes;

        private List<byte> _ObjectDataBytes = new List<byte>();

        public ObjectData()
        {
        }

        public ObjectData(int Height, int Width, int X, int Y)
        {
            objectWidth = Width;
            objectHeight = Height;
            startX = X;
            startY = Y;
            // The height is rounded up to a multiple of eight so that FillObject reads only whole
            // eight-row bands, for example 11 → 16.
            while (objectHeight % 8 > 0)
                objectHeight++;
        }

        public int ObjectWidth
        {
            get { return objectWidth; }
            set { objectWidth = value; }
        }

        public int ObjectHeight
        {
            get { return objectHeight; }
            set { objectHeight = value; }
        }

        public int StartX
        {
            get { return startX; }
            set { startX = value; }
        }

        public int StartY
        {
            get { return startY; }
            set { startY = value; }
        }

        public List<byte> ObjectDataBytes
        {
            get { return _ObjectDataBytes; }
            set { _ObjectDataBytes = value; }
        }

        public void addByte(byte Data)
        {
            ObjectDataBytes.Add(Data);
        }
        
        private void calcObjectBytes(int Height, int Width)
        {
            int r = Height * Width;
            for (; r % 8 > 0; r++);

            _ObjectBytes = r / 8;   
        }

    }

    /// <summary>
    /// Wraps one stored pixel row as bits, where index k is bit k%8 of byte k/8.
    /// </summary>
    public class Row
    {
        private byte[] _rowdataBytes;
        private System.Collections.BitArray _rowdataBits;
        public System.Collections.BitArray RowdataBits
        {
            get { return _rowdataBits; }
        }

        public Row (byte[] rowData)
        {
            _rowdataBytes = rowData;
            checkAgainst4(_rowdataBytes.Length);
            rowDataToBitArray();
            
        }

        private void checkAgainst4(int Number)
        {
            // Each row must be a multiple of four bytes long, the padded width that
            // calculateRowLength produces.
            if (Number % 4 != 0)
                throw new Exception("Zeilenlänge nicht durch 4 teilbar");
        }

        private void rowDataToBitArray()
        {
            _rowdataBits = new System.Collections.BitArray(_rowdataBytes);
        }

    }
}

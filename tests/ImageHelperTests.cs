/*
 * Tests that monochrome bitmaps are converted into logo data or refused. WriteBmp writes a minimal
 * 1-bit BMP: the file and info headers, a two-colour palette, and rows stored bottom-up. The
 * conversion test places one black pixel at each of two corners and checks where they land in the
 * 128-byte object blocks. The refusal test checks width and colour depth.
 */
using System;
using System.IO;
using System.Linq;
using ImageHelper;
using Xunit;

namespace ACGTool.Tests
{
    public class ImageHelperTests
    {
        public ImageHelperTests()
        {
            TestSetup.Libraries();
        }

        /// <summary>
        /// Writes a bottom-up BMP, all white but for the given black pixels (x, y from the top).
        /// </summary>
        internal static void WriteBmp(string path, int width, int height, short bitCount, params int[][] blackPixels)
        {
            // Rows are padded to a multiple of four bytes. For width 132: (132 + 31) / 32 = 5,
            // giving 20 bytes per row.
            int rowBytes = ((width + 31) / 32) * 4;
            // 0xFF sets every bit to palette index 1, which is white.
            byte[] pixels = Enumerable.Repeat((byte)0xFF, rowBytes * height).ToArray();
            foreach (int[] pixel in blackPixels)
            {
                // BMP stores the bottom row first, so y from the top becomes row height - 1 - y.
                int row = height - 1 - pixel[1];
                // The leftmost pixel of each byte is its highest bit, so x = 130 clears bit 0x80
                // >> 2 in byte 16.
                pixels[row * rowBytes + pixel[0] / 8] &= (byte)~(0x80 >> (pixel[0] % 8));
            }
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write((byte)'B');
                writer.Write((byte)'M');
                writer.Write(62 + pixels.Length);
                writer.Write(0);
                // The pixel offset is 62: the 14-byte file header, the 40-byte info header and the
                // 8-byte palette.
                writer.Write(62);
                writer.Write(40);
                writer.Write(width);
                writer.Write(height);
                writer.Write((short)1);
                // bitCount is written as given, while the pixel data keeps the 1-bit layout, so
                // the depth check alone can be exercised.
                writer.Write(bitCount);
                writer.Write(0);
                writer.Write(pixels.Length);
                writer.Write(2835);
                writer.Write(2835);
                // Two palette entries follow: index 0 is black and index 1 is white.
                writer.Write(2);
                writer.Write(0);
                writer.Write(0x00000000);
                writer.Write(0x00FFFFFF);
                writer.Write(pixels);
            }
        }

        [Fact]
        public void LogoBecomesSevenObjectBlocks()
        {
            string path = TestSetup.NewFolder() + "logo.bmp";
            WriteBmp(path, 132, 43, 1, new[] { 0, 0 }, new[] { 130, 42 });

            Assert.Equal(LogoHandler.Status.SUCCESS, LogoHandler.LoadAndConvertBitmap(path));

            // 132 columns by six 8-row pages is 792 bytes, which makes six blocks of 128 and one
            // of 24.
            Assert.Equal(new[] { 128, 128, 128, 128, 128, 128, 24 }, LogoHandler.Logo.ObjectList.Select(o => o.ObjectDataBytes.Count));
            byte[] first = LogoHandler.Logo.ObjectList[0].ObjectDataBytes.ToArray();
            // Pixel (0, 0) is bit 0 of byte 0.
            Assert.Equal(0x01, first[0]);
            Assert.All(first.Skip(1), b => Assert.Equal(0, b));
            byte[] last = LogoHandler.Logo.ObjectList[6].ObjectDataBytes.ToArray();
            // Pixel (130, 42) falls in page 5, bit 2, at byte 5 * 132 + 130 = 790. That is offset
            // 790 - 768 = 22 in the last block, written here as 5 * 4 + 2.
            Assert.Equal(0x04, last[5 * 4 + 2]);
            Assert.Equal(1, last.Count(b => b != 0));
            Assert.All(LogoHandler.Logo.ObjectList.Skip(1).Take(5), o => Assert.All(o.ObjectDataBytes, b => Assert.Equal(0, b)));
        }

        [Fact]
        public void WrongSizeOrColourDepthIsRefused()
        {
            string folder = TestSetup.NewFolder();
            WriteBmp(folder + "small.bmp", 100, 43, 1);
            WriteBmp(folder + "colour.bmp", 132, 43, 8);

            // Both are refused with a plain Exception; Assert.Throws needs that exact type.
            Assert.Throws<Exception>(() => new BMPImage(folder + "small.bmp", 132, 43));
            Assert.Throws<Exception>(() => new BMPImage(folder + "colour.bmp", 132, 43));
        }
    }
}

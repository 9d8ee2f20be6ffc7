// Part of the stand-in for the Imaging library: the one record layout that image data files and
// BIR files share, written and read here for both.
using System;
using System.IO;
using FpcCCore.Imaging;
using FpcCCore.Imaging.Interface;

namespace Imaging.Storage
{
    /// <summary>
    /// Width, height and pixel format as 32-bit little-endian integers, then the pixel bytes.
    /// </summary>
    internal static class ImageDataRecord
    {
        /// <summary>
        /// Writes one bitmap as a record.
        /// </summary>
        public static void Write(BinaryWriter writer, IFpcBitmap fpcBitmap)
        {
            writer.Write(fpcBitmap.Width);
            writer.Write(fpcBitmap.Height);
            writer.Write((int)fpcBitmap.PixelFormat);
            writer.Write(fpcBitmap.Pixels);
        }

        /// <summary>
        /// Reads one record as a bitmap.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when fewer pixel bytes follow than the header names.</exception>
        public static IFpcBitmap Read(BinaryReader reader)
        {
            var width = reader.ReadInt32();
            var height = reader.ReadInt32();
            var pixelFormat = (FpcPixelFormat)reader.ReadInt32();
            var expectedLength = width * height * pixelFormat.GetBytesPerPixel();
            var pixels = reader.ReadBytes(expectedLength);

            if (pixels.Length != expectedLength)
            {
                throw new ArgumentException(string.Format("Expected {0} pixel bytes but found {1}.", expectedLength, pixels.Length));
            }

            return new FpcBitmap(width, height, pixelFormat, pixels);
        }
    }
}

// Part of the stand-in for the Imaging library: decodes bitmaps from BMP, PNG, CSV and image data.
// PNG and BMP decoding is handed to SixLabors.ImageSharp.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using FpcCCore.Imaging;
using FpcCCore.Imaging.Interface;
using Imaging.Storage.Interface;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Bmp;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;

namespace Imaging.Storage
{
    /// <summary>
    /// Decodes bitmaps from streams. Each call reads all it needs before it returns.
    /// </summary>
    public class ImageDecoder : IImageDecoder, IDisposable
    {
        /// <inheritdoc />
        public IReadOnlyList<ImageFormat> SupportedImageFormats
        {
            get { return new[] { ImageFormat.Bmp, ImageFormat.Png, ImageFormat.Csv, ImageFormat.ImageData }; }
        }

        /// <inheritdoc />
        /// <exception cref="ArgumentException">Thrown when the format is not supported or the data do not fit it.</exception>
        public IFpcBitmap DecodeFromStream(Stream stream, ImageFormat imageFormat)
        {
            switch (imageFormat)
            {
                case ImageFormat.Png:
                case ImageFormat.Bmp:
                    return DecodeImage(stream);
                case ImageFormat.Csv:
                    return DecodeCsv(stream);
                case ImageFormat.ImageData:
                    var fpcBitmap = ImageDataRecord.Read(new BinaryReader(stream));
                    if (stream.ReadByte() != -1)
                    {
                        throw new ArgumentException("The image data hold more bytes than their header names.", "stream");
                    }
                    return fpcBitmap;
                default:
                    throw new ArgumentException(string.Format("Image format {0} is not supported.", imageFormat), "imageFormat");
            }
        }

        /// <summary>
        /// Gives Gray8 for an 8-bit gray file, Gray16 for a 16-bit gray PNG and Color8 for any other.
        /// </summary>
        private static IFpcBitmap DecodeImage(Stream stream)
        {
            SixLabors.ImageSharp.Formats.IImageFormat format;
            using (var image = Image.Load(stream, out format))
            {
                var png = image.Metadata.GetPngMetadata();
                if (format == PngFormat.Instance && png.ColorType == PngColorType.Grayscale && png.BitDepth == PngBitDepth.Bit16)
                {
                    return ToBitmap<L16>(image, FpcPixelFormat.Gray16);
                }

                var color = ToBitmap<Bgra32>(image, FpcPixelFormat.Color8);
                var isGray = format == PngFormat.Instance
                    ? png.ColorType == PngColorType.Grayscale && png.BitDepth == PngBitDepth.Bit8
                    // A BMP names no colour type: an 8-bit one is gray when its pixels are.
                    : image.Metadata.GetBmpMetadata().BitsPerPixel == BmpBitsPerPixel.Pixel8 &&
                      Enumerable.Range(0, image.Width * image.Height).All(i =>
                          color.Pixels[4 * i] == color.Pixels[4 * i + 1] && color.Pixels[4 * i] == color.Pixels[4 * i + 2]);

                if (!isGray)
                {
                    return color;
                }

                var gray = Enumerable.Range(0, image.Width * image.Height).Select(i => color.Pixels[4 * i]).ToArray();
                return new FpcBitmap(image.Width, image.Height, FpcPixelFormat.Gray8, gray);
            }
        }

        private static IFpcBitmap ToBitmap<TPixel>(Image image, FpcPixelFormat pixelFormat) where TPixel : unmanaged, IPixel<TPixel>
        {
            using (var converted = image.CloneAs<TPixel>())
            {
                var pixels = new byte[image.Width * image.Height * pixelFormat.GetBytesPerPixel()];
                converted.CopyPixelDataTo(pixels);
                return new FpcBitmap(image.Width, image.Height, pixelFormat, pixels);
            }
        }

        /// <summary>
        /// Gives Gray16 when a value exceeds 255, else Gray8.
        /// </summary>
        private static IFpcBitmap DecodeCsv(Stream stream)
        {
            var rows = new StreamReader(stream).ReadToEnd()
                .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Split(',').Select(value => ushort.Parse(value, CultureInfo.InvariantCulture)).ToArray())
                .ToArray();
            var width = rows.Length == 0 ? 0 : rows[0].Length;
            if (rows.Any(row => row.Length != width))
            {
                throw new ArgumentException("The rows of the Csv file differ in length.", "stream");
            }

            var values = rows.SelectMany(row => row).ToArray();
            if (values.Any(value => value > 255))
            {
                return new FpcBitmap(width, rows.Length, FpcPixelFormat.Gray16, values.SelectMany(value => BitConverter.GetBytes(value)).ToArray());
            }
            return new FpcBitmap(width, rows.Length, FpcPixelFormat.Gray8, values.Select(value => (byte)value).ToArray());
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Holds nothing to release: every call closes what it opens.
        }
    }
}

// Part of the stand-in for the Imaging library: encodes bitmaps as BMP, PNG, CSV and image data.
// PNG and BMP coding is handed to SixLabors.ImageSharp.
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
    /// Encodes bitmaps into streams and byte arrays.
    /// </summary>
    public class ImageEncoder : IImageEncoder
    {
        /// <inheritdoc />
        public IReadOnlyList<ImageFormat> SupportedImageFormats
        {
            get { return new[] { ImageFormat.Bmp, ImageFormat.Png, ImageFormat.Csv, ImageFormat.ImageData }; }
        }

        /// <summary>
        /// Encodes the bitmap in the format given and returns the bytes.
        /// </summary>
        public byte[] EncodeToArray(IFpcBitmap fpcBitmap, ImageFormat imageFormat)
        {
            using (var stream = new MemoryStream())
            {
                EncodeToStream(fpcBitmap, stream, imageFormat);
                return stream.ToArray();
            }
        }

        /// <inheritdoc />
        /// <exception cref="ArgumentException">Thrown when the format is not supported or cannot hold the bitmap's pixel format.</exception>
        public void EncodeToStream(IFpcBitmap fpcBitmap, Stream stream, ImageFormat imageFormat)
        {
            var pixelFormat = fpcBitmap.PixelFormat;
            switch (imageFormat)
            {
                case ImageFormat.Png:
                    using (var image = ToImage(fpcBitmap))
                    {
                        image.Save(stream, new PngEncoder
                        {
                            ColorType = pixelFormat == FpcPixelFormat.Color8 ? PngColorType.RgbWithAlpha : PngColorType.Grayscale,
                            BitDepth = pixelFormat == FpcPixelFormat.Gray16 ? PngBitDepth.Bit16 : PngBitDepth.Bit8
                        });
                    }
                    break;
                case ImageFormat.Bmp:
                    if (pixelFormat == FpcPixelFormat.Gray16)
                    {
                        throw new ArgumentException("Bmp cannot hold Gray16.", "fpcBitmap");
                    }
                    using (var image = ToImage(fpcBitmap))
                    {
                        image.Save(stream, new BmpEncoder
                        {
                            BitsPerPixel = pixelFormat == FpcPixelFormat.Gray8 ? BmpBitsPerPixel.Pixel8 : BmpBitsPerPixel.Pixel32,
                            SupportTransparency = true
                        });
                    }
                    break;
                case ImageFormat.Csv:
                    EncodeCsv(fpcBitmap, stream);
                    break;
                case ImageFormat.ImageData:
                    ImageDataRecord.Write(new BinaryWriter(stream), fpcBitmap);
                    break;
                default:
                    throw new ArgumentException(string.Format("Image format {0} is not supported.", imageFormat), "imageFormat");
            }
        }

        private static Image ToImage(IFpcBitmap fpcBitmap)
        {
            switch (fpcBitmap.PixelFormat)
            {
                case FpcPixelFormat.Gray8:
                    return Image.LoadPixelData<L8>(fpcBitmap.Pixels, fpcBitmap.Width, fpcBitmap.Height);
                case FpcPixelFormat.Gray16:
                    return Image.LoadPixelData<L16>(fpcBitmap.Pixels, fpcBitmap.Width, fpcBitmap.Height);
                default:
                    return Image.LoadPixelData<Bgra32>(fpcBitmap.Pixels, fpcBitmap.Width, fpcBitmap.Height);
            }
        }

        /// <summary>
        /// One line a pixel row, each pixel's value in decimal, separated by commas.
        /// </summary>
        private static void EncodeCsv(IFpcBitmap fpcBitmap, Stream stream)
        {
            var bytesPerPixel = fpcBitmap.PixelFormat.GetBytesPerPixel();
            if (fpcBitmap.PixelFormat == FpcPixelFormat.Color8)
            {
                throw new ArgumentException("Csv cannot hold Color8.", "fpcBitmap");
            }

            var writer = new StreamWriter(stream);
            for (var y = 0; y < fpcBitmap.Height; y++)
            {
                var row = Enumerable.Range(0, fpcBitmap.Width).Select(x =>
                {
                    var index = (y * fpcBitmap.Width + x) * bytesPerPixel;
                    var value = bytesPerPixel == 1 ? fpcBitmap.Pixels[index] : BitConverter.ToUInt16(fpcBitmap.Pixels, index);
                    return value.ToString(CultureInfo.InvariantCulture);
                });
                writer.WriteLine(string.Join(",", row));
            }
            writer.Flush();
        }
    }
}

/*
 * Reads a headerless raw pixel file whose width, height and pixel format are carried in the file
 * name. Decode takes the name without extension, keeps the text after the last '!', and splits it
 * on '_' into width, height and format name. It then reads every byte and checks the length
 * against width times height times bytes per pixel before wrapping the bytes in an FpcBitmap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FpcCCore.Imaging;
using FpcCCore.Imaging.Interface;
using Imaging.Storage;
using Imaging.Storage.Interface;

namespace Imaging.Interop.Desktop.Storage
{
    /// <summary>
    /// This class is responsible for decompressing images compressed in the raw file format
    /// In addition it can convert to bitmaps
    ///
    /// </summary>
    [Obsolete("This class is deprecated. Use ImageFileDecoder instead.")]
    public class RawFileDecoder : IImageFileDecoder
    {
        /// <inheritdoc />
        public IReadOnlyList<ImageFormat> SupportedImageFormats
        {
            get { return new[] { ImageFormat.Raw }; }
        }

        /// <inheritdoc />
        public IFpcBitmap Decode(string path)
        {
            var fileName = Path.GetFileNameWithoutExtension(path);

            // An empty or whitespace-only name returns null instead of throwing.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return null;
            }

            // For "cam!640_480_Gray8.raw" this keeps "640_480_Gray8"; with no '!', LastIndexOf
            // gives -1 and the whole name is kept.
            var lastExclam = fileName.LastIndexOf('!');
            fileName = fileName.Substring(lastExclam + 1);
            var split = fileName.Split('_');
            
            // Non-numeric text throws FormatException, and fewer than three parts throw
            // IndexOutOfRangeException on the index; parts after the third are ignored.
            var width = int.Parse(split[0]);
            if (width <= 0)
            {
                throw new ArgumentOutOfRangeException("path", "Width cannot be <= 0.");
            }
            
            var height = int.Parse(split[1]);
            if (height <= 0)
            {
                throw new ArgumentOutOfRangeException("path", "Height cannot be <= 0.");
            }
            
            FpcPixelFormat pixelFormat;
            // The pixel format name is matched without regard to case.
            if (!Enum.TryParse(split[2], true, out pixelFormat))
            {
                throw new ArgumentOutOfRangeException("path", "Unknown pixel format.");
            }

            var rawData = File.ReadAllBytes(path);
            // For 640 by 480 this is 307200 times the bytes per pixel of the parsed format, which
            // must equal the file size exactly.
            var expectedLength = width * height * pixelFormat.GetBytesPerPixel();

            if (expectedLength != rawData.Length)
            {
                throw new ArgumentException("Expected attached image to be " + expectedLength + " bytes.");
            }

            // The bytes are handed over exactly as read from the file.
            return new FpcBitmap(width, height, pixelFormat, rawData);
        }

        /// <summary>
        /// Only Raw is accepted; the check runs before any parsing of the name.
        /// </summary>
        public IFpcBitmap Decode(string path, ImageFormat imageFormat)
        {
            if (imageFormat != ImageFormat.Raw)
                throw new ArgumentOutOfRangeException("imageFormat",
                    string.Format("Only {0} supported.", ImageFormat.Raw));
            return Decode(path);
        }
    }
}

/*
 * Builds an output path from a directory, a file name and an image format, then writes the bitmap
 * either through an ImageFileEncoder or, for the Fmi format with image data present, as a
 * container of data blocks. SaveImageToDirectoryWithName validates its arguments, optionally
 * appends a timestamp to the name, swaps the extension for the one the format maps to, and picks
 * the writer. EncodeInternal packs a PNG copy of the bitmap, the serialized image data and
 * optional raw bytes into the container and saves it. The returned string is the path that was
 * written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FpcCCore.Imaging.FpcImageData.Interface;
using FpcCCore.Imaging.Interface;
using Imaging.Interop.Desktop.Storage;
using Imaging.Storage.Interface;

namespace Imaging.Storage
{
    /// <summary>
    /// Save images to a directory.
    /// </summary>
    public class ImageStorage: IImageStorage
    {
        private readonly ImageFileEncoder _encoder = new ImageFileEncoder();
        private readonly ImageFormatInformation _imageFormatInformation = new ImageFormatInformation();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="supportedImageFormats"></param>
        public ImageStorage(IEnumerable<ImageFormat> supportedImageFormats)
        {
            // Only null is rejected; an empty sequence is accepted and kept as the same reference.
            if (supportedImageFormats == null) throw new ArgumentNullException("supportedImageFormats");

            SupportedImageFormats = supportedImageFormats;
        }

        /// <inheritdoc />
        public IEnumerable<ImageFormat> SupportedImageFormats { get; }

        /// <inheritdoc />
        public string SaveImageToDirectoryWithName(IFpcBitmap image, IFpcImageData imageData, string directory, string filename, ImageFormat format, ImageStorageOptions options = ImageStorageOptions.None, byte[] otpRawData = null)
        {
            if (image == null) throw new ArgumentNullException("image");
            if(string.IsNullOrEmpty(directory))
                throw new ArgumentException("Argument is null or empty", "directory");
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentException("Argument is null or empty", "filename");

            // add unique suffix before extension if required
            if ((options & ImageStorageOptions.UniqueSuffix) == ImageStorageOptions.UniqueSuffix)
            {
                // GetFileNameWithoutExtension drops any folder part and the extension, so
                // "scan.png" becomes "scan-" followed by the current local time in the
                // yyyy-MM-dd_HHmmssfff pattern; the extension is put back further down.
                filename = Path.GetFileNameWithoutExtension(filename) + "-" + Timestamp();
            }

            string path = Path.Combine(directory, filename);

            // change extension 
            var extension = _imageFormatInformation.GetExtensionForImageFormat(format);
            // ChangeExtension replaces whatever extension the name carries, so "scan.png" saved as
            // Fmi becomes "scan.fmi"; a format with no mapped extension throws before anything is
            // written.
            path = Path.ChangeExtension(path, extension);

            // The container route needs both image data and Fmi; Fmi without image data goes to
            // the encoder, and image data with any other format is not written.
            if (imageData != null && format == ImageFormat.Fmi)
            {
                EncodeInternal(imageData, image, path, otpRawData);
            } 
            else
            {
                // The encoder picks its own writer from the format.
                _encoder.Encode(image, path, format);
            }

            return path;
        }

        /// <summary>
        /// Millisecond resolution in local time, so two saves of the same name within one
        /// millisecond get the same suffix.
        /// </summary>
        private static string Timestamp()
        {
            return DateTime.Now.ToString("yyyy-MM-dd_HHmmssfff");
        }
        private void EncodeInternal(IFpcImageData imageData, IFpcBitmap fpcBitmap, string path, byte[] otpRawData = null)
        {
            using (var container = new FmiContainer())
            {
                var directory = Path.GetDirectoryName(path);
                // The container is saved straight to the path, so the folder has to exist first.
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                // The caller has already rejected a null image, so on that route the PNG block is
                // always added; blocks go in as image, image data, then raw bytes.
                if (fpcBitmap != null)
                {
                    var encodedImage = new ImageEncoder().EncodeToArray(fpcBitmap, ImageFormat.Png);
                    container.DataBlocks.Add(new FmiDataBlock
                    {
                        Format = FmiDataBlockFormat.Png,
                        Id = FmiDataBlockId.ImageGrey,
                        Data = encodedImage
                    });
                }
                if (imageData != null)
                {
                    container.DataBlocks.Add(new FmiDataBlock
                    {
                        Format = FmiDataBlockFormat.FpcImageData,
                        Id = FmiDataBlockId.FpcImageData,
                        Data = imageData.ToArray()
                    });
                }

                // The raw bytes are stored as given, tagged as a JSON block.
                if (otpRawData != null)
                {
                    container.DataBlocks.Add(new FmiDataBlock
                    {
                        Format = FmiDataBlockFormat.JSON,
                        Id = FmiDataBlockId.Otp_OpticMirc_RawDataJsonFile,
                        Data = otpRawData
                    });
                }

                // Saving inside the using block writes the container before it is disposed.
                container.Save(path);
            }
        }
    }
}

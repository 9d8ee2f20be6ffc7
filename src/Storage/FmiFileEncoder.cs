/*
 * Writes a bitmap into an Fmi container holding a single PNG-encoded block tagged as a grey image.
 * The path-based overloads split the path into folder and name, and every route ends in
 * EncodeInternal, which creates the folder, forces the ".fmi" extension, encodes and saves. Unlike
 * the container written by ImageStorage, no image data or raw byte blocks are stored.
 */
using System.Collections.Generic;
using System.IO;
using FpcCCore.Imaging.Interface;
using Imaging.Storage;
using Imaging.Storage.Interface;

namespace Imaging.Interop.Desktop.Storage
{
    public class FmiFileEncoder : IImageFileEncoder
    {
        /// <inheritdoc />
        public string Encode(string path, IFpcBitmap fpcBitmap)
        {
            var directory = Path.GetDirectoryName(path);
            var fileName = Path.GetFileName(path);
            return Encode(directory, fileName, fpcBitmap);
        }

        /// <inheritdoc />
        public void Encode(IFpcBitmap fpcBitmap, string path, ImageFormat imageFormat)
        {
            // The format argument is ignored; the output is always Fmi.
            Encode(path, fpcBitmap);
        }

        /// <inheritdoc />
        public IReadOnlyList<ImageFormat> SupportedImageFormats
        {
            get { return new[] { ImageFormat.Fmi }; }
        }

        ///<inheritdoc />
        public string Encode(string directory, string filename, IFpcBitmap fpcBitmap)
        {
            return EncodeInternal(fpcBitmap, directory, filename);
        }

        private string EncodeInternal(IFpcBitmap fpcBitmap, string directory, string filename)
        {
            using (var container = new FmiContainer())
            {
                // An empty directory skips creation and leaves a path relative to the working
                // directory.
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                filename = Path.ChangeExtension(filename, "fmi");
                var path = Path.Combine(directory, filename);

                // A null bitmap still produces a container, with no blocks, saved to disk.
                if (fpcBitmap != null)
                {
                    // PNG encoding uses a new ImageEncoder on each call rather than any injected
                    // encoder.
                    var encodedImage = new ImageEncoder().EncodeToArray(fpcBitmap, ImageFormat.Png);
                    container.DataBlocks.Add(new FmiDataBlock
                    {
                        Format = FmiDataBlockFormat.Png,
                        Id = FmiDataBlockId.ImageGrey,
                        Data = encodedImage
                    });
                }
                
                container.Save(path);
                // The returned path carries the ".fmi" extension, which may differ from the name
                // passed in.
                return path;
            }
        }
    }
}

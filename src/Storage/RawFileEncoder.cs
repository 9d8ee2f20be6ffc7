using System.Collections.Generic;
using System.IO;
using Imaging.Storage;
using FpcCCore.Imaging.FpcImageData.Interface;
using FpcCCore.Imaging.Interface;
using Imaging.Storage.Interface;

namespace Imaging.Interop.Desktop.Storage
{
    /// <summary>
    /// Implements the <see cref="IImageFileEncoder"/> interface to add a file encoding functionality 
    /// to the <see cref="IFpcBitmap"/>. 
    /// </summary>
    internal class RawFileEncoder : IImageFileEncoder
    {
        #region Implementation of IImageFileEncoder

        /// <summary>
        /// Encodes the bitmap data as raw image.
        /// </summary>
        /// <param name="path">The file path containing the filename and extension.</param>
        /// <param name="fpcBitmap">The bitmap data to encode.</param>
        /// <returns>Returns the path of the encoded image file.</returns>
        public string Encode(string path, IFpcBitmap fpcBitmap)
        {
            // Encode raw data to raw file
            Encode(fpcBitmap, path, ImageFormat.Raw);
            // The path is returned unchanged, since this encoder adds no extension and creates no
            // folders.
            return path;
        }

        /// <summary>
        /// Encodes the data as raw image.
        /// </summary>
        /// <param name="fpcBitmap">The bitmap.</param>
        /// <param name="path">The path containing the filename and extension.</param>
        /// <param name="imageFormat">The image format to write raw file</param>
        public void Encode(IFpcBitmap fpcBitmap, string path, ImageFormat imageFormat)
        {
            // Writes the pixel buffer as is, with no header, so the file holds no width, height or
            // pixel format; imageFormat is ignored and an existing file is replaced.
            File.WriteAllBytes(path, fpcBitmap.Pixels);
        }

        /// <summary>
        /// Encodes the data as raw image.
        /// </summary>
        /// <param name="imageData">The image data.</param>
        /// <param name="fpcBitmap">The bitmap.</param>
        /// <param name="path">The path containing the filename and extension.</param>
        /// <param name="imageFormat">The image format to write raw file</param>
        public void Encode(IFpcImageData imageData, IFpcBitmap fpcBitmap, string path, ImageFormat imageFormat)
        {
            // imageData plays no part in the result and only the bitmap's pixels are written.
            Encode(path, fpcBitmap);
        }

        /// <summary>
        /// Gets the image formats.
        /// </summary>
        /// <value>
        /// The image formats.
        /// </value>
        public IReadOnlyList<ImageFormat> SupportedImageFormats
        {
            // Each read builds a new one-element array, so callers get no shared instance.
            get { return new ImageFormat[] {ImageFormat.Raw}; }
        }

        /// <summary>
        /// Encodes the data as raw image.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="filename">The filename with extension.</param>
        /// <param name="fpcBitmap">The bitmap.</param>
        /// <returns>Returns the path of the encoded image file.</returns>
        public string Encode(string directory, string filename, IFpcBitmap fpcBitmap)
        {
            // Path.Combine drops directory when filename is rooted, so the returned path can sit
            // outside directory.
            var savePath = Path.Combine(directory, filename);
            Encode(fpcBitmap, savePath, ImageFormat.Raw);
            return savePath;
        }

        #endregion
    }
}

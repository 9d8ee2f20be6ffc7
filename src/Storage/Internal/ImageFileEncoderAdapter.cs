using System;
using System.Collections.Generic;
using System.IO;
using FpcCCore.Imaging.Interface;
using Imaging.Storage;
using Imaging.Storage.Interface;

namespace Imaging.Interop.Desktop.Storage.Internal
{
    /// <summary>
    /// Adapts an <see cref="IImageEncoder"/> to encode bitmaps into image files.
    /// </summary>
    internal class ImageFileEncoderAdapter
    {
        #region Fields

        /// <summary>
        /// Gets or sets <see cref="IImageEncoder"/>, the encoder to encode an image from <see cref="IFpcBitmap"/> to a <see cref="Stream"/>.
        /// </summary>
        /// <value>
        /// The image encoder.
        /// </value>
        private readonly IImageEncoder _imageEncoder;

        /// <summary>
        /// Gets or sets <see cref="IImageFormatInformation"/> provides formation about
        /// encoding and decoding informations.
        /// </summary>
        /// <value>
        /// The image format information.
        /// </value>
        private IImageFormatInformation _imageFormatInformation;

        #endregion

        #region C/T
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFileEncoderAdapter" /> class.
        /// </summary>
        /// <param name="imageFormatInformation">The image format information.</param>
        public ImageFileEncoderAdapter(IImageFormatInformation imageFormatInformation)
        {
            _imageEncoder = new ImageEncoder();
            _imageFormatInformation = imageFormatInformation;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFileEncoderAdapter" /> class.
        /// </summary>
        /// <param name="imageFormatInformation">The image format information.</param>
        /// <param name="imageEncoder">The image encoder.</param>
        public ImageFileEncoderAdapter(IImageFormatInformation imageFormatInformation, IImageEncoder imageEncoder)
        {
            _imageEncoder = imageEncoder;
            _imageFormatInformation = imageFormatInformation;
        }
        #endregion


        #region ImageFile functions as public interface
        /// <summary>
        /// Encodes the bitmap data into an image file using a specific path including filename and extension.
        /// </summary>
        /// <param name="path">The path containing filename and extension.</param>
        /// <param name="fpcBitmap">The bitmap.</param>
        /// <param name="imageFormat">The image format.</param>
        /// <returns>
        /// Returns the path of the encoded image file.
        /// </returns>
        public string Encode(string path, IFpcBitmap fpcBitmap, ImageFormat imageFormat)
        {
            // The bitmap is checked before the path, so when both are invalid the bitmap error is
            // the one reported.
            if (fpcBitmap == null)
            {
                throw new ArgumentNullException(nameof(fpcBitmap));
            }
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Argument is null or empty", nameof(path));
            }

            // Check wheter the directory exits. If not create it.
            CreateDirectoryIfNeeded(Path.GetDirectoryName(path));

            // The extension is replaced, not appended: "scan.bmp" saved as another format gets
            // that format's extension, and a path with no extension gains one.
            path = AddFileEndingIfNeeded(path, imageFormat);

            // This overload checks the arguments and creates the directory again, which is
            // harmless because the extension change leaves the directory part the same.
            Encode(fpcBitmap, path, imageFormat);

            return path;
        }

        /// <summary>
        /// Encodes the bitmap data using a directory, a filename and fpcBitmap.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="filename">The filename with extension.</param>
        /// <param name="fpcBitmap">The bitmap.</param>
        /// <param name="imageFormat">The image format.</param>
        /// <returns>
        /// Returns the path of the image file where the bitmap was encoded.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// fpcBitmap
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Argument is null or empty;directory
        /// or
        /// Argument is null or empty;filename
        /// </exception>
        public string Encode(string directory, string filename, IFpcBitmap fpcBitmap, ImageFormat imageFormat)
        {
            if (fpcBitmap == null)
            {
                throw new ArgumentNullException(nameof(fpcBitmap));
            }
            if (string.IsNullOrEmpty(directory))
            {
                throw new ArgumentException("Argument is null or empty", nameof(directory));
            }
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentException("Argument is null or empty", nameof(filename));
            }

            // Check whether the directory exists, otherwise create the required directory(ies)
            CreateDirectoryIfNeeded(directory);

            // The directory has already been checked as non-empty, but it may still be all
            // whitespace; in that case it is kept as the path unchanged and the file name is lost.
            var path = directory;
            if (!string.IsNullOrWhiteSpace(path))
            {
                if (!string.IsNullOrWhiteSpace(filename))
                {
                    // A rooted file name makes Path.Combine drop directory, so the file may be
                    // written somewhere other than the directory created above.
                    path = Path.Combine(path, filename);
                }
                else
                {
                    // This branch runs only when the file name is all whitespace, and then the
                    // path becomes that whitespace name.
                    path = filename;
                }
            }

            // The extension is set after combining, so the file name's own extension is replaced
            // by the format's extension.
            path = AddFileEndingIfNeeded(path, imageFormat);
            Encode(fpcBitmap, path, imageFormat);

            return path;
        }
        #endregion

        #region Implementation of ImageFileEncoder

        /// <summary>
        /// Gets a read only list of supported encoding types (<see cref="ImageFormat" />)
        /// </summary>
        /// <value>
        /// The supported <see cref="ImageFormat" />s.
        /// </value>
        public IReadOnlyList<ImageFormat> SupportedImageFormats
        {
            // Formats come from the encoder and not from the format information, so a listed
            // format may still have no known extension.
            get { return _imageEncoder.SupportedImageFormats; }
        }

        /// <summary>
        /// Encodes the specified <see cref="IFpcBitmap" /> to a file.
        /// </summary>
        /// <param name="fpcBitmap">The <see cref="IFpcBitmap" />.</param>
        /// <param name="path">The path to encode to.</param>
        /// <param name="imageFormat">Format of the image.</param>
        public void Encode(IFpcBitmap fpcBitmap, string path, ImageFormat imageFormat)
        {
            if (fpcBitmap == null)
            {
                throw new ArgumentNullException(nameof(fpcBitmap));
            }
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Argument is null or empty", nameof(path));
            }

            // Check wheter the directory exits. If not create it.
            CreateDirectoryIfNeeded(Path.GetDirectoryName(path));

            // Encode the bitmap as specified
            EncodeToFileInternal(fpcBitmap, path, imageFormat);
        }
        #endregion

        #region private functions

        /// <summary>
        /// Encode a bitmap and save it as file.
        /// Creates a new file or overwrites an existing one.
        /// (See <see cref="FileMode.Create"/>.)
        /// </summary>
        /// <param name="fpcBitmap">The bitmap.</param>
        /// <param name="path">The filename and path.</param>
        /// <param name="imageFormat">The image format </param>
        private void EncodeToFileInternal(IFpcBitmap fpcBitmap, string path, ImageFormat imageFormat)
        {
            // FileMode.Create truncates an existing file, and if the encoder throws, the file can
            // be left partly written or empty.
            using (var outFile = new FileStream(path, FileMode.Create))
            {
                _imageEncoder.EncodeToStream(fpcBitmap, outFile, imageFormat);
            }
        }

        /// <summary>
        /// Create directory and/or subdirectory(ies). All missing directories are created.
        /// </summary>
        /// <param name="directory">The directory path.</param>
        private static void CreateDirectoryIfNeeded(string directory)
        {
            // Path.GetDirectoryName returns an empty string for a bare file name such as "a.png",
            // which names the current folder, so there is nothing to create.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                // CreateDirectory also creates every missing parent folder and does nothing if the
                // folder already exists.
                Directory.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// Sets the file name extension of the path to the extension of the given image format.
        /// </summary>
        /// <param name="path">The path containing filenanme and extension. </param>
        /// <param name="imageFormat">The image format.</param>
        /// <returns>Return a the path with the extension of the image format.</returns>
        private string AddFileEndingIfNeeded(string  path, ImageFormat imageFormat)
        {
            string extension = _imageFormatInformation.GetExtensionForImageFormat(imageFormat);
            // A null extension from the format information removes the extension entirely, for
            // example "a.png" becomes "a".
            return Path.ChangeExtension(path, extension);
        }
        #endregion

    }
}

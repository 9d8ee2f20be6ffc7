/*
 * Writes a bitmap as PNG by handing each call to an ImageFileEncoderAdapter with the format fixed
 * to Png. The constructors build the adapter with a new ImageFormatInformation and, optionally, an
 * injected encoder. The explicit-format overloads reject everything but Png, and the one that also
 * takes image data drops it and writes only the bitmap.
 */
using System;
using System.Collections.Generic;
using FpcCCore.Imaging.Interface;
using Imaging.Interop.Desktop.Storage.Internal;
using Imaging.Storage;
using Imaging.Storage.Interface;

namespace Imaging.Interop.Desktop.Storage
{
    /// <summary>
    /// This class is responsible for encoding Fpc Native bitmaps as PNG files  
    ///  
    /// </summary>
    [Obsolete("Deprecated. Please use Imaging.Interop.Desktop.Storage.ImageFileEncoder instead.")]
    public class PngFileEncoder : IImageFileEncoder
    {
        private readonly ImageFileEncoderAdapter _imageFileEncoderAdapter;

        /// <summary>
        /// Constructor
        /// </summary>
        public PngFileEncoder()
        {
            // No encoder is passed, so the adapter supplies its own default.
            _imageFileEncoderAdapter = new ImageFileEncoderAdapter(new ImageFormatInformation());
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="imageEncoder"></param>
        public PngFileEncoder(IImageEncoder imageEncoder)
        {
            // The injected encoder reaches the adapter, which does the actual writing.
            _imageFileEncoderAdapter = new ImageFileEncoderAdapter(new ImageFormatInformation(), imageEncoder);
        }

        /// <inheritdoc />
        public IReadOnlyList<ImageFormat> SupportedImageFormats
        {
            // A new one-element array is returned on every access.
            get { return new[] { ImageFormat.Png}; }
        }

        ///<inheritdoc />
        public string Encode(string directory, string filename, IFpcBitmap fpcBitmap)
        {
            // The format is passed as Png whatever extension the file name carries.
            return _imageFileEncoderAdapter.Encode(directory, filename, fpcBitmap, ImageFormat.Png);
        }

        /// <inheritdoc />
        public string Encode(string path, IFpcBitmap fpcBitmap)
        {
            return _imageFileEncoderAdapter.Encode(path, fpcBitmap, ImageFormat.Png);
        }

        /// <inheritdoc />
        public void Encode(IFpcBitmap fpcBitmap, string path, ImageFormat imageFormat)
        {
            // Any format other than Png is rejected rather than ignored.
            if (imageFormat != ImageFormat.Png)
                throw new ArgumentOutOfRangeException("imageFormat", string.Format("Only {0} supported.", ImageFormat.Png));
            _imageFileEncoderAdapter.Encode(fpcBitmap, path, imageFormat);
        }


        /// <inheritdoc />
        public void Encode(FpcCCore.Imaging.FpcImageData.Interface.IFpcImageData imageData, IFpcBitmap fpcBitmap, string path, ImageFormat imageFormat)
        {
            // The image data argument is never read, so no container or extra block is written,
            // unlike the Fmi route in ImageStorage.
            if (imageFormat != ImageFormat.Png)
                throw new ArgumentOutOfRangeException("imageFormat", string.Format("Only {0} supported.", ImageFormat.Png));
            // Falls through to the path overload, which again fixes the format to Png.
            Encode(path, fpcBitmap);
        }
    }
}

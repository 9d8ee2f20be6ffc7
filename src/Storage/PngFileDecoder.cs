using System;
using System.Collections.Generic;
using FpcCCore.Imaging.Interface;
using Imaging.Interop.Desktop.Storage.Internal;
using Imaging.Storage;
using Imaging.Storage.Interface;

namespace Imaging.Interop.Desktop.Storage
{
    /// <summary>
    /// This class is responsible for decompressing images compressed in the PNG file format
    /// In addition it can convert to bitmaps
    ///
    /// </summary>
    [Obsolete("This class is deprecated. Use ImageFileDecoder instead.")]
    public class PngFileDecoder : IImageFileDecoder
    {
        private readonly ImageFileDecoderAdapter _imageFileDecoderAdapter;

        /// <summary>
        /// Constructor
        /// </summary>
        public PngFileDecoder()
        {
            _imageFileDecoderAdapter = new ImageFileDecoderAdapter();
        }

        /// <summary>
        ///  Constructor for dependency injection
        /// </summary>
        /// <param name="imageDecoder"></param>
        public PngFileDecoder(IImageDecoder imageDecoder)
        {
            _imageFileDecoderAdapter = new ImageFileDecoderAdapter(imageDecoder);
        }
        /// <inheritdoc />
        public IReadOnlyList<ImageFormat> SupportedImageFormats
        {
            // A new array on each call, so callers cannot change what later calls return.
            get { return new[] {ImageFormat.Png}; }
        }

        ///<inheritdoc />
        public IFpcBitmap Decode(string path)
        {
            // Always decodes as Png, whatever the file's extension. Only the two-argument overload
            // rejects another format.
            return _imageFileDecoderAdapter.Decode(path, ImageFormat.Png);
        }

        /// <inheritdoc />
        public IFpcBitmap Decode(string path, ImageFormat imageFormat)
        {
            if (imageFormat != ImageFormat.Png)
                throw new ArgumentOutOfRangeException("imageFormat", string.Format("Only {0} supported.", ImageFormat.Png));
            return Decode(path);
        }
    }
}

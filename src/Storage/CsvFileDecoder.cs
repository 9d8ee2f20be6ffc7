using System;
using System.Collections.Generic;
using FpcCCore.Imaging.Interface;
using Imaging.Interop.Desktop.Storage.Internal;
using Imaging.Storage;
using Imaging.Storage.Interface;

namespace Imaging.Interop.Desktop.Storage
{
    /// <summary>
    /// This class does everything needed to read .csv files.
    /// In addition to decompress the images it can convert them to bitmaps
    ///
    /// </summary>
    [Obsolete("This class is deprecated. Use ImageFileDecoder instead.")]
    public class CsvFileDecoder : IImageFileDecoder
    {
        private readonly ImageFileDecoderAdapter _imageFileDecoderAdapter;

        /// <summary>
        /// Constructor
        /// </summary>
        public CsvFileDecoder()
        {
            _imageFileDecoderAdapter = new ImageFileDecoderAdapter();
        }

        /// <summary>
        /// Constructor for dependency injection
        /// </summary>
        /// <param name="imageDecoder"></param>
        public CsvFileDecoder(IImageDecoder imageDecoder)
        {
            _imageFileDecoderAdapter = new ImageFileDecoderAdapter(imageDecoder);
        }
        /// <inheritdoc />
        public IReadOnlyList<ImageFormat> SupportedImageFormats
        {
            // A new array on each call, so callers cannot change what later calls return.
            get { return new[] {ImageFormat.Csv}; }
        }

        ///<inheritdoc />
        public IFpcBitmap Decode(string path)
        {
            // Always decodes as Csv, whatever the file's extension. Only the two-argument overload
            // rejects other formats.
            return _imageFileDecoderAdapter.Decode(path, ImageFormat.Csv);
        }

        /// <inheritdoc />
        public IFpcBitmap Decode(string path, ImageFormat imageFormat)
        {
            if (imageFormat != ImageFormat.Csv)
                throw new ArgumentOutOfRangeException("imageFormat", string.Format("Only {0} supported.", ImageFormat.Csv));
    
            return Decode(path);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using FpcCCore.Imaging.Interface;
using Imaging.Native;
using Imaging.Storage;
using Imaging.Storage.Interface;

namespace Imaging.Interop.Desktop.Storage
{
    /// <summary>
    /// This class is responsible for decompressing images compressed in the BIR file format
    /// In addition it can convert the images to bitmaps
    /// The only flaw is that the BIR file format does not support writing/reading image width and height
    /// so that must be communicated
    /// </summary>
    [Obsolete("This class is deprecated. Use ImageFileDecoder instead.")]
    public class BirFileDecoder : IImageFileDecoder
    {
        private readonly BirUtility _birUtility;

        /// <summary>
        /// Basic Constructor
        /// </summary>
        public BirFileDecoder()
        {
            _birUtility = new BirUtility();
        }

        /// <inheritdoc />
        public IReadOnlyList<ImageFormat> SupportedImageFormats
        {
            // A new array on each call, so callers cannot change what later calls return.
            get { return new[] {ImageFormat.Bir}; }
        }

        /// <inheritdoc />
        public IFpcBitmap Decode(string path)
        {
            // Only the first image in the file is returned, and First throws
            // InvalidOperationException when the file holds none. The extension is not checked.
            return _birUtility.GetImages(path).First();
        }

        ///<inheritdoc />
        public IFpcBitmap Decode(string path, ImageFormat imageFormat)
        {
            if (imageFormat != ImageFormat.Bir)
                throw new ArgumentOutOfRangeException("imageFormat", string.Format("Only {0} supported.", ImageFormat.Bir));
            
            return _birUtility.GetImages(path).First();
        }
    }
}

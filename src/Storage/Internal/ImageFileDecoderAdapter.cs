using System.Collections.Generic;
using System.IO;
using FpcCCore.Imaging.Interface;
using Imaging.Storage;
using Imaging.Storage.Interface;

namespace Imaging.Interop.Desktop.Storage.Internal
{
    /// <summary>
    /// Adapts an <see cref="IImageDecoder"/> to decode image files.
    /// </summary>
    internal class ImageFileDecoderAdapter
    {
        #region Fields

        private readonly IImageDecoder _imageDecoder;

        #endregion


        #region C/T
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFileDecoderAdapter"/> class.
        /// </summary>
        public ImageFileDecoderAdapter()
        {
            // Create the implementation class
            _imageDecoder = new ImageDecoder();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFileDecoderAdapter"/> class.
        /// </summary>
        /// <param name="imageDecoder">The actual implementation <see cref="IImageDecoder"/>.</param>
        public ImageFileDecoderAdapter(IImageDecoder imageDecoder)
        {
            // The decoder is stored without a null check, so a null here fails only on first use.
            _imageDecoder = imageDecoder;
        }
        #endregion


        #region Implementation of ImageFileDecoder

        /// <summary>
        /// Gets a read only list of supported encoding types (<see cref="ImageFormat"/>)
        /// </summary>
        /// <value>
        /// The supported <see cref="ImageFormat"/>s.
        /// </value>
        public IReadOnlyList<ImageFormat> SupportedImageFormats
        {
            // Passed straight through, so the list is whatever the wrapped decoder reports.
            get { return _imageDecoder.SupportedImageFormats; }
        }

        /// <summary>
        /// Decodes the specified file.
        /// </summary>
        /// <param name="path">The path to decode from.</param>
        /// <param name="imageFormat">The image format.</param>
        /// <returns>
        /// A  <see cref="IFpcBitmap" /> containing the decoded data.
        /// </returns>
        public IFpcBitmap Decode(string path, ImageFormat imageFormat)
        {
            // FileMode.Open throws if the file is missing rather than creating an empty one.
            using (FileStream imageFile = File.Open(path, FileMode.Open, FileAccess.Read))
            {
                // The stream is disposed as soon as the decoder returns, so the decoder has to
                // read all it needs before returning and must not keep the stream.
                return _imageDecoder.DecodeFromStream(imageFile, imageFormat);
            }
        }
        #endregion

    }
}

/*
 * Reads an image file into a bitmap by choosing a decoder from the format, either given or derived
 * from the file extension. Bir goes to BirFileDecoder, Raw to RawFileDecoder, and Bmp, Png, Csv
 * and ImageData to an adapter around the injected IImageDecoder. The instance owns that image
 * decoder: Dispose disposes it and clears every field, and each Decode checks the decoder field to
 * throw ObjectDisposedException once disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FpcCCore.Imaging.Interface;
using Imaging.Interop.Desktop.Storage.Internal;
using Imaging.Storage;
using Imaging.Storage.Interface;

namespace Imaging.Interop.Desktop.Storage
{
    /// <summary>
    /// This class does everything needed to read and decode a image file,
    /// it supports .bir, .png, .bmp and .csv and other custom format
    /// </summary>
    public class ImageFileDecoder : IImageFileDecoder, IDisposable
    {
        private IImageFormatInformation _imageFormatInformation;
        private IImageDecoder _imageDecoder;
        private BirFileDecoder _birFileDecoder;
        private RawFileDecoder _rawFileDecoder;
        private ImageFileDecoderAdapter _imageFileDecoderAdapter;

        /// <summary>
        /// Missing dependencies are filled with a new ImageFormatInformation and a new ImageDecoder
        /// before the full constructor runs.
        /// </summary>
        public ImageFileDecoder() : this(new ImageFormatInformation(), new ImageDecoder()) { }
        public ImageFileDecoder(IImageDecoder imageDecoder) : this(new ImageFormatInformation(), imageDecoder) { }
        public ImageFileDecoder(IImageFormatInformation imageFormatInformation) : this(imageFormatInformation, new ImageDecoder()) { }
        public ImageFileDecoder(IImageFormatInformation imageFormatInformation, IImageDecoder imageDecoder)
        {
            this._imageDecoder = imageDecoder;
            this._imageFormatInformation = imageFormatInformation;
            // The Bir and raw decoders hold no injected dependencies and are created here for
            // every instance.
            _birFileDecoder = new BirFileDecoder();
            _rawFileDecoder = new RawFileDecoder();
            _imageFileDecoderAdapter = new ImageFileDecoderAdapter(this._imageDecoder);

            // Computed once as Bir, then Raw, then the adapter's formats; duplicates are not
            // removed.
            SupportedImageFormats = _birFileDecoder.SupportedImageFormats
                .Concat(_rawFileDecoder.SupportedImageFormats)
                .Concat(_imageFileDecoderAdapter.SupportedImageFormats)
                .ToArray();

        }

        #region IDisposable

        /// <summary>
        /// Destructor
        /// </summary>
        ~ImageFileDecoder()
        {
            // The finalizer passes false, so only references are cleared and the image decoder is
            // not disposed from here.
            Dispose(false);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The cast assumes the injected decoder implements IDisposable; one that does not
            // makes this throw InvalidCastException.
            if (disposing && _imageDecoder != null)
            {
                ((IDisposable)_imageDecoder).Dispose();
            }

            // A null decoder is the disposed marker that both Decode overloads test, and it also
            // makes a second Dispose skip the decoder.
            _imageDecoder = null;
            _birFileDecoder = null;
            _rawFileDecoder = null;
            _imageFileDecoderAdapter = null;
            _imageFormatInformation = null;
        }

        #endregion

        /// <inheritdoc />
        public IReadOnlyList<ImageFormat> SupportedImageFormats { get; }

        ///<inheritdoc />
        public IFpcBitmap Decode(string filePath)
        {
            if (_imageDecoder == null)
            {
                throw new ObjectDisposedException("IImageFileDecoder");
            }
            // A missing or unknown extension throws from the lookup before the file's existence is
            // checked.
            var imageFormat = _imageFormatInformation.GetImageFormatFromFileName(filePath);
            return Decode(filePath, imageFormat);
        }

        /// <inheritdoc />
        public IFpcBitmap Decode(string filePath, ImageFormat imageFormat)
        {
            if (_imageDecoder == null)
            {
                throw new ObjectDisposedException("IImageFileDecoder");
            }
            // Existence is checked before dispatch, so a missing file gives FileNotFoundException
            // for any format.
            CheckFileExists(filePath);

            switch (imageFormat)
            {
                case ImageFormat.Bir:
                    return _birFileDecoder.Decode(filePath);
                case ImageFormat.Raw:
                    return _rawFileDecoder.Decode(filePath);
                case ImageFormat.Bmp:
                case ImageFormat.Png:
                case ImageFormat.Csv:
                case ImageFormat.ImageData:
                    return _imageFileDecoderAdapter.Decode(filePath, imageFormat);
                default:
                    // Fmi, which ImageFormatInformation can name, has no decoder here and lands in
                    // this branch along with any other unlisted value.
                    throw new ArgumentOutOfRangeException("filePath", "Image format is not supported");
            }
        }

        private static void CheckFileExists(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(string.Format("The file could not be found {0}", filePath), filePath);
            }
        }
    }
}

/*
 * Writes a bitmap to an image file, choosing the writer by format. Bir, Raw and Fmi go to
 * dedicated encoders created on first use and cached in fields; every other format goes to an
 * ImageFileEncoderAdapter built around the injected IImageEncoder. The two path-based overloads
 * derive the format from the file name's extension, while the third takes it explicitly.
 */
using System.Collections.Generic;
using System.Linq;
using FpcCCore.Imaging.Interface;
using Imaging.Interop.Desktop.Storage.Internal;
using Imaging.Storage;
using Imaging.Storage.Interface;

namespace Imaging.Interop.Desktop.Storage
{
    /// <summary>
    /// This class is responsible for encoding Fpc Native bitmaps as an image file
    ///  
    /// </summary>
    public partial class ImageFileEncoder : IImageFileEncoder
    {
        private readonly IImageFormatInformation _imageFormatInformation;
        private readonly IImageEncoder _imageEncoder;
        private FmiFileEncoder _fmiFileEncoder;
        private RawFileEncoder _rawFileEncoder;
        private BirFileEncoder _birFileEncoder;
        private readonly ImageFileEncoderAdapter _imageFileEncoderAdapter;

        /// <summary>
        /// The default constructor chains in a new ImageEncoder.
        /// </summary>
        public ImageFileEncoder() : this(new ImageEncoder())
        {
            
        }

        /// <summary>
        /// Constructor for dependency injection
        /// </summary>
        /// <param name="imageEncoder">The encoder for every format but Bir, Raw and Fmi.</param>
        public ImageFileEncoder(IImageEncoder imageEncoder)
        {
            _imageEncoder = imageEncoder;
            _imageFormatInformation = new ImageFormatInformation();
            // The adapter and this class share one ImageFormatInformation instance.
            _imageFileEncoderAdapter = new ImageFileEncoderAdapter(_imageFormatInformation, _imageEncoder);

            // Bir, Raw and Fmi first, then the formats of the encoder.
            SupportedImageFormats = new[] { ImageFormat.Bir, ImageFormat.Raw, ImageFormat.Fmi }
                .Concat(_imageFileEncoderAdapter.SupportedImageFormats)
                .ToArray();
        }

        /// <inheritdoc />
        public IReadOnlyList<ImageFormat> SupportedImageFormats { get; }

        /// <inheritdoc />
        public string Encode(string directory, string filename, IFpcBitmap fpcBitmap)
        {
            // The extension decides the writer, e.g. "a.bir" goes to BirFileEncoder and "a.png" to
            // the adapter; ".fmi" is not mapped by GetImageFormatFromFileName and throws, so the
            // Fmi encoder is reached only through the explicit-format overload.
            var imageFormat = _imageFormatInformation.GetImageFormatFromFileName(filename);
            var customImageFileEncoder = GetCustomImageFileEncoder(imageFormat);

            if (customImageFileEncoder != null)
            {
                return customImageFileEncoder.Encode(directory, filename, fpcBitmap);
            }

            // A null from the lookup means the adapter handles this format.
            return _imageFileEncoderAdapter.Encode(directory, filename, fpcBitmap, imageFormat);
        }

        /// <inheritdoc />
        public string Encode(string path, IFpcBitmap fpcBitmap)
        {
            var imageFormat = _imageFormatInformation.GetImageFormatFromFileName(path);
            var customImageFileEncoder = GetCustomImageFileEncoder(imageFormat);

            if (customImageFileEncoder != null)
            {
                return customImageFileEncoder.Encode(path, fpcBitmap);
            }

            return _imageFileEncoderAdapter.Encode(path, fpcBitmap, imageFormat);
        }

        /// <inheritdoc />
        public void Encode(IFpcBitmap fpcBitmap, string path, ImageFormat imageFormat)
        {
            // No extension lookup happens here, so the path's extension may disagree with the
            // format; the Bir and Fmi encoders then rewrite it to their own.
            var customImageFileEncoder = GetCustomImageFileEncoder(imageFormat);

            if (customImageFileEncoder != null)
            {
                customImageFileEncoder.Encode(fpcBitmap, path, imageFormat);
            }
            else
            {
                _imageFileEncoderAdapter.Encode(fpcBitmap, path, imageFormat);
            }
        }

        /// <summary>
        /// Each dedicated encoder is created once and reused by later calls; any format other than
        /// these three returns null.
        /// </summary>
        private IImageFileEncoder GetCustomImageFileEncoder(ImageFormat imageFormat)
        {
            switch (imageFormat)
            {
                case ImageFormat.Bir:
                    _birFileEncoder = _birFileEncoder ?? new BirFileEncoder();
                    return _birFileEncoder;
                case ImageFormat.Raw:
                    _rawFileEncoder = _rawFileEncoder ?? new RawFileEncoder();
                    return _rawFileEncoder;
                case ImageFormat.Fmi:
                    _fmiFileEncoder = _fmiFileEncoder ?? new FmiFileEncoder();
                    return _fmiFileEncoder;
                default:
                    return null;
            }
        }
    }
}

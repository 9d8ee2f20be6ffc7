/*
 * Writes a bitmap as a CSV file by handing each call to an ImageFileEncoderAdapter with the format
 * fixed to Csv. The adapter is built once in the constructor with a new ImageFormatInformation
 * and, in the injection constructor, the given IImageEncoder. The only logic of its own is the
 * format check on the overload that takes an explicit format.
 */
using System;
using System.Collections.Generic;
using Imaging.Interop.Desktop.Storage.Internal;
using Imaging.Storage;
using Imaging.Storage.Interface;
using FpcCCore.Imaging.Interface;

namespace Imaging.Interop.Desktop.Storage
{
    /// <summary>
    /// This class is responsible for encoding an Fpc Native bitmap into a .csv file
    ///  
    /// </summary>
    [Obsolete("Deprecated. Please use Imaging.Interop.Desktop.Storage.ImageFileEncoder instead.")]
    public class CsvFileEncoder : IImageFileEncoder
    {
        private readonly ImageFileEncoderAdapter _imageFileEncoderAdapter;

        /// <summary>
        /// Constructor
        /// </summary>
        public CsvFileEncoder()
        {
            // No encoder is passed, so the adapter supplies its own default.
            _imageFileEncoderAdapter = new ImageFileEncoderAdapter(new ImageFormatInformation());
        }
        
        /// <summary>
        /// Constructor for dependency injection
        /// </summary>
        /// <param name="imageEncoder"></param>
        public CsvFileEncoder(IImageEncoder imageEncoder)
        {
            _imageFileEncoderAdapter = new ImageFileEncoderAdapter(new ImageFormatInformation(), imageEncoder);
        }

        /// <inheritdoc />
        public IReadOnlyList<ImageFormat> SupportedImageFormats
        {
            // A new one-element array is returned on every access.
            get { return new[] { ImageFormat.Csv}; }
        }

        ///<inheritdoc />
        public string Encode(string directory, string filename, IFpcBitmap fpcBitmap)
        {
            // The format is passed as Csv whatever extension the file name carries.
            return _imageFileEncoderAdapter.Encode(directory, filename, fpcBitmap, ImageFormat.Csv);
        }

        /// <inheritdoc />
        public string Encode(string path, IFpcBitmap fpcBitmap)
        {
            return _imageFileEncoderAdapter.Encode(path, fpcBitmap, ImageFormat.Csv);
        }

        /// <inheritdoc />
        public void Encode(IFpcBitmap fpcBitmap, string path, ImageFormat imageFormat)
        {
            // Unlike the Bir and Fmi encoders, which ignore this argument, any format other than
            // Csv is rejected here.
            if (imageFormat != ImageFormat.Csv)
                throw new ArgumentOutOfRangeException(
                    "imageFormat",
                    string.Format("Only {0} supported.", ImageFormat.Csv));
            // After the check the format passed on is always Csv.
            _imageFileEncoderAdapter.Encode(fpcBitmap, path, imageFormat);
        }
    }
}

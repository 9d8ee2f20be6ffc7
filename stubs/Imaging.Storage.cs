// Stand-in for the Imaging library's storage types, which cannot be had here: the formats,
// options and interfaces that Imaging.Interop.Desktop implements or calls, with only those members.
using System;
using System.Collections.Generic;
using System.IO;
using FpcCCore.Imaging.FpcImageData.Interface;
using FpcCCore.Imaging.Interface;

namespace Imaging.Storage
{
    /// <summary>
    /// Image file formats.
    /// </summary>
    public enum ImageFormat
    {
        /// <summary>BIR, one or more images in one file.</summary>
        Bir,
        /// <summary>Windows bitmap.</summary>
        Bmp,
        /// <summary>Portable network graphics.</summary>
        Png,
        /// <summary>Comma separated pixel values.</summary>
        Csv,
        /// <summary>Pixel bytes with no header.</summary>
        Raw,
        /// <summary>Image data: size and pixel format, then the pixel bytes.</summary>
        ImageData,
        /// <summary>FMI container.</summary>
        Fmi
    }

    /// <summary>
    /// Options for saving an image into a directory.
    /// </summary>
    [Flags]
    public enum ImageStorageOptions
    {
        /// <summary>Save under the name given.</summary>
        None = 0,
        /// <summary>Add a time stamp to the name.</summary>
        UniqueSuffix = 1
    }
}

namespace Imaging.Storage.Interface
{
    /// <summary>
    /// Saves images into a directory under a name.
    /// </summary>
    public interface IImageStorage
    {
        /// <summary>The formats this storage saves.</summary>
        IEnumerable<ImageFormat> SupportedImageFormats { get; }

        /// <summary>
        /// Saves the image into the directory under the file name, in the format given.
        /// </summary>
        /// <returns>The path written.</returns>
        string SaveImageToDirectoryWithName(IFpcBitmap image, IFpcImageData imageData, string directory, string filename, ImageFormat format, ImageStorageOptions options = ImageStorageOptions.None, byte[] otpRawData = null);
    }

    /// <summary>
    /// Writes bitmaps to image files.
    /// </summary>
    public interface IImageFileEncoder
    {
        /// <summary>The formats this encoder writes.</summary>
        IReadOnlyList<ImageFormat> SupportedImageFormats { get; }

        /// <summary>Writes the bitmap to the path.</summary>
        /// <returns>The path written.</returns>
        string Encode(string path, IFpcBitmap fpcBitmap);

        /// <summary>Writes the bitmap to the path in the format given.</summary>
        void Encode(IFpcBitmap fpcBitmap, string path, ImageFormat imageFormat);

        /// <summary>Writes the bitmap into the directory under the file name.</summary>
        /// <returns>The path written.</returns>
        string Encode(string directory, string filename, IFpcBitmap fpcBitmap);
    }

    /// <summary>
    /// Reads bitmaps from image files.
    /// </summary>
    public interface IImageFileDecoder
    {
        /// <summary>The formats this decoder reads.</summary>
        IReadOnlyList<ImageFormat> SupportedImageFormats { get; }

        /// <summary>Reads the bitmap in the file.</summary>
        IFpcBitmap Decode(string path);

        /// <summary>Reads the bitmap in the file, in the format given.</summary>
        IFpcBitmap Decode(string path, ImageFormat imageFormat);
    }

    /// <summary>
    /// Tells image formats and file name extensions apart.
    /// </summary>
    public interface IImageFormatInformation
    {
        /// <summary>Gets the format that the file name's extension names.</summary>
        ImageFormat GetImageFormatFromFileName(string filePath);

        /// <summary>Gets the file name extension of the format.</summary>
        string GetExtensionForImageFormat(ImageFormat imageFormat);
    }

    /// <summary>
    /// Encodes bitmaps into streams.
    /// </summary>
    public interface IImageEncoder
    {
        /// <summary>The formats this encoder writes.</summary>
        IReadOnlyList<ImageFormat> SupportedImageFormats { get; }

        /// <summary>Writes the bitmap to the stream in the format given.</summary>
        void EncodeToStream(IFpcBitmap fpcBitmap, Stream stream, ImageFormat imageFormat);
    }

    /// <summary>
    /// Decodes bitmaps from streams.
    /// </summary>
    public interface IImageDecoder
    {
        /// <summary>The formats this decoder reads.</summary>
        IReadOnlyList<ImageFormat> SupportedImageFormats { get; }

        /// <summary>Reads a bitmap from the stream in the format given.</summary>
        IFpcBitmap DecodeFromStream(Stream stream, ImageFormat imageFormat);
    }
}

/*
 * Maps between file extensions and ImageFormat values in both directions. The extension lookup
 * ignores case and accepts two extensions for ImageData, while the reverse lookup always answers
 * ".pndat" for ImageData and also knows Fmi, which the extension lookup rejects. So ".dat" maps to
 * ImageData but comes back as ".pndat", and ".fmi" cannot be read from a name at all.
 */
using System;
using System.IO;
using Imaging.Storage;
using Imaging.Storage.Interface;

namespace Imaging.Interop.Desktop.Storage
{
    /// <summary>
    /// This class maintains extensions for the different image file formats 
    /// </summary>
    public class ImageFormatInformation : IImageFormatInformation
    {
        /// <inheritdoc />
        public ImageFormat GetImageFormatFromFileName(string filePath)
        {
            var extension = Path.GetExtension(filePath);

            // A name without an extension gives an empty string rather than null, which falls to
            // the default branch and throws ArgumentException.
            if (extension == null)
            {
                throw new FileFormatException(new Uri(filePath), string.Format("File name has no extension: {0}", filePath));
            }

            ImageFormat imageFormat;

            // Lower-casing makes ".PNG" and ".png" map to the same format.
            switch (extension.ToLowerInvariant())
            {
                case ".bir":
                    imageFormat = ImageFormat.Bir;
                    break;
                case ".bmp":
                    imageFormat = ImageFormat.Bmp;
                    break;
                case ".png":
                    imageFormat = ImageFormat.Png;
                    break;
                case ".csv":
                    imageFormat = ImageFormat.Csv;
                    break;
                case ".raw":
                    imageFormat = ImageFormat.Raw;
                    break; 
                case ".pndat":
                case ".dat":
                    imageFormat = ImageFormat.ImageData;
                    break; 
                default:
                    throw new ArgumentException(string.Format("Unsupported file extension: {0}", extension), "filePath");
            }

            return imageFormat;
        }

        /// <inheritdoc />
        public string GetExtensionForImageFormat(ImageFormat imageFormat)
        {
            // Each result carries a leading dot, which Path.ChangeExtension accepts.
            switch (imageFormat)
            {
                case ImageFormat.Bir:
                    return ".bir";
                case ImageFormat.Bmp:
                    return ".bmp";
                case ImageFormat.Csv:
                    return ".csv";
                case ImageFormat.Png:
                    return ".png";
                case ImageFormat.Raw:
                    return ".raw";
                case ImageFormat.ImageData:
                    return ".pndat";
                case ImageFormat.Fmi:
                    return ".fmi";
                default:
                    // Any value outside the seven listed cases throws.
                    throw new ArgumentOutOfRangeException("imageFormat", "Unsupported image format.");
            }
        }
    }
}

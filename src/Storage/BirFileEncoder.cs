/*
 * Writes one bitmap as a .bir file through BirUtility. Both path-based overloads split the path
 * into folder and file name and end in the directory-and-name overload, which adds the image,
 * creates the folder when needed, forces the "bir" extension and writes to disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FpcCCore.Imaging.Interface;
using Imaging.Native;
using Imaging.Storage;
using Imaging.Storage.Interface;

namespace Imaging.Interop.Desktop.Storage
{
    /// <summary>
    /// This class is responsible for encoding a raw bitmap as a Bir file
    ///
    /// </summary>
    [Obsolete("This class is deprecated. Use ImageFileEncoder instead.")]
    public class BirFileEncoder : IImageFileEncoder
    {
        /// <inheritdoc />
        public string Encode(string path, IFpcBitmap fpcBitmap)
        {
            var directory = Path.GetDirectoryName(path);
            var fileName = Path.GetFileName(path);
            return Encode(directory, fileName, fpcBitmap);
        }

        /// <inheritdoc />
        public void Encode(IFpcBitmap fpcBitmap, string path, ImageFormat imageFormat)
        {
            // The format argument is not checked; any value still produces a .bir file.
            Encode(path, fpcBitmap);
        }

        /// <inheritdoc />
        public IReadOnlyList<ImageFormat> SupportedImageFormats
        {
            get { return new[] {ImageFormat.Bir}; }
        }

        ///<inheritdoc />
        public string Encode(string directory, string filename, IFpcBitmap fpcBitmap)
        {
            using (var birUtility = new BirUtility())
            {
                birUtility.AddImage(fpcBitmap);

                // An empty directory skips creation, and Path.Combine then yields just the file
                // name, resolved against the working directory.
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // The extension is replaced or added, so "a.png" and "a" both become "a.bir"; the
                // returned path can therefore differ from the requested one.
                filename = Path.ChangeExtension(filename, "bir");
                var path = Path.Combine(directory, filename);
                birUtility.WriteToDisk(path);
                return path;
            }
        }
    }
}

// Part of the stand-in for the Imaging library's native BIR utility: BIR files in their plainest
// working form, the image count, then each image as an image data record.
using System;
using System.Collections.Generic;
using System.IO;
using FpcCCore.Imaging.Interface;
using Imaging.Storage;

namespace Imaging.Native
{
    /// <summary>
    /// Writes images to BIR files and reads them back.
    /// </summary>
    public class BirUtility : IDisposable
    {
        private readonly List<IFpcBitmap> _images = new List<IFpcBitmap>();

        /// <summary>
        /// Adds an image to those that <see cref="WriteToDisk"/> writes.
        /// </summary>
        public void AddImage(IFpcBitmap fpcBitmap)
        {
            _images.Add(fpcBitmap);
        }

        /// <summary>
        /// Writes every image added so far to one file. An existing file is replaced.
        /// </summary>
        public void WriteToDisk(string path)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(_images.Count);
                foreach (var image in _images)
                {
                    ImageDataRecord.Write(writer, image);
                }
            }
        }

        /// <summary>
        /// Reads every image the file holds.
        /// </summary>
        public IList<IFpcBitmap> GetImages(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                var count = reader.ReadInt32();
                var images = new List<IFpcBitmap>();
                for (var i = 0; i < count; i++)
                {
                    images.Add(ImageDataRecord.Read(reader));
                }
                return images;
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _images.Clear();
        }
    }
}

// Part of the stand-in for the Imaging library: an FMI container in its plainest working form.
// It keeps data blocks and saves them to one file; it does not read containers back.
using System;
using System.Collections.Generic;
using System.IO;

namespace Imaging.Storage
{
    /// <summary>
    /// How the data of a block are coded.
    /// </summary>
    public enum FmiDataBlockFormat
    {
        /// <summary>A PNG file.</summary>
        Png,
        /// <summary>Image data as their caller serializes them.</summary>
        FpcImageData,
        /// <summary>JSON text.</summary>
        JSON
    }

    /// <summary>
    /// What a block holds.
    /// </summary>
    public enum FmiDataBlockId
    {
        /// <summary>The gray image.</summary>
        ImageGrey,
        /// <summary>The image data.</summary>
        FpcImageData,
        /// <summary>The raw data as a JSON file.</summary>
        Otp_OpticMirc_RawDataJsonFile
    }

    /// <summary>
    /// One block of a container.
    /// </summary>
    public class FmiDataBlock
    {
        /// <summary>How the data are coded.</summary>
        public FmiDataBlockFormat Format { get; set; }

        /// <summary>What the block holds.</summary>
        public FmiDataBlockId Id { get; set; }

        /// <summary>The data.</summary>
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// A container of data blocks saved as one file.
    /// </summary>
    public class FmiContainer : IDisposable
    {
        /// <summary>The blocks, saved in this order.</summary>
        public List<FmiDataBlock> DataBlocks { get; } = new List<FmiDataBlock>();

        /// <summary>
        /// Writes the block count, then for each block its Id, its Format and its data length as
        /// 32-bit little-endian integers, and its data. An existing file is replaced.
        /// </summary>
        public void Save(string path)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(DataBlocks.Count);
                foreach (var block in DataBlocks)
                {
                    writer.Write((int)block.Id);
                    writer.Write((int)block.Format);
                    writer.Write(block.Data.Length);
                    writer.Write(block.Data);
                }
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            DataBlocks.Clear();
        }
    }
}

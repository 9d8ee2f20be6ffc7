/*
 * Round-trip tests for the desktop storage classes. Each test writes a bitmap through an encoder
 * or ImageStorage into a fresh temporary directory, reads it back with a decoder, and compares
 * width, height, pixel format and every pixel byte. The constructor creates the directory and
 * Dispose deletes it with its contents; xUnit builds a new instance per test, so tests never see
 * one another's files. Other tests cover extension lookup, the pixel formats and malformed data
 * that encoders and decoders refuse, and the block layout of FMI containers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FpcCCore.Imaging;
using FpcCCore.Imaging.FpcImageData.Interface;
using FpcCCore.Imaging.Interface;
using Imaging.Interop.Desktop.Storage;
using Imaging.Storage;
using Xunit;

namespace Imaging.Interop.Desktop.Tests
{
    /// <summary>
    /// Saves and reads image files through the library's classes, as a caller joins them.
    /// </summary>
    public class StorageTests : IDisposable
    {
        /// <summary>
        /// A random name under the temp folder, different for each test instance.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public StorageTests()
        {
            Directory.CreateDirectory(_directory);
        }

        public void Dispose()
        {
            Directory.Delete(_directory, true);
        }

        /// <summary>
        /// Fills width*height*bytesPerPixel bytes with i*37+11 truncated to a byte: the first bytes
        /// are 11, 48, 85. Neighbouring bytes differ, so any reordered, padded or dropped byte
        /// fails the comparison, and for Color8 the alpha bytes vary too, so alpha must round-trip.
        /// </summary>
        private static FpcBitmap Bitmap(int width, int height, FpcPixelFormat pixelFormat)
        {
            var pixels = Enumerable.Range(0, width * height * pixelFormat.GetBytesPerPixel())
                .Select(i => (byte)(i * 37 + 11)).ToArray();
            return new FpcBitmap(width, height, pixelFormat, pixels);
        }

        /// <summary>
        /// Assert.Equal compares the pixel arrays element by element.
        /// </summary>
        private static void AssertSameBitmap(IFpcBitmap expected, IFpcBitmap actual)
        {
            Assert.Equal(expected.Width, actual.Width);
            Assert.Equal(expected.Height, actual.Height);
            Assert.Equal(expected.PixelFormat, actual.PixelFormat);
            Assert.Equal(expected.Pixels, actual.Pixels);
        }

        [Fact]
        public void FormatsAndExtensionsAreToldFromNames()
        {
            var information = new ImageFormatInformation();

            // Matching ignores case and the folder part; .dat is read as ImageData, while .pndat
            // is the extension written for it.
            Assert.Equal(ImageFormat.Png, information.GetImageFormatFromFileName("scans/SCAN.PNG"));
            Assert.Equal(ImageFormat.ImageData, information.GetImageFormatFromFileName("scan.dat"));
            Assert.Equal(".pndat", information.GetExtensionForImageFormat(ImageFormat.ImageData));
            Assert.Throws<ArgumentException>(() => information.GetImageFormatFromFileName("scan.jpg"));
            // The sequences are compared in order, so Bir, Raw and Fmi must come ahead of the four
            // stream formats exactly as listed.
            Assert.Equal(new[] { ImageFormat.Bir, ImageFormat.Raw, ImageFormat.Fmi, ImageFormat.Bmp, ImageFormat.Png, ImageFormat.Csv, ImageFormat.ImageData },
                new ImageFileEncoder().SupportedImageFormats);
        }

        [Fact]
        public void RawBitmapReadsBackFromTheGeometryInItsName()
        {
            var bitmap = Bitmap(4, 3, FpcPixelFormat.Gray8);
            // A raw file holds only the 12 pixel bytes, so the decoder must take 4, 3 and Gray8
            // from the text after the ! in the name.
            var path = new ImageFileEncoder().Encode(_directory, "cam!4_3_Gray8.raw", bitmap);

            using (var decoder = new ImageFileDecoder())
            {
                AssertSameBitmap(bitmap, decoder.Decode(path));

                // The same 12 bytes under a name claiming Gray16, which needs 4*3*2 = 24, so
                // Decode must throw.
                var wrongLength = Path.Combine(_directory, "cam!4_3_Gray16.raw");
                File.WriteAllBytes(wrongLength, bitmap.Pixels);
                Assert.Throws<ArgumentException>(() => decoder.Decode(wrongLength));
            }
        }

        [Fact]
        public void DecoderRefusesMissingFilesFmiAndUseAfterDispose()
        {
            var fmi = new FmiFileEncoder().Encode(_directory, "scan", Bitmap(2, 2, FpcPixelFormat.Gray8));
            var decoder = new ImageFileDecoder();

            Assert.Throws<FileNotFoundException>(() => decoder.Decode(Path.Combine(_directory, "missing.png")));
            // Fmi is written but not read: decoding it throws ArgumentOutOfRangeException, not
            // ArgumentException.
            Assert.Throws<ArgumentOutOfRangeException>(() => decoder.Decode(fmi, ImageFormat.Fmi));
            decoder.Dispose();
            // Once disposed, the decoder throws ObjectDisposedException even for a format it
            // otherwise reads.
            Assert.Throws<ObjectDisposedException>(() => decoder.Decode(fmi, ImageFormat.Png));
        }

        /// <summary>
        /// Bmp with Gray16 and Csv with Color8 are absent because those encoders refuse them, as
        /// FormatsRefuseWhatTheyCannotHold checks.
        /// </summary>
        [Theory]
        [InlineData("scan.png", FpcPixelFormat.Gray8)]
        [InlineData("scan.png", FpcPixelFormat.Gray16)]
        [InlineData("scan.png", FpcPixelFormat.Color8)]
        [InlineData("scan.bmp", FpcPixelFormat.Gray8)]
        [InlineData("scan.bmp", FpcPixelFormat.Color8)]
        [InlineData("scan.csv", FpcPixelFormat.Gray8)]
        [InlineData("scan.csv", FpcPixelFormat.Gray16)]
        [InlineData("scan.pndat", FpcPixelFormat.Gray8)]
        [InlineData("scan.pndat", FpcPixelFormat.Gray16)]
        [InlineData("scan.pndat", FpcPixelFormat.Color8)]
        [InlineData("scan.bir", FpcPixelFormat.Gray16)]
        public void BitmapReadsBackFromItsFile(string filename, FpcPixelFormat pixelFormat)
        {
            // An odd width, so rows that a format pads are caught.
            var bitmap = Bitmap(5, 3, pixelFormat);
            // The format comes from the extension, and Decode maps the returned path back to the
            // same format.
            var path = new ImageFileEncoder().Encode(_directory, filename, bitmap);

            using (var decoder = new ImageFileDecoder())
            {
                AssertSameBitmap(bitmap, decoder.Decode(path));
            }
        }

        [Fact]
        public void BareFileNamesAreSavedInTheCurrentFolder()
        {
            var bitmap = Bitmap(3, 2, FpcPixelFormat.Gray8);
            var currentDirectory = Environment.CurrentDirectory;
            // The finally block restores the process-wide current directory even when an assertion
            // fails.
            Environment.CurrentDirectory = _directory;
            try
            {
                // A bare name comes back unchanged, relative to the current directory.
                Assert.Equal("scan.png", new ImageFileEncoder().Encode("scan.png", bitmap));
                // FmiFileEncoder replaces whatever extension it is given with .fmi.
                Assert.Equal("scan.fmi", new FmiFileEncoder().Encode("scan.png", bitmap));
                Assert.True(File.Exists(Path.Combine(_directory, "scan.fmi")));
                using (var decoder = new ImageFileDecoder())
                {
                    AssertSameBitmap(bitmap, decoder.Decode(Path.Combine(_directory, "scan.png")));
                }
            }
            finally
            {
                Environment.CurrentDirectory = currentDirectory;
            }
        }

        [Fact]
        public void FormatsRefuseWhatTheyCannotHold()
        {
            var encoder = new ImageFileEncoder();
            Assert.Throws<ArgumentException>(() => encoder.Encode(_directory, "scan.bmp", Bitmap(2, 2, FpcPixelFormat.Gray16)));
            Assert.Throws<ArgumentException>(() => encoder.Encode(_directory, "scan.csv", Bitmap(2, 2, FpcPixelFormat.Color8)));
            // ImageEncoder has no Raw case, so its default branch throws; only the file encoder
            // writes Raw.
            Assert.Throws<ArgumentException>(() => new ImageEncoder().EncodeToArray(Bitmap(2, 2, FpcPixelFormat.Gray8), ImageFormat.Raw));

            using (var decoder = new ImageFileDecoder())
            {
                var csv = Path.Combine(_directory, "uneven.csv");
                // Rows of two values and one value.
                File.WriteAllText(csv, "1,2\n3\n");
                Assert.Throws<ArgumentException>(() => decoder.Decode(csv));

                // A 2 x 2 Gray8 header, followed by one pixel byte too few, then one too many.
                var header = new byte[] { 2, 0, 0, 0, 2, 0, 0, 0, (byte)FpcPixelFormat.Gray8, 0, 0, 0 };
                var shortData = Path.Combine(_directory, "short.pndat");
                // Three bytes, one short of 2*2 = 4, so the record read fails.
                File.WriteAllBytes(shortData, header.Concat(new byte[3]).ToArray());
                Assert.Throws<ArgumentException>(() => decoder.Decode(shortData));
                var longData = Path.Combine(_directory, "long.pndat");
                // Five bytes: the record reads, then the trailing byte must be rejected.
                File.WriteAllBytes(longData, header.Concat(new byte[5]).ToArray());
                Assert.Throws<ArgumentException>(() => decoder.Decode(longData));
            }
        }

        [Fact]
        public void FilesMadeByAnotherProgramRead()
        {
            // The sample files are looked up next to the test assembly.
            var data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            using (var decoder = new ImageFileDecoder())
            {
                // An 8-bit palette BMP of grays 0, 13, 26, ... and a 24-bit PNG of red and blue.
                var gray = decoder.Decode(Path.Combine(data, "gray.bmp"));
                // Pixel i is i*13, from 0 to 247 over 20 pixels; the palette file must come out as
                // Gray8, not Color8.
                AssertSameBitmap(new FpcBitmap(5, 4, FpcPixelFormat.Gray8, Enumerable.Range(0, 20).Select(i => (byte)(i * 13)).ToArray()), gray);

                var color = decoder.Decode(Path.Combine(data, "color.png"));
                // Color8 bytes run B, G, R, A per pixel, so red is 0,0,255,255 and blue is
                // 255,0,0,255; the 24-bit file gains opaque alpha.
                AssertSameBitmap(new FpcBitmap(2, 1, FpcPixelFormat.Color8, new byte[] { 0, 0, 255, 255, 255, 0, 0, 255 }), color);
            }
        }

        [Fact]
        public void StorageAddsUniqueSuffixAndTheFormatsExtension()
        {
            var bitmap = Bitmap(3, 2, FpcPixelFormat.Gray8);
            // With UniqueSuffix the name gains a dash, four, two and two digits, an underscore and
            // nine digits, and the .bmp given gives way to the format's .png.
            var path = new ImageStorage(new[] { ImageFormat.Png })
                .SaveImageToDirectoryWithName(bitmap, null, _directory, "scan.bmp", ImageFormat.Png, ImageStorageOptions.UniqueSuffix);

            Assert.Matches(@"scan-\d{4}-\d{2}-\d{2}_\d{9}\.png$", path);
            using (var decoder = new ImageFileDecoder())
            {
                AssertSameBitmap(bitmap, decoder.Decode(path));
            }
        }

        /// <summary>
        /// Fixed three bytes, so the FpcImageData block can be compared exactly.
        /// </summary>
        private class ImageData : IFpcImageData
        {
            public byte[] ToArray()
            {
                return new byte[] { 1, 2, 3 };
            }
        }

        /// <summary>
        /// Parses the layout FmiContainer.Save writes: a count, then Id, Format, data length and
        /// data for each block. The initializer's reads run in written order, and ToList forces
        /// every block to be read before the reader is disposed, since Select alone is lazy.
        /// </summary>
        private static List<FmiDataBlock> ReadContainer(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                return Enumerable.Range(0, reader.ReadInt32()).Select(i => new FmiDataBlock
                {
                    Id = (FmiDataBlockId)reader.ReadInt32(),
                    Format = (FmiDataBlockFormat)reader.ReadInt32(),
                    Data = reader.ReadBytes(reader.ReadInt32())
                }).ToList();
            }
        }

        [Fact]
        public void StorageWritesFmiContainers()
        {
            var bitmap = Bitmap(3, 2, FpcPixelFormat.Gray8);
            var storage = new ImageStorage(new[] { ImageFormat.Fmi });
            // The JSON text {} as raw data.
            var rawData = new byte[] { (byte)'{', (byte)'}' };

            // Image data plus raw data give three blocks in this order: the image as PNG, the
            // image data, and the JSON.
            var full = ReadContainer(storage.SaveImageToDirectoryWithName(bitmap, new ImageData(), _directory, "full", ImageFormat.Fmi, ImageStorageOptions.None, rawData));
            Assert.Equal(new[] { FmiDataBlockId.ImageGrey, FmiDataBlockId.FpcImageData, FmiDataBlockId.Otp_OpticMirc_RawDataJsonFile }, full.Select(block => block.Id).ToArray());
            Assert.Equal(new[] { FmiDataBlockFormat.Png, FmiDataBlockFormat.FpcImageData, FmiDataBlockFormat.JSON }, full.Select(block => block.Format).ToArray());
            // The first block must decode as PNG to the original bitmap.
            AssertSameBitmap(bitmap, new ImageDecoder().DecodeFromStream(new MemoryStream(full[0].Data), ImageFormat.Png));
            Assert.Equal(new ImageData().ToArray(), full[1].Data);
            Assert.Equal(rawData, full[2].Data);

            // Without image data the bitmap alone is stored, by FmiFileEncoder.
            var plain = ReadContainer(storage.SaveImageToDirectoryWithName(bitmap, null, _directory, "plain.png", ImageFormat.Fmi));
            // Assert.Single fails unless exactly one block exists, and returns it.
            var single = Assert.Single(plain);
            Assert.Equal(FmiDataBlockId.ImageGrey, single.Id);
            Assert.Equal(FmiDataBlockFormat.Png, single.Format);
            AssertSameBitmap(bitmap, new ImageDecoder().DecodeFromStream(new MemoryStream(single.Data), ImageFormat.Png));
        }

        [Fact]
        public void SingleFormatClassesWriteTheirFormatAndRefuseOthers()
        {
            var bitmap = Bitmap(3, 2, FpcPixelFormat.Gray8);
            // PngFileEncoder writes PNG even under a .bmp path, since the file is then decoded as
            // Png.
            var png = new PngFileEncoder().Encode(Path.Combine(_directory, "scan.bmp"), bitmap);
            var csv = new CsvFileEncoder().Encode(_directory, "scan", bitmap);
            // The sub folder does not exist beforehand, and the returned path ends in scan.bir, so
            // the .png given is replaced.
            var bir = new BirFileEncoder().Encode(Path.Combine(_directory, "sub", "scan.png"), bitmap);

            AssertSameBitmap(bitmap, new PngFileDecoder().Decode(png, ImageFormat.Png));
            AssertSameBitmap(bitmap, new CsvFileDecoder().Decode(csv));
            AssertSameBitmap(bitmap, new BirFileDecoder().Decode(bir));
            Assert.EndsWith("scan.bir", bir);
            // A single-format class throws ArgumentOutOfRangeException for any other format, when
            // decoding and when encoding.
            Assert.Throws<ArgumentOutOfRangeException>(() => new PngFileDecoder().Decode(png, ImageFormat.Bmp));
            Assert.Throws<ArgumentOutOfRangeException>(() => new CsvFileEncoder().Encode(bitmap, csv, ImageFormat.Png));
        }
    }
}

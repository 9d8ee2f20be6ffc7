/*
 * Converts one image file from the command line. It decodes the file, prints its size and pixel
 * format, and saves it with ImageStorage into the given directory in the chosen format. It returns
 * 0 on success and 1 on a usage error or any exception.
 */
using System;
using System.IO;
using Imaging.Interop.Desktop.Storage;
using Imaging.Storage;

namespace Imaging.Interop.Desktop.Example
{
    /// <summary>
    /// Reads an image file and saves it into a directory in another format.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            ImageFormat format;
            // Enum.TryParse also accepts numeric text such as 9, so IsDefined rejects numbers that
            // name no format; case is ignored, so png parses as Png.
            if (args.Length != 3 || !Enum.TryParse(args[2], true, out format) || !Enum.IsDefined(typeof(ImageFormat), format))
            {
                Console.Error.WriteLine("Usage: Example <input image file> <output directory> <format: {0}>", string.Join("|", Enum.GetNames(typeof(ImageFormat))));
                return 1;
            }

            try
            {
                using (var decoder = new ImageFileDecoder())
                {
                    var bitmap = decoder.Decode(args[0]);
                    Console.WriteLine("{0} x {1}, {2}", bitmap.Width, bitmap.Height, bitmap.PixelFormat);

                    var storage = new ImageStorage(new ImageFileEncoder().SupportedImageFormats);
                    var path = storage.SaveImageToDirectoryWithName(bitmap, null, args[1], Path.GetFileName(args[0]), format);
                    Console.WriteLine("Written: {0}", path);
                }
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine("Error: {0}", exception.Message);
                return 1;
            }
            return 0;
        }
    }
}

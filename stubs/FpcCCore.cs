// Stand-in for the FpcCCore library, which cannot be had here: a working replacement holding
// only the bitmap, pixel format, colour and image data members that Imaging.Interop.Desktop calls.
using System;
using FpcCCore.Imaging.Interface;

namespace FpcCCore.Imaging
{
    /// <summary>
    /// Pixel layouts of a bitmap.
    /// </summary>
    public enum FpcPixelFormat
    {
        /// <summary>Four bytes a pixel, in the order B, G, R, A.</summary>
        Color8,
        /// <summary>One byte a pixel.</summary>
        Gray8,
        /// <summary>Two bytes a pixel, little-endian.</summary>
        Gray16
    }

    /// <summary>
    /// Extensions for <see cref="FpcPixelFormat"/>.
    /// </summary>
    public static class FpcPixelFormatExtensions
    {
        /// <summary>
        /// Gets the number of bytes one pixel takes.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown for an unknown pixel format.</exception>
        public static int GetBytesPerPixel(this FpcPixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case FpcPixelFormat.Gray8:
                    return 1;
                case FpcPixelFormat.Gray16:
                    return 2;
                case FpcPixelFormat.Color8:
                    return 4;
                default:
                    throw new ArgumentOutOfRangeException("pixelFormat", string.Format("Unknown pixel format {0}.", pixelFormat));
            }
        }
    }

    /// <summary>
    /// A colour as alpha, red, green and blue bytes.
    /// </summary>
    public struct FpcColor
    {
        private FpcColor(byte a, byte r, byte g, byte b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        /// <summary>Alpha.</summary>
        public byte A { get; }
        /// <summary>Red.</summary>
        public byte R { get; }
        /// <summary>Green.</summary>
        public byte G { get; }
        /// <summary>Blue.</summary>
        public byte B { get; }

        /// <summary>
        /// Creates a colour from its four channels.
        /// </summary>
        public static FpcColor FromArgb(byte a, byte r, byte g, byte b)
        {
            return new FpcColor(a, r, g, b);
        }
    }

    /// <summary>
    /// A bitmap whose rows lie one after another with no padding.
    /// </summary>
    public class FpcBitmap : IFpcBitmap
    {
        /// <summary>
        /// Creates a bitmap over the given pixel bytes.
        /// </summary>
        public FpcBitmap(int width, int height, FpcPixelFormat pixelFormat, byte[] pixels)
        {
            Width = width;
            Height = height;
            PixelFormat = pixelFormat;
            Pixels = pixels;
        }

        /// <inheritdoc />
        public int Width { get; }

        /// <inheritdoc />
        public int Height { get; }

        /// <inheritdoc />
        public FpcPixelFormat PixelFormat { get; }

        /// <inheritdoc />
        public byte[] Pixels { get; }

        /// <inheritdoc />
        public int Stride
        {
            get { return Width * PixelFormat.GetBytesPerPixel(); }
        }
    }
}

namespace FpcCCore.Imaging.Interface
{
    /// <summary>
    /// A bitmap: its size, pixel format and pixel bytes.
    /// </summary>
    public interface IFpcBitmap
    {
        /// <summary>Width in pixels.</summary>
        int Width { get; }
        /// <summary>Height in pixels.</summary>
        int Height { get; }
        /// <summary>Layout of each pixel.</summary>
        FpcPixelFormat PixelFormat { get; }
        /// <summary>Pixel bytes, row after row.</summary>
        byte[] Pixels { get; }
        /// <summary>Bytes in one row.</summary>
        int Stride { get; }
    }
}

namespace FpcCCore.Imaging.FpcImageData.Interface
{
    /// <summary>
    /// Image data that the library's caller hands in, stored as bytes.
    /// </summary>
    public interface IFpcImageData
    {
        /// <summary>Serializes the image data.</summary>
        byte[] ToArray();
    }
}

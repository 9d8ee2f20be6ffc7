using System;
using System.Windows.Media;
using FpcCCore.Imaging;
using FpcCCore.Imaging.Interface;
using System.Windows.Media.Imaging;

namespace Imaging.Interop.Desktop
{
    /// <summary>
    /// The (Public) Extension class for desktop applications.
    /// </summary>
    public static class DesktopExtensions
    {
        /// <summary>
        ///    Convert a pixelformat to a WPF PixelFormat.
        /// </summary>
        ///
        /// <exception cref="ArgumentException">    Thrown when <paramref name="pixelFormat"/> is unsupported. </exception>
        ///
        /// <param name="pixelFormat">  The FPC pixelformat.</param>
        ///
        /// <returns>   The translated pixelFormat. </returns>
        public static PixelFormat ToPixelFormat(this FpcPixelFormat pixelFormat)
        {
            switch(pixelFormat)
            {
                // Color8 is handed to WPF as premultiplied 32-bit BGRA. Pixel bytes are copied
                // unchanged, so they are read in that layout.
                case FpcPixelFormat.Color8:
                    return PixelFormats.Pbgra32;
                case FpcPixelFormat.Gray8:
                    return PixelFormats.Gray8;
                // Gray16 maps both ways here, but ToWriteableBitmap accepts only Gray8 and Color8.
                case FpcPixelFormat.Gray16:
                    return PixelFormats.Gray16;
                default:
                    throw new ArgumentException(string.Format("FpcPixelFormat {0} does not map to a PixelFormat.", pixelFormat.ToString()), "pixelFormat");
            }
        }

        /// <summary>
        ///    Convert a WPF PixelFormat to an FpcPixelFormat.
        /// </summary>
        /// <exception cref="ArgumentException">    Thrown when <paramref name="pixelFormat"/> is unsupported. </exception>
        /// <param name="pixelFormat">  The WPF pixel format. </param>
        /// <returns>   The translated pixel format. </returns>
        public static FpcPixelFormat ToFpcPixelFormat(this PixelFormat pixelFormat)
        {
            // Only Pbgra32, Gray8 and Gray16 have a counterpart. Other 32-bit formats such as
            // Bgra32 throw.
            if (pixelFormat == PixelFormats.Pbgra32)
                return FpcPixelFormat.Color8;
            if(pixelFormat == PixelFormats.Gray8)
                return FpcPixelFormat.Gray8;
            if (pixelFormat == PixelFormats.Gray16)
                return FpcPixelFormat.Gray16;

            throw new ArgumentException(string.Format("FpcPixelFormat {0} does not map to a PixelFormat.", pixelFormat.ToString()), "pixelFormat");
        }

        /// <summary>
        ///    Converts a WPF color to an FPC color.
        /// </summary>
        ///
        /// <param name="color">    The WPF color. </param>
        ///
        /// <returns>   The FPC color. </returns>
        public static FpcColor ToFpcColor(this System.Windows.Media.Color color)
        {
            // Channels are copied one to one, so a round trip through ToColor gives back the same
            // values.
            return FpcColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        ///    Converts an FPC color to a WPF color.
        /// </summary>
        ///
        /// <param name="fpcColor"> The fpc color. </param>
        ///
        /// <returns>   The WPF color. </returns>
        public static System.Windows.Media.Color ToColor(this FpcColor fpcColor)
        {
            return System.Windows.Media.Color.FromArgb(fpcColor.A, fpcColor.R, fpcColor.G, fpcColor.B);
        }


        /// <summary>
        ///    Converts a WPF color to an argb value.
        /// </summary>
        ///
        /// <param name="color">    The WPF color. </param>
        ///
        /// <returns>   The integer representation of the color in argb. </returns>
        public static int ToArgb (this System.Windows.Media.Color color)
        {
            return BitConverter.ToInt32(new byte[] {color.B, color.G, color.R, color.A}, 0);
        }

        /// <summary>
        ///    Updates the WriteableBitmap with the values of the FpcBitmap.
        /// </summary>
        /// <remarks>
        ///    Only pixel formats Color8 and Gray8 are supported.
        /// </remarks>
        ///
        /// <exception cref="ArgumentException">    Thrown when <paramref name="fpcBitmap"/> is unsupported. </exception>
        /// <exception cref="ArgumentNullException">
        ///    Thrown when fpcBitmap is null.
        /// </exception>
        ///
        /// <param name="fpcBitmap">        The FpcBitmap with a pixel data source of either Color8 or Gray8. </param>
        /// <param name="writeableBitmap">   [in,out] If non-null, the sink to be populated. </param>
        public static void ToWriteableBitmap(this IFpcBitmap fpcBitmap, ref WriteableBitmap writeableBitmap)
        {
            if(fpcBitmap == null)
                throw new ArgumentNullException("fpcBitmap");

            var width = fpcBitmap.Width;
            var height = fpcBitmap.Height;

            if (fpcBitmap.PixelFormat != FpcPixelFormat.Gray8 && fpcBitmap.PixelFormat != FpcPixelFormat.Color8)
                throw new ArgumentException("Only 8 bpp (gray) or 32 bpp images supported.");

            var requiredPixelFormat = fpcBitmap.PixelFormat.ToPixelFormat();

            // An existing bitmap is reused only when width, height and pixel format all match.
            // Otherwise the caller's reference is replaced by a new bitmap.
            if (writeableBitmap == null || writeableBitmap.PixelWidth != width ||
                writeableBitmap.PixelHeight != height ||
                writeableBitmap.Format != requiredPixelFormat)
            {
                // At 96 DPI one pixel is one device-independent unit, so the bitmap displays at
                // its pixel size.
                writeableBitmap = new WriteableBitmap(width, height, 96.0, 96.0, requiredPixelFormat,
                    null);
            }
           
            // Copies the whole image using the source stride, so Pixels must hold Height rows of
            // Stride bytes. For example, a 640x480 Gray8 image with no padding needs 640 * 480 =
            // 307200 bytes. WriteableBitmap must be used from the thread that owns it.
            writeableBitmap.WritePixels(new System.Windows.Int32Rect(0, 0, width, height), fpcBitmap.Pixels, fpcBitmap.Stride, 0);
        }

        /// <summary>
        /// Extension method for converting FPC native bitmaps to a WPF component
        /// </summary>
        /// <remarks>
        /// Only pixel formats Color8 and Gray8 are supported.
        /// </remarks>
        /// <param name="fpcBitmap">FpcBitmap with a data source of either Color8 or Gray8</param>
        /// <returns>A WriteableBitmap instance</returns>
        public static WriteableBitmap ToWriteableBitmap(this IFpcBitmap fpcBitmap)
        {
            // Starting from null forces a new bitmap on every call. A null fpcBitmap throws
            // ArgumentNullException from the overload.
            WriteableBitmap returnValue = null;
            fpcBitmap.ToWriteableBitmap(ref returnValue);
            return returnValue;
        }

    }
}

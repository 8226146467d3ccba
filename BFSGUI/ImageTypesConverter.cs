using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace BFSGUI
{
    /// <summary>
    /// Methods to covert image types.
    /// </summary>
    public static class ImageTypesConverter
    {
        /// <summary>
        /// Converts a byte[] image buffer what represents an image in a Image type object,
        /// that can be worked with the different image types.
        /// </summary>
        /// <param name="byteArrayIn">The byte[] image buffer.</param>
        /// <returns>The Image in the standard Image type.</returns>
        public static Image ToImage(this byte[] byteArrayIn)
        {
            // The stream is left open because an Image from Image.FromStream needs its stream for
            // the image's whole lifetime.
            MemoryStream ms = new MemoryStream(byteArrayIn);
            return Image.FromStream(ms);
        }

        /// <summary>
        /// Converts a standard Image object (with no WPF capabilities)
        /// into a BitmapImage that can be assigned to a ControlImage (WPF control).
        /// </summary>
        /// <param name="image">The standard image.</param>
        /// <returns>The <see cref="BitmapImage"/>.</returns>
        public static BitmapImage ToBitmapImage(this Image image)
        {
            MemoryStream mem = new MemoryStream();
            // BMP is lossless, so the preview matches the source pixels.
            image.Save(mem, ImageFormat.Bmp);
            // Rewinds to the start; after Save the position is at the end, and BitmapImage would
            // find no data.
            mem.Position = 0;
            
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.StreamSource = mem;
            bitmap.EndInit();
            return bitmap;

        }

        /// <summary>
        /// Converts a standard Image to a byte[] image buffer (for storing purposes).
        /// </summary>
        /// <param name="imageIn"></param>
        /// <returns></returns>
        public static byte[] ToByteArray(this Image imageIn)
        {
            // Copying into a new Bitmap lets any Image, including one tied to a file or stream, be
            // saved. The BMP output is uncompressed, so its length grows with width times height.
            using (var bitmap = new Bitmap(imageIn))
            {
                MemoryStream ms = new MemoryStream();
                bitmap.Save(ms, ImageFormat.Bmp);
                byte[] ret = ms.ToArray();
                ms.Dispose();
                return ret;
            }
        }

    }
}

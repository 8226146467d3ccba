using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;

namespace BFSGUI
{
    /// <summary>
    /// Represents a UserControl for the Facial picture capture page.
    /// </summary>
    public partial class FacialPictureCapture : UserControl
    {
        /// <summary>
        /// Null until a file is loaded. Submit then sends no facial image.
        /// </summary>
        Bitmap lastCapturedImage;
        /// <summary>
        /// Initializes a new instance of <see cref="FacialPictureCapture"/>.
        /// </summary>
        public FacialPictureCapture()
        {
            InitializeComponent();
            lastCapturedImage = null;
        }

        /// <summary>
        /// Converts an input Bitmap image to a JPG image in memoty;
        /// </summary>
        /// <param name="image"> Input Bitmap image.</param>
        /// <returns>The converted image.</returns>
        private Bitmap ConvertToJPEG(Bitmap image)
        {
            Bitmap bitmapResult;
            using (MemoryStream streamBitmap = new MemoryStream())
            {
                image.Save(streamBitmap, System.Drawing.Imaging.ImageFormat.Jpeg);
                bitmapResult = new Bitmap(streamBitmap);
            }

            return bitmapResult;
        }

        /// <summary>
        /// Checks if the facial image size is smaller than 2MB
        /// </summary>
        /// <returns>True if the image size is less than 2MB False otherwise.</returns>
        private bool CheckFileSize()
        {
            return (ImageTypesConverter.ToByteArray(lastCapturedImage).Length < 2097152);
        }

        /// <summary>
        /// Opens a jpg file and loads it to the ImagenControl UI.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event's parameters.</param>
        private void btLoadFromFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".jpg"; // Default file extension
            dialog.Filter = "Image Files (*.jpeg, *.png, *.bmp )|*.jpeg;*.jpg;*.bmp"; // Filter files by extension
            bool? result = dialog.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                // Open document
                string fileName = dialog.FileName;
                // A Bitmap built from a path keeps that file open and locked for as long as the
                // Bitmap lives, so the one loaded before is disposed.
                if (lastCapturedImage != null)
                    lastCapturedImage.Dispose();
                lastCapturedImage = new Bitmap(fileName);
                // The preview is a BMP re-encoding of the loaded image, not the file itself.
                pbFacePicture.Source = ImageTypesConverter.ToBitmapImage(lastCapturedImage);
            }
        }

        /// <summary>
        /// Stores the Facial image in memory and processes the submit operation.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event's parameters.</param>
        private void btSubmit_Click(object sender, RoutedEventArgs e)
        {
            // The photo is optional. Submit runs whether or not an image was loaded.
            if (lastCapturedImage != null)
            {
                // The buffer is BMP-encoded, so its size follows the pixel dimensions rather than
                // the size of the loaded file.
                byte[] imageBuffer = ImageTypesConverter.ToByteArray(lastCapturedImage);
                ((MainWindow)App.Current.MainWindow).SetFacialImage(imageBuffer);
            }

            ((MainWindow)App.Current.MainWindow).Submit();
        }

        /// <summary>
        /// Navigates to the shared page instance, so fingers already captured stay as they were.
        /// </summary>
        private void btPrevious_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)App.Current.MainWindow).SetPage(PagesNavigation.FingerprintsCapture);
        }
    }
}

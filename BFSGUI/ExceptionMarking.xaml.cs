using System.Windows;
using System.Windows.Controls;

namespace BFSGUI
{
    /// <summary>
    /// Represents a window where the user can select a finger excepcion.
    /// </summary>
    public partial class ExceptionMarking : Window
    {
        /// <summary>
        /// The page that opened this dialog. It receives the chosen exception.
        /// </summary>
        private BFSGUI.FingerprintsCapture fpcapture;
        private AlmeRa.FingerException exception;
        /// <summary>
        /// Initializes a new instance of <see cref="ExceptionMarking"/>.
        /// </summary>
        /// <param name="fc"> The reference to the window that launches this one. </param>
        public ExceptionMarking(FingerprintsCapture fc)
        {
            InitializeComponent();
            fpcapture = fc;
        }

        /// <summary>
        /// Set radiobuttons states according to the exception type.
        /// </summary>
        private void SetRadioButton()
        {
            rbNone.IsChecked = (exception == AlmeRa.FingerException.NONE) ? true : false;
            rbAmputaded.IsChecked = (exception == AlmeRa.FingerException.AMPUTADED) ? true : false;
            rbScar.IsChecked = (exception == AlmeRa.FingerException.SCAR) ? true : false;
            rbBadQuality.IsChecked = (exception == AlmeRa.FingerException.BAD_FINGER) ? true : false;
            rbUnavailable.IsChecked = (exception == AlmeRa.FingerException.UNAVAILABLE) ? true : false;
        }

        /// <summary>
        /// Set the selected exception type in the corresponding <see cref="FingerprintsCapture"/> window, according to the radiobutton selected.
        /// </summary>
        private void btException_Click(object sender, RoutedEventArgs e)
        {
            // If no option is checked, exception keeps its previous value, which for a new window
            // is the enum's default.
            if (rbNone.IsChecked == true)
            {
                exception = AlmeRa.FingerException.NONE;
            }
            else if (rbAmputaded.IsChecked == true)
            {
                exception = AlmeRa.FingerException.AMPUTADED;
            }
            else if (rbScar.IsChecked == true)
            {
                exception = AlmeRa.FingerException.SCAR;
            }
            else if (rbBadQuality.IsChecked == true)
            {
                exception = AlmeRa.FingerException.BAD_FINGER;
            }
            else if (rbUnavailable.IsChecked == true)
            {
                exception = AlmeRa.FingerException.UNAVAILABLE;
            }

            // The page acts on the choice before this window closes. The caller's ShowDialog
            // returns only after Close.
            fpcapture.SetException(exception);
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Sized as a fraction of the work area. A 1920 x 1040 work area gives 900 x about
            // 505.5.
            this.Width = System.Windows.SystemParameters.WorkArea.Width * 0.46875;
            this.Height = System.Windows.SystemParameters.WorkArea.Height * 0.4861;
        }

    }
}

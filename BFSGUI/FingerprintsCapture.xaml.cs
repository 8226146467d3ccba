using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using BFSGUI.Properties;
using AlmeRa;
using SelectableHandsControl;

namespace BFSGUI
{
    /// <summary>
    /// Represents a UserControl for the Fingerprints capture page.
    /// </summary>
    public partial class FingerprintsCapture : UserControl
    {
        /// <summary>
        /// Backs ManualModeOn. The default of false means capture starts in the automatic,
        /// sequential mode.
        /// </summary>
        public static readonly DependencyProperty _manualModeOnProperty = DependencyProperty.Register(
           "ManualModeOn",
           typeof(bool), typeof(FingerprintsCapture),
           new FrameworkPropertyMetadata(false));

        
        /// <summary>
        /// Set by SetMandatoryFingers. It is null before that, and both
        /// NextFingerForAutomaticCaptureProcess and CheckIfMandatoriesAreCaptured need it set.
        /// </summary>
        private List<AlmeRa.FINGERID> mandatoryFingers;
        /// <summary>
        /// Shown in the attempts label only; this class does not stop capturing when it is reached.
        /// </summary>
        private int numberOfAttempts;
        /// <summary>
        /// One-based attempt counter for the current finger. It is reset to 1 for each new finger
        /// and incremented for each intermediate image.
        /// </summary>
        private int currentCapture;
        /// <summary>
        /// Position in mandatoryFingers of the next finger for automatic mode.
        /// </summary>
        private int currentFingerIndex;


        /// <summary>
        /// Gets or sets Indicates if the manual mode is on. 
        /// Mandatory fingers are captured sequentially if this property is set to false.
        /// </summary>
        /// <returns>true if the manual mode is on and false otherwise.</returns>
        public bool ManualModeOn
        {
            get
            {
                return (bool)GetValue(_manualModeOnProperty);
            }

            set
            {
                SetValue(_manualModeOnProperty, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="FingerprintsCapture"/>.
        /// </summary>
        public FingerprintsCapture()
        {
            InitializeComponent();
            Hands.OnFingerClick += Hands_OnFingerClick;
            currentFingerIndex = 0;
            currentCapture = 1;
        }

        /// <summary>
        /// Indicates the next finger to catpure if the Automatic capture process is on.
        /// </summary>
        private void NextFingerForAutomaticCaptureProcess()
        {
            // The index must be below mandatoryFingers.Count; otherwise List<T> throws
            // ArgumentOutOfRangeException.
            var finger = mandatoryFingers[currentFingerIndex];
            // Invoke runs the body synchronously on the UI thread, and inline when already on it.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The two FINGERID enums are converted by underlying value, so their numbering
                // must match.
                Hands.SelectedFinger = (SelectableHands.FINGERID)finger;
                StartCaptureOnFinger(finger);
            });
        }

        /// <summary>
        /// Clears the Fingerscapture page UI.
        /// </summary>
        private void ClearCaptureInfo()
        {
            pbFingerprint.Source = new BitmapImage(new Uri("Icons/FingerprintPlaceHolder.png", UriKind.Relative));
            lbFlowInstruction.Content = "Select a finger to start capturing";
            rcFP.Visibility = System.Windows.Visibility.Hidden;
            lbFP.Visibility = System.Windows.Visibility.Hidden;
            lbAttempts.Content = "";
            brdAttempts.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Updates the label in the Fingerscapture page that indicates the current fingerprint capture attempt and the max number of attempts.
        /// </summary>
        private void UpdateNumberOfAttemptsLabel()
        {
            // For example, the second try with three allowed reads "2 of 3".
            lbAttempts.Content = string.Format("{0} of {1}", currentCapture, numberOfAttempts);
        }

        /// <summary>
        /// Executes all the code pertaining to the process that occurs when
        /// the user initiates capture of the finger.
        /// </summary>
        /// <param name="fingerID">
        /// The <see cref="AlmeRa.FINGERID"/> value corresponding
        /// to the finger the user wants to capture.
        /// </param>
        private void StartCaptureOnFinger(AlmeRa.FINGERID fingerID)
        {
            ClearCaptureInfo();
            // Finger selection stays off while a capture runs. ClearUIAfterCaptureFinished,
            // btManual_Click and btException_Click turn it back on.
            Hands.IsClickOnFingersEnabled = false;
            btManual.Visibility = System.Windows.Visibility.Visible;
            btException.Visibility = System.Windows.Visibility.Visible;
            fpAnimation.Visibility = System.Windows.Visibility.Visible;
            SetInstructionsLabelText(fingerID);
            ShowRectangleMessage(fingerID, false);
            // Reset before the label update so it reads "1 of N" for the new finger.
            currentCapture = 1;
            UpdateNumberOfAttemptsLabel();
            ((MainWindow)App.Current.MainWindow).StartCaptureOnFinger(fingerID);
        }

        /// <summary>
        /// Event handler for the <see cref="SelectableHands.OnFingerClick"/> event.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event's parameters.</param>
        private void Hands_OnFingerClick(object sender, SelectableHands.FingerEventsArg e)
        {
            if (e.IsCaptured)
            {
                // A reclick on an already captured finger is treated as a request from the
                // user to re-capture that specific finger.

                var result = MessageBox.Show("Recapture finger? Previous information will be erased.",
                    "Question", MessageBoxButton.YesNo);

                // Answering No leaves the finger and its data unchanged.
                if (result == MessageBoxResult.Yes)
                {
                    StartCaptureOnFinger((FINGERID)e.FingerID);
                }
            }
            else
            {
                StartCaptureOnFinger((FINGERID)e.FingerID);
            }
        }

        /// <summary>
        /// Sets the instruction text given a finger ID.
        /// </summary>
        /// <param name="fingerID">The ID of the finger.</param>
        private void SetInstructionsLabelText(AlmeRa.FINGERID fingerID)
        {
            
            string part1 = "Place your ";
            string part2 = AlmeRa.EnumHelper.GetEnumDescription(fingerID);
            string part3 = " on the scanner";
            TextBlock textBlock = new TextBlock();
            textBlock.Inlines.Add(new Run(part1));
            textBlock.Inlines.Add(new Bold(new Run(part2)));
            textBlock.Inlines.Add(new Run(part3));
            lbFlowInstruction.Content = textBlock;
        }

        private void SetupQualityBorderColor(AlmeRa.FingerQuality quality)
        {
        }

        /// <summary>
        /// Verifies if the mandatory fingers are captured.
        /// </summary>
        /// <returns><b>true</b> if the mandatories are captured; <b>false</b> otherwiser></returns>
        private bool CheckIfMandatoriesAreCaptured()
        {
            // Returns true for an empty mandatory list.
            var captured = Hands.CapturedFingers;

            foreach (var finger in mandatoryFingers)
            {
                if (!captured.Contains((SelectableHands.FINGERID)finger))
                {
                    return false;
                }
            }

            return true;

        }

        /// <summary>
        /// Defines the actions to be performed to befine the fingerprint capture process is finished.
        /// </summary>
        /// <param name="fingerCaptured">
        /// A <see cref="FINGERID"/> value indicating the finger which captured finished.
        /// </param>
        private void ProcessFingerCaptureFinished(FINGERID fingerCaptured)
        {
            // The finger is marked first so that the check below counts it.
            Hands.SetFingerAsCaptured((SelectableHands.FINGERID)fingerCaptured);
            ClearUIAfterCaptureFinished();

            if (CheckIfMandatoriesAreCaptured())
            {
                btSubmit.IsEnabled = true;
                // Once every mandatory finger is in, later captures are chosen by the operator
                // instead of following the sequence.
                ManualModeOn = true;
                Hands.SelectedFinger = SelectableHands.FINGERID.UNKNOWN;
            }
            else
            {
                // Advances on every finished finger while mandatory fingers remain, in either
                // mode.
                currentFingerIndex++;

                if (!ManualModeOn)
                {
                    NextFingerForAutomaticCaptureProcess();
                }
                else
                {
                    Hands.SelectedFinger = SelectableHands.FINGERID.UNKNOWN;
                }
            }
        }

        /// <summary>
        /// Displays status according the informatio given.
        /// </summary>
        /// <param name="status">Indicate the current capture process status. </param>
        private void ShowStatusMessage(AlmeRa.ProcessStatus status)
        {
            rcFP.Visibility = System.Windows.Visibility.Visible;
            lbFP.Visibility = System.Windows.Visibility.Visible;
            brdAttempts.Visibility = System.Windows.Visibility.Visible;
            switch (status)
            {
                case AlmeRa.ProcessStatus.PROCESSING_IMAGE:
                    lbFP.Text = "Processing... Remove your finger";
                    break;
            }
        }

        /// <summary>
        /// Displays and initializes status of the rectangle message that indicates the client which finger needs to be captured.
        /// </summary>
        /// <param name="fingerID">The ID of the finger to be captures.</param>
        /// <param name="repeat">True if the same finger must be placed again.</param>
        private void ShowRectangleMessage(AlmeRa.FINGERID fingerID, bool repeat)
        {
            rcFP.Visibility = System.Windows.Visibility.Visible;
            lbFP.Visibility = System.Windows.Visibility.Visible;
            brdAttempts.Visibility = System.Windows.Visibility.Visible;
            if (repeat)
            {
                lbFP.Text = "Place same finger again";
                UpdateNumberOfAttemptsLabel();
                return;
            }
            lbFP.Text = "Place your " + AlmeRa.EnumHelper.GetEnumDescription(fingerID);
        }

        /// <summary>
        /// Method called when an image is captured asynchronously.
        /// </summary>
        /// <param name="quality">The fingerprint image quality, given as a <see cref="AlmeRa.FingerQuality"/> instance.</param>
        /// <param name="status">Current status of the process, True if the capture finished, False if the capture process is just beginning.</param>
        /// <param name="imageBuffer">The fingerprint image buffer.</param>
        public void ImageCaptured(AlmeRa.FingerQuality quality, Boolean status, byte[] imageBuffer)
        {
            ((MainWindow)App.Current.MainWindow).Dispatcher.Invoke(() =>
            {
                pbFingerprint.Source = ImageTypesConverter.ToBitmapImage(ImageTypesConverter.ToImage(imageBuffer));
                // Relies on the enum order. With status true, values up to SUFFICIENT accept
                // the finger and higher values are handled like a Manual press. With status false,
                // the image is an intermediate one and counts as another attempt.
                if (status == true && quality <= AlmeRa.FingerQuality.SUFFICIENT)
                {
                    ProcessFingerCaptureFinished((FINGERID)Hands.SelectedFinger);
                }
                else if (status == true && quality > AlmeRa.FingerQuality.SUFFICIENT)
                {
                    // Raising Click runs btManual_Click just as a press would: the capture is
                    // cancelled and manual mode is turned on.
                    btManual.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                }
                else
                {
                    currentCapture++;
                    // The finger argument is not read when repeat is true.
                    ShowRectangleMessage(FINGERID.UNKNOWN, true);
                }
            });

        }

        /// <summary>
        /// The method called when a finger has already been captured with a different FingerID.
        /// </summary>
        /// <param name="fingerDuplicated">The duplicated finger's ID.</param>
        public void DuplicatedFingersDetected(AlmeRa.FINGERID fingerDuplicated)
        {
            MessageBox.Show("Finger already captured as: " + EnumHelper.GetEnumDescription(fingerDuplicated));
            ((MainWindow)App.Current.MainWindow).Dispatcher.Invoke(() =>
            {
                // Manual mode makes the operator choose the next finger instead of the sequence
                // moving on.
                ManualModeOn = true;
                ClearUIAfterCaptureFinished();
                Hands.SelectedFinger = SelectableHands.FINGERID.UNKNOWN;
            });
        }

        /// <summary>
        /// Indicates the current processing status.
        /// </summary>
        /// <param name="status">The fingerprint image quality, given as a <see cref="AlmeRa.ProcessStatus"/> instance.</param>
        public void UpdateStatus(AlmeRa.ProcessStatus status)
        {
            ShowStatusMessage(status);
        }

        /// <summary>
        /// Clears the UI after capturing a finger.
        /// </summary>
        private void ClearUIAfterCaptureFinished()
        {
            Hands.IsClickOnFingersEnabled = true;
            btManual.Visibility = System.Windows.Visibility.Hidden;
            btException.Visibility = System.Windows.Visibility.Hidden;
            fpAnimation.Visibility = System.Windows.Visibility.Hidden;
            ClearCaptureInfo();
        }

        /// <summary>
        /// Sets the manadory fingers that must be captured.
        /// </summary>
        /// <param name="mandatoryFingers">The reference to the list of mandatory fingers.</param>
        public void SetMandatoryFingers(List<AlmeRa.FINGERID> mandatoryFingers)
        {
            this.mandatoryFingers = mandatoryFingers;
            List<SelectableHands.FINGERID> fingers = new List<SelectableHands.FINGERID>();
            foreach (AlmeRa.FINGERID id in mandatoryFingers)
            {
                fingers.Add((SelectableHands.FINGERID)id);
            }
            Hands.MandatoryFingers = fingers;
            // With an empty list no automatic capture starts, and the operator picks fingers by
            // hand.
            if (fingers.Count > 0)
            {
                NextFingerForAutomaticCaptureProcess();
            }
        }

        /// <summary>
        /// Set the maximum number of capture attempts.
        /// </summary>
        /// <param name="numberOfAttempts">The maximum number of attempts allowed.</param>
        public void SetNumberOfAttempts(int numberOfAttempts)
        {
            this.numberOfAttempts = numberOfAttempts;
            UpdateNumberOfAttemptsLabel();
        }

        /// <summary>
        /// Stores the fingerprint image in memory and processes the submit operation.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event's parameters.</param>
        private void btSubmit_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)App.Current.MainWindow).Submit();
        }

        /// <summary>
        /// Closes the current transaction without creating a new person.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event's parameters.</param>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)App.Current.MainWindow).Close();
        }

        /// <summary>
        /// Start the manualmode and cancels the current capturing process.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event's parameters.</param>
        private void btManual_Click(object sender, RoutedEventArgs e)
        {
            Hands.IsClickOnFingersEnabled = true;
            Hands.SelectedFinger = SelectableHands.FINGERID.UNKNOWN;
            lbFlowInstruction.Content = "Select a finger to start capturing";
            btManual.Visibility = System.Windows.Visibility.Hidden;
            btException.Visibility = System.Windows.Visibility.Hidden;
            ((MainWindow)App.Current.MainWindow).CancelCurrentFingerprintCapture();
            ManualModeOn = true;
        }
        
        /// <summary>
        /// Sets the corresponding exception on the selected finger; an converts its status in a non-captured-finger.
        /// </summary>
        /// <param name="fingerException">The exception type for the selected finger</param>
        public void SetException(FingerException fingerException)
        {
            FINGERID currentFinger = (FINGERID)Hands.SelectedFinger;
            // Any real exception records it and counts the finger as finished, which can enable
            // Submit. NONE returns the finger to the uncaptured state and deletes its data.
            if (fingerException != FingerException.NONE)
            {
                ((MainWindow)App.Current.MainWindow).SetException(currentFinger, fingerException);
                ProcessFingerCaptureFinished(currentFinger);
            }
            else
            {
                Hands.RemoveFingerFromCapturedState((SelectableHands.FINGERID)currentFinger);
                // Submit is re-evaluated because removing a mandatory finger can make the set
                // incomplete again.
                btSubmit.IsEnabled = CheckIfMandatoriesAreCaptured();
                Hands.SelectedFinger = SelectableHands.FINGERID.UNKNOWN;
                ((MainWindow)App.Current.MainWindow).DeleteFinger(currentFinger);
            }
        }

        /// <summary>
        /// Opens the ExceptionMarking window to allow the client to set a finger as a finger with an existing exception.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event's parameters.</param>
        private void btException_Click(object sender, RoutedEventArgs e)
        {
            // The running capture is cancelled before the dialog opens. ShowDialog blocks until it
            // closes, and SetException runs only if Accept was pressed.
            Hands.IsClickOnFingersEnabled = true;
            ((MainWindow)App.Current.MainWindow).CancelCurrentFingerprintCapture();
            ManualModeOn = true;
            ExceptionMarking exMark = new ExceptionMarking(this);

            exMark.ShowDialog();
        }

        
        private void FingerprintsCaptureUC_Loaded(object sender, RoutedEventArgs e)
        {
            // A 1920 x 1040 work area gives 1200 x about 674.
            this.Width = System.Windows.SystemParameters.WorkArea.Width * 0.625;
            this.Height = System.Windows.SystemParameters.WorkArea.Height * 0.648;
        }
    }
}

/*
 * Hosts the capture or search page and acts as the duplex client of the pipe service, so page
 * actions are forwarded as service calls and service callbacks come back here to be routed to the
 * active page. The constructor must run first, since it creates the shared client with this window
 * as callback target. Closing through Submit sends Process and skips the cancel path; any other
 * close sends CancelOperation and then Process.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BFSGUI.BFSPIPEServiceReference;
using System.ServiceModel;
using AlmeRa;

namespace BFSGUI
{
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public partial class MainWindow : Window, IBFSClientPIPECallback
    {
        /// <summary>
        /// Static, so it is shared by every instance of this window; each new instance replaces it
        /// with a client bound to itself.
        /// </summary>
        static JALVIBEXClientPIPEClient pipeClient;

        CorePerson person;

        /// <summary>
        /// Set only by Submit, so Window_Closing can tell a finished submission from a
        /// user-initiated close.
        /// </summary>
        bool closedByAplication;
        bool _isSearch = false;
        bool debug = false;

        #region Constructors

        /// <summary>
        /// A default timeout of 0 makes the search page show no countdown; numberOfAttempts is
        /// passed only to the capture page.
        /// </summary>
        public MainWindow(bool isSearch = false, int timeout = 0, int numberOfAttempts = 3)
        {
            this.InitializeComponent();
            try
            {
                this._isSearch = isSearch;
                // Cria o Bridge com o Client PIPE
                pipeClient = new JALVIBEXClientPIPEClient(new InstanceContext(this));
                closedByAplication = false;
                if (!isSearch)
                {
                    // Sized from the work area, e.g. a 1920 by 1040 work area gives a 1200 by
                    // about 674 window.
                    this.Width = SystemParameters.WorkArea.Width * 0.625;
                    this.Height = SystemParameters.WorkArea.Height * 0.648;
                    this.person = new CorePerson();
                    SetPage(PagesNavigation.FingerprintsCapture);
                    // This is a blocking service call; if the service cannot be reached, the
                    // exception lands in the catch below, after the capture page has already been
                    // shown.
                    PagesNavigation.FingerprintsCapture.SetMandatoryFingers(pipeClient.GetMandatoryFingers().ToList());
                    PagesNavigation.FingerprintsCapture.SetNumberOfAttempts(numberOfAttempts);
                }
                else
                {
                    this.Width = SystemParameters.PrimaryScreenWidth * 0.293;
                    this.Height = SystemParameters.PrimaryScreenHeight * 0.374;
                    PagesNavigation.Timeout = timeout;
                    SetPage(PagesNavigation.SearchWindow);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and shown, but the window is still created.
                LogEventViewer.WriteToUranusLog("Exception while creating MainWindow: " + ex.ToString(), false);
                MessageBox.Show(ex.ToString());
            }
        }

        #endregion Constructors

        #region Public Functions

        public void SetPage(UserControl page)
        {
            this.cntControl.Content = page;
        }

        #endregion Public Functions

        #region JALVIBEXClientPIPEClient

        /// <summary>
        /// Process is sent before Close, and the flag set in between makes Window_Closing skip its
        /// cancel and Process calls.
        /// </summary>
        public void Submit()
        {
            // After submit finished, terminate this client
            pipeClient.Process();
            closedByAplication = true;
            this.Close();
        }

        public void SetDemographicData(DemographicData demographicData)
        {
        }

        public void SetFacialImage(byte[] facialImage)
        {
        }                

        public void StartCaptureOnFinger(FINGERID fingerID)
        {
            pipeClient.StartCapture(fingerID);
        }

        public void CancelCurrentFingerprintCapture()
        {
            pipeClient.StopCapture();
        }

        public void SetException(FINGERID fingerID, FingerException fingerException)
        {
            pipeClient.SetException(fingerID, fingerException);
        }

        public void DeleteFinger(FINGERID fingerID)
        {
            pipeClient.DeleteFinger(fingerID);
        }

        #endregion JALVIBEXClientPIPEClient
        

        #region IBFSClientPIPECallback
        public void ImageCaptured(FingerQuality quality, bool status, byte[] imageBuffer)
        {
            PagesNavigation.FingerprintsCapture.ImageCaptured(quality, status, imageBuffer);
        }

        public void DuplicatedFingersDetected(FINGERID fingerDuplicated)
        {
            PagesNavigation.FingerprintsCapture.DuplicatedFingersDetected(fingerDuplicated);
        }
        #endregion IBFSClientPIPECallback

        #region Window Events
        /// <summary>
        /// When the flag is false, the service gets CancelOperation and then Process; errors are
        /// only logged, so closing is never blocked.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!closedByAplication)
            {
                try
                {
                    if (debug)
                        LogEventViewer.WriteToUranusLog("calling CancelOperation..", false);
                    pipeClient.CancelOperation();
                    // Both calls are one-way, so this 50 ms pause only spaces their sending and
                    // does not wait for the cancel to complete.
                    System.Threading.Thread.Sleep(50);
                    if (debug)
                        LogEventViewer.WriteToUranusLog("calling Process..", false);
                    pipeClient.Process();
                }
                catch (Exception ex)
                {
                    LogEventViewer.WriteToUranusLog("Exception while closing GUI: " + ex.ToString(), false);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Queued on the dispatcher, so it runs after the Loaded handler has returned.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                AppWindows.ShowOnTop(this);
            }));
        }

        #endregion

        /// <summary>
        /// Routed by the mode chosen in the constructor; the search page only reacts to
        /// PROCESSING_IMAGE.
        /// </summary>
        public void UpdateStatus(ProcessStatus status)
        {
            if (this._isSearch)
                PagesNavigation.SearchWindow.UpdateStatus(status);
            else
                PagesNavigation.FingerprintsCapture.UpdateStatus(status);

        }
    }
   
}

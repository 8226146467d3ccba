/*
 * Shows the search prompt and an optional countdown, and closes the main window when the close
 * button is clicked. The countdown runs on a System.Timers.Timer that ticks every second and
 * updates the label through its dispatcher. MainWindow passes service status updates in through
 * UpdateStatus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Timer = System.Timers.Timer;
using System.Timers;
using AlmeRa;

namespace BFSGUI
{
    /// <summary>
    /// Interaction logic for SearchWindow.xaml
    /// </summary>
    public partial class SearchWindow : UserControl
    {

        /// <summary>
        /// Seconds remaining, set from timeout and decremented once per tick.
        /// </summary>
        private int timeLeft;
        private Timer timer;

        public SearchWindow(int timeout)
        {
            InitializeComponent();
            this.Width = SystemParameters.PrimaryScreenWidth * 0.293;
            this.Height = SystemParameters.PrimaryScreenHeight * 0.374;

            // A timeout of zero or less starts no timer and leaves the label empty.
            if(timeout > 0)
            {
                this.timeLeft = timeout;
                this.timer = new Timer(1000);
                this.timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                this.timer.Start();
                this.lbTimeout.Content = String.Format("{0} seconds left",timeout);
            }
            else
            {
                this.lbTimeout.Content = "";
            }
        }
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // For example, with a timeout of 3 the ticks show 2, 1 and 0, and the timer stops on
            // the tick that reaches 0.
            this.timeLeft--;
            if (this.timeLeft <= 0)
                this.timer.Stop();
            // Elapsed fires on a pool thread, so the label is updated through its dispatcher.
            this.lbTimeout.Dispatcher.Invoke(new Action(() =>
            {
                this.lbTimeout.Content = String.Format("{0} seconds left", this.timeLeft);
            }));
        }

        /// <summary>
        /// Closing the main window triggers its Closing handler, which sends the cancel to the
        /// service.
        /// </summary>
        private void btCloseSearch_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).Close();
        }
        #region Controls Methods

        /// <summary>
        /// Only PROCESSING_IMAGE changes the prompt; every other status leaves the current text
        /// as it is.
        /// </summary>
        private void ShowStatusMessage(ProcessStatus status)
        {
            switch (status)
            {
                case ProcessStatus.PROCESSING_IMAGE:
                    this.lbPlaceFinger.Content = "Processing... Remove your finger";
                    break;
            }
        }

        #endregion

        #region Public Functions

        public void UpdateStatus(ProcessStatus status)
        {
            ShowStatusMessage(status);
        }
        #endregion
    }
}

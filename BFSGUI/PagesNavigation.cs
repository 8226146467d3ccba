/*
 * Lazily creates and caches one instance of each page control and of the search window in static
 * fields. Every caller moving between pages gets the same object, so whatever a page holds stays
 * in place when the user switches away and back. Each getter builds its object on first read and
 * returns the cached one after that.
 */
using System.Windows.Controls;

namespace BFSGUI
{
    /// <summary>
    /// Handles the Instanciation to every UI page for the whole Session.
    /// </summary>
    public static class PagesNavigation
    {

        /// <summary>
        /// Null until FingerprintsCapture is first read, then kept for the life of the process,
        /// since nothing here resets it.
        /// </summary>
        private static FingerprintsCapture _fingerprintsCapture;
        /// <summary>
        /// Gets a singleton instance of <see cref="FingerprintsCapture"/>.
        /// </summary>
        public static FingerprintsCapture FingerprintsCapture
        {
            get
            {
                if (_fingerprintsCapture == null)
                {
                    _fingerprintsCapture = new FingerprintsCapture();
                }
                return _fingerprintsCapture;
            }
        }


        private static DemographicInformationCapture _demographicInformationCapture;
        /// <summary>
        /// Gets a singleton instance of <see cref="DemographicInformationCapture"/>.
        /// </summary>
        public static DemographicInformationCapture DemographicInformationCapture
        {
            get
            {
                if (_demographicInformationCapture == null)
                {
                    _demographicInformationCapture = new DemographicInformationCapture();
                }
                return _demographicInformationCapture;
            }
        }


        private static FacialPictureCapture _facialPictureCapture;
        /// <summary>
        /// Gets a singleton instance of <see cref="FacialPictureCapture"/>.
        /// </summary>
        public static FacialPictureCapture FacialPictureCapture
        {
            get
            {
                if (_facialPictureCapture == null)
                {
                    _facialPictureCapture = new FacialPictureCapture();
                }
                return _facialPictureCapture;
            }
        }

        private static SearchWindow _searchWindow;
        /// <summary>
        /// Timeout is read only when SearchWindow is first built, so it has to be set before that
        /// first access. Later changes do not reach the window that is already cached.
        /// </summary>
        public static int Timeout { get; set; }

        public static SearchWindow SearchWindow
        {
            get
            {
                if (_searchWindow == null)
                {
                    _searchWindow = new SearchWindow(Timeout);
                }
                return _searchWindow;
            }
        }
    }
}

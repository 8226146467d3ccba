using System;
using System.Runtime.Serialization;

namespace AlmeRa
{
    [DataContract]
    public class SearchConfiguration
    {
        private int timeout;

        [DataMember]
        public bool ShowGUI { get; set; }

        [DataMember]
        public int Timeout
        {
            get { return timeout; }
            set {
                // Values above 999 become 0, which the constructor doc says means no timeout; 1000
                // gives 0. Negative values are kept.
                if (value > 999)
                    timeout = 0;
                else
                    timeout = value;
            }
        }

        /// <summary>
        /// Default Constructor for normal use
        /// </summary>
        public SearchConfiguration()
        {
            // Defaults: GUI shown, 30-second timeout.
            this.ShowGUI = true;
            this.Timeout = 30;
        }

        /// <summary>
        /// Constructor with search parameters.
        /// </summary>
        /// <param name="showGUI">Shows the GUI if true.</param>
        /// <param name="timeout">Timeout in seconds before search finishes. Number should have at most 3 digits. Search will never timeout if 0.</param>
        public SearchConfiguration(Boolean showGUI, int timeout)
        {
            this.ShowGUI = showGUI;
            this.Timeout = timeout;
        }
    }
}

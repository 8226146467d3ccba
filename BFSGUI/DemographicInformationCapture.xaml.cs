using System.Windows.Controls;

namespace BFSGUI
{
    /// <summary>
    /// Represents a UserControl for the Demographic information capture page.
    /// </summary>
    public partial class DemographicInformationCapture : UserControl
    {
        /// <summary>
        /// Initializes a new instance of <see cref="DemographicInformationCapture"/>.
        /// </summary>
        public DemographicInformationCapture()
        {
            InitializeComponent();
        }
    }
}

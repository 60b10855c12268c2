/*
 * Shows the PDF at a local path under the given title.
 */
using Xamarin.Forms;

namespace CSCompanion
{
    public partial class CSPdfViewerPage : ContentPage
    {
        public CSPdfViewerPage(string localPath, string title)
        {
            Title = title;

            InitializeComponent();
            pdfView.LocalPath = localPath;
        }
    }
}

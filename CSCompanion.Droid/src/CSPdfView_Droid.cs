/*
 * Shows a local PDF inside a WebView. It loads the pdf.js viewer page bundled in the app assets
 * and passes the file's URL in the file query parameter.
 */
using System;
using System.IO;
using Android.Content;
using Java.Net;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CSCompanion.CSPdfView), typeof(CSCompanion.Droid.CSPdfView_Droid))]

namespace CSCompanion.Droid
{
    public class CSPdfView_Droid : WebViewRenderer
    {
        public CSPdfView_Droid(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var customWebView = e.NewElement as CSPdfView;

                // Nothing is loaded when LocalPath is empty or names no existing file.
                if(!String.IsNullOrEmpty(customWebView.LocalPath) && File.Exists(customWebView.LocalPath))
                {
                    URL uri = new Java.IO.File(customWebView.LocalPath).ToURI().ToURL();
                    // The viewer page itself runs from a file URL, and this setting lets it fetch
                    // the PDF from another file location.
                    Control.Settings.AllowUniversalAccessFromFileURLs = true;
                    Control.LoadUrl(String.Format("file:///android_asset/pdfjs/web/viewer.html?file={0}", uri));
                }
            }
        }
    }
}

/*
 * Web view carrying a bindable LocalPath string, empty by default and two-way; its
 * property-changed callback has an empty body.
 */
using Xamarin.Forms;

namespace CSCompanion
{
    public class CSPdfView : WebView
    {
        public string LocalPath
        {
            get { return (string)GetValue(LocalPathProperty); }
            set { SetValue(LocalPathProperty, value); }
        }

        public static readonly BindableProperty LocalPathProperty =
            BindableProperty.Create("LocalPath", typeof(string), typeof(CSPdfView), string.Empty,
                BindingMode.TwoWay, null, null, (b, oldValue, newValue) =>
                {
                }, null, null);
    }
}

/*
 * Shows a web page at the given address under the given title; Browser is set after
 * InitializeComponent creates it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using CSCore;

namespace CSCompanion
{
	public partial class WebViewPage : ContentPage
    {
        VMWebView _vmWebView;

        public WebViewPage (Uri uri, string title)
		{
			Title = title;
            _vmWebView = new VMWebView();
            InitializeComponent ();
			Browser.Source = uri;
			BindingContext=_vmWebView;
		}
	}
}

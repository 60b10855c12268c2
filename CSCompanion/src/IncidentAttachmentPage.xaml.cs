/*
 * Shows one document attachment and opens its content. On appearing, the page subscribes for the
 * attachment's file path from DocumentManager and for the facility user list. It then requests
 * both, sending the document's Raw value with "GetAttachment". The returned path replaces FilePath
 * on the shared view model, and the users go to ApplyContactUser. Images open in a WebViewPage
 * when tapped. OnViewPdf chooses the viewer by platform.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TeltaLor.Documents.Models.ViewModels;
using CSCore;

namespace CSCompanion
{
	public partial class IncidentAttachmentPage : ContentPage
	{
		/// <summary>
		/// Shared by the binding, the result handlers and the viewers, and FilePath is overwritten
		/// when the attachment result arrives.
		/// </summary>
		VMDocument _vmDocuemnt;
		TapGestureRecognizer tapGestureRecognizer;

		public IncidentAttachmentPage(VMDocument docuemnt)
		{
			_vmDocuemnt = docuemnt;
			InitializeComponent ();
			BindingContext = _vmDocuemnt;
			// IsImage is read once, at construction, so only image documents get the tap handler.
			if (_vmDocuemnt.IsImage)
			{
				tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.NumberOfTapsRequired = 1;
				tapGestureRecognizer.Tapped += (sender, e) => OpenImage();
				imageView.GestureRecognizers.Add(tapGestureRecognizer);
			}

		}

		void OpenImage()
		{
			// The Uri constructor throws when FilePath is null or not an absolute URI, for example
			// before the attachment result has set it.
			var uri = new Uri(_vmDocuemnt.FilePath);
			Navigation.PushAsync(new WebViewPage(uri, _vmDocuemnt.Title));
		}

		void OnViewPdf(object sender, EventArgs e)
		{
			// iOS shows the file in a WebViewPage and Android uses CSPdfViewerPage; any other
			// platform matches no case and nothing opens.
			switch (Device.RuntimePlatform)
			{
				case Device.iOS:
					var myPage = new WebViewPage(new Uri(_vmDocuemnt.FilePath), _vmDocuemnt.Title);
					Navigation.PushAsync(myPage);
					break;
				case Device.Android:
					var axmlPage = new CSPdfViewerPage(_vmDocuemnt.FilePath, _vmDocuemnt.Title);
					Navigation.PushAsync(axmlPage);
					break;
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<DocumentManager, string> (
				this, "SuccessfulGetAttachmentResults");
			MessagingCenter.Unsubscribe<FacilityUserManager, System.Collections.Generic.List<FacilityUser>> (
				this, "SuccessfulFacilityUsersResult");
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Both subscriptions are made before the requests below are sent, so quick replies are
			// not lost.
			SubscribeToGetAttachmentResults();
			SubscribeToFacilityUserManagerResult();
			MessagingCenter.Send(new DefaultMessagingCenterSender(), 
				"GetAttachment", _vmDocuemnt.Raw);
			MessagingCenter.Send(new DefaultMessagingCenterSender(), "RequestFacilityUsers");
		}

		void SubscribeToFacilityUserManagerResult()
		{
			MessagingCenter.Subscribe<FacilityUserManager, System.Collections.Generic.List<FacilityUser>>(
				this, "SuccessfulFacilityUsersResult", (sender, users) =>
				{
					_vmDocuemnt.ApplyContactUser(users);
				});
		}

		void SubscribeToGetAttachmentResults()
		{
			MessagingCenter.Subscribe<DocumentManager, string>(
				this, "SuccessfulGetAttachmentResults", (sender, filePath) =>
				{
					_vmDocuemnt.FilePath = filePath;
				});
		} 


	}
}

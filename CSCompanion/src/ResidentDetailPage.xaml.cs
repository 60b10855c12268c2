/*
 * Shows one resident's detail, reloads it through the resident manager on appearing, and leads to
 * the chart notes and tasks pages. When the view model allows photo submission, tapping the photo
 * takes a picture, which is resized, applied to the view model, removed from the device and sent
 * for upload. The view model's IsBusy flag guards both flows: a load is only requested while it is
 * clear, and the photo flow sets it, then clears it on cancellation or on either upload result. A
 * successful upload closes the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Media;
using Plugin.Media.Abstractions;

using CSCore;
using CSCompanion.Extensions;

namespace CSCompanion
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ResidentDetailPage : ContentPage
	{
		VMResidentDetail _vmResidentDetail;
		TapGestureRecognizer tapGestureRecognizer;

		public ResidentDetailPage(VMResidentDetail theResident)
		{
			_vmResidentDetail = theResident;
			// Without photo permission the recognizer stays null and is never attached to the
			// photo.
			if (_vmResidentDetail.UserCanSubmitPhoto)
			{
				tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.NumberOfTapsRequired = 1;
				tapGestureRecognizer.Tapped += (sender, e) =>
				{
					TakePhoto();
				};
			}
			InitializeComponent();
			BindingContext = _vmResidentDetail;
		}

		void OnChartNotesClicked(object sender, EventArgs e)
		{
			Navigation.PushAsync(new ChartNotesPage(_vmResidentDetail.Raw));
		}

		void OnTasksClicked(object sender, EventArgs e)
		{
			Navigation.PushAsync(new PatientTasksPage(_vmResidentDetail.Raw));
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<ResidentManager, ResidentDetail>(this, "SuccessfulResidentResult");
			MessagingCenter.Unsubscribe<ResidentManager>(this, "UnsuccessfulResidentResult");
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// A busy view model skips both the subscription and the request, so appearing again
			// mid-load sends no duplicate.
			if (!_vmResidentDetail.IsBusy)
			{
				_vmResidentDetail.IsBusy = true;
				SubscribeToResidentResult();
				MessagingCenter.Send(new DefaultMessagingCenterSender(), "GetResident", _vmResidentDetail.Raw.PatientGuid);
			}
		}

		async void TakePhoto()
		{
			await CrossMedia.Current.Initialize ();
			if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported) 
			{
				await this.DisplayAlert (AlertResources.Application_Title, AlertResources.No_Permission_Camera, AlertResources.Label_Ok);
				return;
			}

			_vmResidentDetail.IsBusy = true;

			// Each capture gets a fresh GUID as its file name, so no two captures share a name.
			var file = await CrossMedia.Current.TakePhotoAsync (new StoreCameraMediaOptions {
				Name = string.Format("{0}.jpg", Guid.NewGuid()),
				Directory = "TeltaLorPhotos"
			});

			// A null file means no photo was returned; busy is cleared and nothing is sent.
			if (file != null)
			{			
				var cam = DependencyService.Get<CSCore.ICSCamera>();
				var bytes = cam.ResizeImage(file);
				_vmResidentDetail.ApplyNewPhoto(bytes);
				// The resized bytes are already held by the view model, so the captured file is
				// deleted before the upload is sent.
				cam.DeletePhotos(file.Path);
				// Result handlers are subscribed before the upload message goes out.
				SubscribeToUpdatePhotoResult();
				MessagingCenter.Send(new DefaultMessagingCenterSender(), "UpdateResidentPhoto", _vmResidentDetail.Raw);
			}
			else
			{
				_vmResidentDetail.IsBusy = false;				
			}
		}

		void SubscribeToResidentResult()
		{
			MessagingCenter.Subscribe<ResidentManager, ResidentDetail>(this, "SuccessfulResidentResult", (sender, arg) =>
			 {
				Device.BeginInvokeOnMainThread(() =>
				 {
					_vmResidentDetail.ApplyResidentDetail(arg);
					// The recognizer is attached once, however often the detail is reloaded, so one
					// tap takes one photo.
					if (tapGestureRecognizer != null && !residentPhoto.GestureRecognizers.Contains(tapGestureRecognizer))
						residentPhoto.GestureRecognizers.Add(tapGestureRecognizer);
				});
			}); 
		
			MessagingCenter.Subscribe<ResidentManager>(this, "UnsuccessfulResidentResult", (sender) =>
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						// A failed load closes the page, which was pushed on the navigation stack.
						this.SafePopAsync(false);
					});
				});
		}

		void SubscribeToUpdatePhotoResult()
		{
			// An earlier upload's subscriptions go first, so each result is handled once.
			MessagingCenter.Unsubscribe<ResidentManager>(this, "UpdateResidentPhotoResultOk");
			MessagingCenter.Unsubscribe<ResidentManager>(this, "UpdateResidentPhotoResultNotOk");
			MessagingCenter.Subscribe<ResidentManager>(this, "UpdateResidentPhotoResultOk", (sender) =>
			{
				Device.BeginInvokeOnMainThread(async () =>
	    		{
					_vmResidentDetail.IsBusy = false;
					await this.SafePopAsync(false);
				});
			});

			MessagingCenter.Subscribe<ResidentManager>(this, "UpdateResidentPhotoResultNotOk", (sender) =>
			{
				Device.BeginInvokeOnMainThread(() => 
				{								
					_vmResidentDetail.IsBusy = false;
				});
			});
		}
	}
}

/*
 * Lists residents, opens a ResidentDetailPage for a tapped one, and reloads the list both on
 * appearing and on pull-to-refresh through the list's RefreshCommand. Each reload sets the
 * refreshing flag and sends a request to the resident manager. Successful results are applied to
 * the view model on the main thread, and both result subscriptions are dropped on disappearing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CSCore;

namespace CSCompanion
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ResidentsPage : ContentPage
	{
		VMResidents _vmResidents;

		public ResidentsPage()
		{
			_vmResidents = new VMResidents();
			InitializeComponent();
			BindingContext = _vmResidents;
			listViewResidents.ItemTapped += (object sender, ItemTappedEventArgs e) =>
			{
				// The tapped item is passed on as is, so the detail page shares this list's view
				// model object.
				var resident = (VMResidentDetail)e.Item;
				Navigation.PushAsync(new ResidentDetailPage(resident));
			};
			listViewResidents.RefreshCommand = new Command(Refresh);
		}


		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<ResidentManager, System.Collections.Generic.List<ResidentSummary>>(this, "SuccessfulResidentsResult");
			MessagingCenter.Unsubscribe<ResidentManager>(this, "UnsuccessfulResidentsResult");
		}


		protected override void OnAppearing()
		{
			base.OnAppearing();
			SubscribeToResidentsResult();
			// Subscriptions come first so the reply to this request is handled.
			Refresh();
		}


		void Refresh()
		{
			_vmResidents.IsRefreshing = true;
			MessagingCenter.Send(new DefaultMessagingCenterSender(), "GetResidents");
		}


		void SubscribeToResidentsResult()
		{
			MessagingCenter.Subscribe<ResidentManager, System.Collections.Generic.List<ResidentSummary>>(this, "SuccessfulResidentsResult", (sender, residents) =>
			{
				Device.BeginInvokeOnMainThread(() =>
				 {
					_vmResidents.ApplyResidentSummaryToViewModelList(residents);
				});
			});

			// On failure the refresh indicator is stopped on the main thread and the app is asked
			// to show the main page.
			MessagingCenter.Subscribe<ResidentManager>(this, "UnsuccessfulResidentsResult", (sender) =>
			{
				Device.BeginInvokeOnMainThread(() => _vmResidents.IsRefreshing = false);
				MessagingCenter.Send(new DefaultMessagingCenterSender(), "ShowMainPage");
			});
		}
	}
}

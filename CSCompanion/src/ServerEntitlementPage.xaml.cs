/*
 * Presented modally, it lists server environments; tapping one sends its name in a
 * ChangeCurrentEnvironment message and closes the page, while Cancel closes it without sending
 * anything.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CSCore;

namespace CSCompanion
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ServerEntitlementPage : ContentPage
	{
		VMServerEntitlements _vmServerEntitlements;

		public ServerEntitlementPage()
		{
			// The view model is built with a reference to this page.
			_vmServerEntitlements = new VMServerEntitlements(this);
			InitializeComponent();
			BindingContext = _vmServerEntitlements;
			listViewEnvironments.ItemTapped += (object sender, ItemTappedEventArgs e) =>
			{
				MessagingCenter.Send(new DefaultMessagingCenterSender(), "ChangeCurrentEnvironment", ((VMServerEntitlement)e.Item).Name);
				Navigation.PopModalAsync();
			};
		}

		void OnCancelButtonClicked(object sender, EventArgs e)
		{
			Navigation.PopModalAsync();
		}
	}
}

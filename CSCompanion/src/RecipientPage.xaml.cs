/*
 * Lets the user pick message recipients and hands the selection back by message. On appearing it
 * subscribes for the manager's recipient list and then requests it. Tapping a row toggles that
 * recipient, Select All marks every one, and Apply sends the selected ones and pops the page. The
 * recipient-list subscription is dropped on disappearing.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CSCore;
using CSCompanion.Extensions;

namespace CSCompanion
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class RecipientPage : ContentPage
	{
		VMMessageRecipients _vmRecipients;

		/// <summary>
		/// The toolbar item labelled "Apply" sends the selection and closes the page.
		/// </summary>
		public RecipientPage ()
		{
			var selectAllItem = new ToolbarItem ("Select All", "", OnSelectAll, ToolbarItemOrder.Primary);
			ToolbarItems.Add (selectAllItem);
			var applyItem = new ToolbarItem ("Apply", "", OnApply, ToolbarItemOrder.Primary);
			ToolbarItems.Add (applyItem);
			_vmRecipients = new VMMessageRecipients ();
			InitializeComponent ();
			BindingContext = _vmRecipients;
			// Each tap flips the tapped recipient's selection, so tapping twice leaves it as it
			// was.
			listViewRecipients.ItemTapped += (object sender, ItemTappedEventArgs e) => 
			{
				var recipient = (VMMessageRecipient)e.Item;
				recipient.ToogleSelected ();
			};
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<MessageManager, List<MessageRecipient>>(this, "SuccessfulMessageRecipientResult");
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			SubscribeToMessageRecipientResult ();
			MessagingCenter.Send (new DefaultMessagingCenterSender (), "RequestMessageRecipient");
		}

		async void OnApply()
		{
			// The sender type is RecipientPage, so a listener must subscribe with that type and a
			// List<VMMessageRecipient> argument to receive the selection.
			MessagingCenter.Send<RecipientPage, List<VMMessageRecipient>>(this, "MessageRecipientList", _vmRecipients.GetSelectedRecipients () );
			await this.SafePopAsync(false);
		}

		void OnSelectAll()
		{
			_vmRecipients.MarkAllRecipientsAsSelected ();
		}

		/// <summary>
		/// The recipient list arrives on the manager's thread and is applied on the main thread.
		/// </summary>
		void SubscribeToMessageRecipientResult ()
		{
			MessagingCenter.Subscribe<MessageManager, List<MessageRecipient>> (this, "SuccessfulMessageRecipientResult", (sender, recipients) => 
			{
				Device.BeginInvokeOnMainThread(() => _vmRecipients.PrepareMessagesForDisplay (recipients));
			});
		}
	}
}

/*
 * Lists the documents attached to one incident and lets the user open, add or delete them. Each
 * appearance sets IsRefreshing, subscribes to DocumentManager's list result and sends
 * "RequestDocuments" with the incident id and reference type "Incident"; the list is applied on
 * the main thread. A delete asks for confirmation, subscribes once for the delete result and sends
 * "DeleteDocument". On success that handler removes itself and requests the list again.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TeltaLor.Documents.Models.ViewModels;
using CSCore;

namespace CSCompanion
{
	public partial class IncidentAttachmentsPage : ContentPage
	{
        private VMIncidentAttachments _vmAttachments;
        /// <summary>
        /// Passed to the view model and to DocumentAddPage so new documents use the same reference
        /// type.
        /// </summary>
        private DocumentReferenceType _refType;
        private Guid _incidentId;
        private string _backButtonTitle;

		public IncidentAttachmentsPage(string backButtonTitle, Guid incidentId, DocumentReferenceType docRefType)
		{
            _backButtonTitle = backButtonTitle;
            _incidentId = incidentId;
            _refType = docRefType;
            _vmAttachments = new VMIncidentAttachments(_refType);
			InitializeComponent();
            BindingContext = _vmAttachments;
			NavigationPage.SetBackButtonTitle(this, _backButtonTitle);
            listViewAttachments.ItemTapped += (sender, e) =>
            {
                // The cast throws InvalidCastException if a list item is not a VMDocument.
                var doc = (VMDocument)e.Item;
                Navigation.PushAsync(new IncidentAttachmentPage(doc));                
            };
		}

		void OnAdd(object sender, System.EventArgs args)
		{ 
			// The button is disabled before the permission check, so when UserCanAdd is false it
			// stays disabled until the page appears again.
			addButton.IsEnabled = false; 
            if (_vmAttachments.UserCanAdd)
            {
                Navigation.PushAsync(new DocumentAddPage(_refType, _incidentId));
            }
		}

        async void OnDelete(object sender, System.EventArgs args)
		{
            var mi = (MenuItem)sender;
            // CommandParameter must hold a boxed Guid, or the unboxing cast throws.
            Guid id = (Guid)mi.CommandParameter;
            DocumentReference attach = _vmAttachments.GetDocumentDetail(id);
            // For a document titled "Report", the prompt reads "Are you sure you want to remove
            // Report document".
            string title = "Are you sure you want to remove " + attach.Title + " document";
            var result = await DisplayAlert(AlertResources.Application_Title,
                                            title,
                                            "Yes",
                                            "No");
            // Choosing "No" sends nothing and leaves the list unchanged.
            if (result) {
				// The page subscribes before sending, so the delete result can start the list
				// refresh.
				SubscribeToSuccessfulDeleteDocuemtRequest();
                MessagingCenter.Send(new DefaultMessagingCenterSender(), "DeleteDocument", id);
            }
        }

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<DocumentManager, DocumentLists> (
				this, "SuccessfulRequestDocumentsResults");
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The add button is re-enabled on every return, including the return from
			// DocumentAddPage.
			addButton.IsEnabled = true;
			_vmAttachments.IsRefreshing = true;
			SubscribeToSuccessfulDocuemtsRequest();
			var data = new DocumentFormData
			{
				ReferenceId = _incidentId,
				ReferenceType = "Incident"
			};
			MessagingCenter.Send(new DefaultMessagingCenterSender(),
								 "RequestDocuments",
								 data);
		}

		void SubscribeToSuccessfulDocuemtsRequest()
		{
			MessagingCenter.Subscribe<DocumentManager, DocumentLists> (this, 
				"SuccessfulRequestDocumentsResults", (sender, docList) => 
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						// Runs on the main thread because it changes the bound list.
						_vmAttachments.ApplyIncidentDocumentsToViewModelList(docList.DocumentReferences);
					});
				});
		}
		void SubscribeToSuccessfulDeleteDocuemtRequest()
		{
			MessagingCenter.Subscribe<DocumentManager> (this, 
				"SuccessfulDeleteDocumentResults", (sender) => 
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						// One result per delete: the next delete subscribes again.
						MessagingCenter.Unsubscribe<DocumentManager> (this, "SuccessfulDeleteDocumentResults");
						//request updated doc list
						_vmAttachments.IsRefreshing = true;
						// A new list request follows each successful delete, so the removed
						// document disappears from the list.
						SubscribeToSuccessfulDocuemtsRequest();
						var data = new DocumentFormData
						{
							ReferenceId = _incidentId,
							ReferenceType = "Incident"
						};
						MessagingCenter.Send(new DefaultMessagingCenterSender(),
										 "RequestDocuments",
										 data);
					});
				});
		}
	}
}

/*
 * Lists the organization's incidents and opens one when tapped. Each appearance subscribes to
 * IncidentManager's list result and broadcasts a request, and the result is applied on the main
 * thread. Adding an incident subscribes to the edit page's "ShowIncident" message, which stores
 * the new id. When the next list arrives, the incident with that id is pushed if present, and the
 * stored id is cleared either way.
 */
using System;
using System.Linq;
using TeltaLor.Incidents.Models.ViewModels;
using CSCore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CSCompanion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrganizationIncidentsPage : ContentPage
    {
        VMOrganizationIncidents _vmIncidents;
		/// <summary>
		/// Null means no incident is waiting to be opened after a list refresh.
		/// </summary>
		Guid? _showThisIncident;

		public OrganizationIncidentsPage()
		{
			_showThisIncident = null;
            _vmIncidents = new VMOrganizationIncidents();
            InitializeComponent();
            BindingContext = _vmIncidents;

            listViewIncidents.ItemTapped += (sender, e) =>
            {
                Navigation.PushAsync(new IncidentPage((VMIncident)e.Item));
            };
        }

        void OnAddButtonClicked(object sender, EventArgs args)
        {
			// The button stays disabled until OnAppearing runs again after the editor closes.
			addButton.IsEnabled = false;

			// Listen for incident edit response to show the incident.
			SubscribeToShowIncident();

			// New incidents start with the status "In Progress".
			var viewModel = new VMIncidentEdit(new Incident { Status = "In Progress" }, IncidentState.New);
            Navigation.PushAsync(new IncidentEditPage(viewModel));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Only the list subscription is removed here; "ShowIncident" must stay active while
            // the editor covers this page, because that is when it arrives.
            MessagingCenter.Unsubscribe<IncidentManager, System.Collections.Generic.List<Incident>>(this, "SuccessfulOrganizationIncidentsResults");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
			addButton.IsEnabled = true;
			SubscribeToIncidentManagerResult();

			Refresh();
        }

		private void Refresh()
		{
			_vmIncidents.IsRefreshing = true;

			MessagingCenter.Send(new DefaultMessagingCenterSender(), "RequestOrganizationIncidents");
		}

        #region MessageCenter setup
        private void SubscribeToIncidentManagerResult()
        {
            MessagingCenter.Subscribe<IncidentManager, System.Collections.Generic.List<Incident>>(this, "SuccessfulOrganizationIncidentsResults", (sender, incidents) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    _vmIncidents.ApplyIncidentsToViewModelList(incidents);

					// For example, if the editor sends id G, G is stored; the list request made on
					// return brings back the incidents, and if one has Id G its page is pushed. If
					// G is absent, the id is still cleared, so it is never retried.
					if (_showThisIncident.HasValue)
					{
						var vmIncident = _vmIncidents.Incidents.Where(i => i.TheIncident.Id == _showThisIncident).FirstOrDefault();
						if (vmIncident != null)
							Navigation.PushAsync(new IncidentPage(vmIncident));
						_showThisIncident = null;
					}
				});
			});
        }

		private void SubscribeToShowIncident()
		{
			// An earlier Add's subscription goes first, so each new incident is handled once.
			MessagingCenter.Unsubscribe<IncidentEditPage, Guid>(this, "ShowIncident");
			MessagingCenter.Subscribe<IncidentEditPage, Guid>(this, "ShowIncident", (sender, incidentId) =>
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					// Both writing and reading the pending id happen on the main thread, so the
					// two handlers never run at the same time.
					_showThisIncident = incidentId;
				});
			});
		}
        #endregion
    }
}

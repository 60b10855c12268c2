/*
 * Shows one incident patient contact read-only and coordinates editing with the edit page through
 * MessagingCenter. Editing subscribes to the edit page's success message, then pushes the edit
 * page. After a successful update the edit page sets EditIndicator, pops itself and sends that
 * message, which makes this page pop too. OnAppearing uses EditIndicator to decide whether the
 * subscription survives the reappearance caused by the edit page's pop.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TeltaLor.Incidents.Models;
using TeltaLor.Incidents.Models.ViewModels;
using TeltaLor.Incidents.Models.Domain;
using TeltaLor.ChartNotes.Models.Domain;
using TeltaLor.Documents.Models.ViewModels;
using TeltaLor.Contacts.Models.Domain;
using Plugin.Media;
using Plugin.Media.Abstractions;
using CSCompanion.Extensions;
using CSCore;

namespace CSCompanion
{
    public partial class IncidentPatientPersonContactedPage : ContentPage
    {
        private string _backButtonTitle;
        VMIncidentPatientPersonContacted _vmPersonContacted;
        IncidentPatientDetail _incidentPatientDetail;

        /// <summary>
        /// Set to true by the edit page just before it pops after a successful update; while true,
        /// OnAppearing leaves the edit subscription in place.
        /// </summary>
        public bool EditIndicator { get; set; }

        /// <summary>
        /// Read-only view of one contact; editing opens IncidentPatientPersonContactedEditPage with
        /// this page as parent.
        /// </summary>
        public IncidentPatientPersonContactedPage (string backButtonTitle, IncidentPatientDetail ipd, IncidentPatientContact ipc)
		{
            _backButtonTitle = backButtonTitle;
            _vmPersonContacted = new VMIncidentPatientPersonContacted(ipc);
            _incidentPatientDetail = ipd;

            // The resident's name comes from the incident detail, not from the contact record.
            _vmPersonContacted.ResidentsName = _incidentPatientDetail.ResidentInfo.FullName;

			InitializeComponent ();

            BindingContext = _vmPersonContacted;
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reappearing without a completed edit, such as after backing out of the edit page,
            // drops the pending subscription so it cannot fire later.
            if (!EditIndicator)
            {
                UnsubsribeToEditPage();
            }
        }

        void OnEditClicked(object sender, EventArgs e)
        {
            // Built in Edit state so the edit page's save takes its update path and keeps the
            // stored contact when the user picks none.
            VMIncidentPatientPersonContactedEdit viewModel = new VMIncidentPatientPersonContactedEdit
            (
                personContacted: _vmPersonContacted.Raw,
                state: IncidentState.Edit
            );

            // Subscribed before pushing so the edit page's success message, sent after it pops,
            // reaches this page.
            SubscribeToEditPersonContactedResult();

            Navigation.PushAsync(new IncidentPatientPersonContactedEditPage(_backButtonTitle, _incidentPatientDetail, viewModel, this));
        }

        private void SubscribeToEditPersonContactedResult()
        {
            MessagingCenter.Subscribe<IncidentPatientPersonContactedEditPage>(this, "SuccessfulUpdatePersonContactedToIncidentResult", (sender) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Unsubscribing before the pop means a repeated success message cannot pop a
                    // further page.
                    UnsubsribeToEditPage();

                    await this.SafePopAsync(false);
                });
            });
        }

        private void UnsubsribeToEditPage()
        {
            MessagingCenter.Unsubscribe <IncidentPatientPersonContactedEditPage>(this, "SuccessfulUpdatePersonContactedToIncidentResult");
        }
    }
}

/*
 * Lists the organization's patient tasks and opens a task page when one is tapped. Each appearance
 * subscribes to PatientTaskManager's result and broadcasts a request. Returned tasks are applied
 * to the view model on the main thread. The subscription is removed on disappearing, so the list
 * is updated only while visible.
 */
using System;
using System.Collections.Generic;
using CSCore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CSCompanion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrganizationPatientTasksPage : ContentPage
    {
        VMOrganizationPatientTasks _vmOrgPatientTasks;

        public OrganizationPatientTasksPage()
        {
            _vmOrgPatientTasks = new VMOrganizationPatientTasks();
            InitializeComponent();
            BindingContext = _vmOrgPatientTasks;

            listViewPatientTasks.ItemTapped += (sender, e) =>
            {
                // Items are cast to the base VMPatientTaskBase, so any list item that derives from
                // it can open a task page.
                var patientTask = (VMPatientTaskBase)e.Item;
                Navigation.PushAsync(new PatientTaskPage(patientTask));
            };

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The sender and argument types must match those in the Subscribe call exactly, or
            // MessagingCenter removes nothing.
            MessagingCenter.Unsubscribe<PatientTaskManager, System.Collections.Generic.List<TeltaLor.PatientTasks.Models.ViewModels.OrganizationPatientTask>>(this, "PatientTasksResultForOrganization");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing before the request is sent means the reply is not missed.
            SubscribeToPatientTaskManagerResult();
            _vmOrgPatientTasks.IsRefreshing = true;

            MessagingCenter.Send(new DefaultMessagingCenterSender(), "RequestPatientTasksForOrganization");
        }

        #region MessageCenter setup
        private void SubscribeToPatientTaskManagerResult()
        {
            MessagingCenter.Subscribe<PatientTaskManager, System.Collections.Generic.List<TeltaLor.PatientTasks.Models.ViewModels.OrganizationPatientTask>>(this, "PatientTasksResultForOrganization", (sender, arg) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    _vmOrgPatientTasks.ApplyPatientTasksToViewModelList(arg);
                });
            });
        }
        #endregion
    }
}

/*
 * Lists a resident's patient tasks and opens a PatientTaskPage for a tapped one. Each appearance
 * subscribes for the manager's task list and then sends a request carrying the resident's Id, with
 * the view model's refreshing flag set. The list reply is applied on the main thread, and the
 * subscription is dropped on disappearing.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CSCompanion;
using CSCore;

namespace CSCompanion
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class PatientTasksPage : ContentPage
	{
		VMPatientTasks _vmPatientTasks;
		ResidentDetail _resident;

		public PatientTasksPage (ResidentDetail residentDetail)
		{
			_resident = residentDetail;
			_vmPatientTasks = new VMPatientTasks();
			// Names read "Last, First", e.g. LastName "Doe" and FirstName "Jane" give "Doe, Jane";
			// the tap handler builds the same string for the task page.
			_vmPatientTasks.ResidentsName = _resident.LastName + ", " + _resident.FirstName;
			InitializeComponent ();
			BindingContext = _vmPatientTasks;
			listViewPatientTasks.ItemTapped += (object sender, ItemTappedEventArgs e) => 
			{
				// Items are cast to VMPatientTask, so the list must hold only that type.
				var patientTask = (VMPatientTask)e.Item;
				var residentsName = _resident.LastName + ", " + _resident.FirstName;
				Navigation.PushAsync(new PatientTaskPage(patientTask, residentsName));
			};
		}


		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<PatientTaskManager, System.Collections.Generic.List<TeltaLor.PatientTasks.Models.ViewModels.PatientTask>>(this, "PatientTasksResultForPatient");
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			SubscribeToPatientTaskManagerResult ();
			Refresh ();
		}

		void Refresh ()
		{
			_vmPatientTasks.IsRefreshing = true;
			MessagingCenter.Send (new DefaultMessagingCenterSender (), "RequestPatientTasksForPatient", _resident.Id);
		}


		void SubscribeToPatientTaskManagerResult ()
		{
			MessagingCenter.Subscribe<PatientTaskManager, System.Collections.Generic.List<TeltaLor.PatientTasks.Models.ViewModels.PatientTask>> (this, "PatientTasksResultForPatient", (sender, arg) => 
			{
				Device.BeginInvokeOnMainThread(() => 
				{
					_vmPatientTasks.ApplyPatientTasksToViewModelList (arg);
				});
			});
		}
	}
}

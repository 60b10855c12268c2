/*
 * Shows one patient task, bound to the view model passed in, and completes it through messages to
 * the task manager. Each appearance subscribes for PRN result codes and then requests them, and
 * each disappearance drops that subscription and the completion-result one. Completing stamps the
 * task's raw record with the local clock time, sends it, and closes the page when the manager
 * reports the result.
 */
using System;
using CSCore;
using CSCompanion.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CSCompanion
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PatientTaskPage : ContentPage
	{
		VMPatientTaskBase _vmPatientTask;

		/// <summary>
		/// Used when the caller knows the resident; the name is written onto the view model before
		/// it becomes the binding context.
		/// </summary>
		public PatientTaskPage(VMPatientTaskBase patientTask, string residentName)
		{
			_vmPatientTask = patientTask;
			_vmPatientTask.ResidentsName = residentName;
			FinishInitialization();
		}


		public PatientTaskPage(VMPatientTaskBase patientTask)
		{
			_vmPatientTask = patientTask;
			FinishInitialization();
		}

		private void FinishInitialization()
		{
			InitializeComponent();
			BindingContext = _vmPatientTask;
		}

		void OnComplete(object sender, EventArgs e)
		{
			// A PRN follow-up can't be completed until results are entered: a null or empty
			// CompletedResults shows an alert and leaves the page open.
			if (_vmPatientTask.IsPRNFollowup)
			{
				if (string.IsNullOrEmpty(_vmPatientTask.CompletedResults))
				{
					DisplayAlert(AlertResources.Application_Title, AlertResources.No_Results_PatientTask, AlertResources.Label_Ok);
					return;
				}
				CompletePatientTask();
				return;
			}
			CompletePatientTask();
		}


		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<PatientTaskManager>(this, "PatientTaskCompleteResult");
			MessagingCenter.Unsubscribe<PatientTaskManager, System.Collections.Generic.List<TeltaLor.PatientTasks.Models.ViewModels.PRNResult>>(this, "RequestPRNResultCodes");
		}


		protected override void OnAppearing()
		{
			base.OnAppearing();
			SubscribeToPatientTaskManagerResult();
			MessagingCenter.Send(new DefaultMessagingCenterSender(), "RequestPRNResultCodes");
		}

		private void CompletePatientTask()
		{
			// The handler is registered before the task is sent, so a reply raised while the
			// message is handled is still received; it pops the page on the main thread.
			MessagingCenter.Subscribe<PatientTaskManager>(this, "PatientTaskCompleteResult", (sender) =>
			 {
				Device.BeginInvokeOnMainThread(async () =>
				 {
				 	await this.SafePopAsync(false);
				});
			 });
			_vmPatientTask.Raw.CompletedDateTime = App.clockService.Clock.GetLocalDateTime();
			MessagingCenter.Send(new DefaultMessagingCenterSender(), "CompletePatientTask", _vmPatientTask.Raw);
		}

		private void SubscribeToPatientTaskManagerResult()
		{
			MessagingCenter.Subscribe<PatientTaskManager, System.Collections.Generic.List<TeltaLor.PatientTasks.Models.ViewModels.PRNResult>>(this, "RequestPRNResultCodes", (sender, arg) =>
			 {
				Device.BeginInvokeOnMainThread(() =>
				 {
				 	_vmPatientTask.ApplyPRNResultCodesToViewModel(arg);
				});
			 });
		}
	}
}

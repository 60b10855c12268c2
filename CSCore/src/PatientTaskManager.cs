/*
 * Serves the resident task screens over MessagingCenter. Each request topic is forwarded to the
 * patient tasks service obtained from the TeltaLor client, and the answer goes back as a result
 * topic. On failure, the raw exception is sent on "InternalException" rather than wrapped in a
 * CSException. The organization-wide fetch also works out the resident tasks menu badge from the
 * open tasks, narrowed to the cached cart when one is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TeltaLor.PatientTasks;
using TeltaLor.PatientTasks.Extensions;
using TeltaLor.PatientTasks.Models.ViewModels;
using Xamarin.Forms;

namespace CSCore
{
	public class PatientTaskManager : BaseEntityManager
	{
		public PatientTaskManager()
		{
			InitializeMessageCenterSubscriptions();
		}

		private async Task RequestPatientTasksForOrganization()
		{
			try
			{
				List<OrganizationPatientTask> tasks = await (await GetPatientTaskService()).GetPatientTasksForOrgaization();
				MessagingCenter.Send(this, "PatientTasksResultForOrganization", tasks);

				// Only the tasks that are not complete count toward the badge.
				var openTasks = tasks?.Where(pt => !pt.IsComplete).ToList();
				// A null task list gives a count of 0, which also skips the cart filter below.
				int bubbleCount = openTasks != null ? openTasks.Count : 0;

				ICacheManager cm = DependencyService.Get<ICacheManager>();
				// The cart filter applies only when a cart id is cached and there is at least one
				// open task. Otherwise the badge shows every open task.
				if(cm.Contains("CartCacheId") && bubbleCount > 0)
				{
					// If the cached value is not a valid Guid, the filter is skipped and the
					// unfiltered count stands. For example, with 5 tasks of which 3 are open, the
					// count starts at 3. If 2 of those open tasks have the cached id as CartId or
					// AltCartId, the badge shows 2.
					if(Guid.TryParse(cm.GetString("CartCacheId"), out var cartCacheId))
					{
						var taskForCart = openTasks?.Where(pt => pt.CartId == cartCacheId || pt.AltCartId == cartCacheId);
						bubbleCount = taskForCart != null ? taskForCart.Count() : 0;
					}
				}

				MessagingCenter.Send(new MenuCountSender(CSMenuItemId.ResidentTasks), "UpdateMenuCount", bubbleCount);
			}
			catch (Exception e)
			{
				// The exception is sent as a plain Exception, so listeners must subscribe with
				// that argument type to receive it.
				MessagingCenter.Send(this, "InternalException", e);
			}
		}

		private async Task RequestPatientTasksForPatient(string patientId)
		{
			try
			{
				// Guid.Parse throws FormatException on an id that is not a Guid. It is caught
				// before any service call is made.
				Guid uuid = Guid.Parse(patientId);
				List<PatientTask> tasks = await (await GetPatientTaskService()).GetPatientTasks(uuid);
				MessagingCenter.Send(this, "PatientTasksResultForPatient", tasks);
			}
			catch (Exception e)
			{
				MessagingCenter.Send(this, "InternalException", e);
			}
		}

		private async Task CompletePatientTask(PatientTask vm)
		{
			try
				{
					await (await GetPatientTaskService()).CompletePatientTask(vm);
					PlaySubmitSuccessfulSound();
					MessagingCenter.Send(this, "PatientTaskCompleteResult");
				}
			catch (Exception e)
			{
				MessagingCenter.Send(this, "InternalException", e);
			}
		}

		private async Task RequestPRNResultCodes()
		{
			try
			{
				var prnResultCodes = await (await GetPatientTaskService()).GetPRNResultCodes();
				// The reply reuses the request's topic name. It is told apart by coming from
				// PatientTaskManager rather than DefaultMessagingCenterSender.
				MessagingCenter.Send(this, "RequestPRNResultCodes", prnResultCodes);
			}
			catch (Exception e)
			{
				MessagingCenter.Send(this, "InternalException", e);
			}
		}

		/// <summary>
		/// Gets a fresh client and service on every call. Any failure propagates to the caller's
		/// catch.
		/// </summary>
		private async Task<IPatientTasksService> GetPatientTaskService()
		{
			var teltaLorAdapter = await SecurityManager.GetClientApi();

			return await teltaLorAdapter.PatientTasks();
		}

		private void InitializeMessageCenterSubscriptions()
		{
			MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "RequestPatientTasksForOrganization", async (sender) =>
			{
				await RequestPatientTasksForOrganization().ConfigureAwait(false);
			});

			MessagingCenter.Subscribe<DefaultMessagingCenterSender, string>(this, "RequestPatientTasksForPatient", async (sender, arg) =>
			{
				await RequestPatientTasksForPatient(arg).ConfigureAwait(false);
			});

			MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "RequestPRNResultCodes", async (sender) =>
			{
				await RequestPRNResultCodes().ConfigureAwait(false);
			});

			MessagingCenter.Subscribe<DefaultMessagingCenterSender, PatientTask>(this, "CompletePatientTask", async (sender, arg) =>
			{
				await CompletePatientTask(arg).ConfigureAwait(false);
			});
		}

        //End of class
	}
}

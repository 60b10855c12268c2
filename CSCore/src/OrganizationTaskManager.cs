/*
 * Connects the facility task screens to the TeltaLor Companion API through MessagingCenter: a
 * request topic comes in and a result topic goes out. The constructor reads task folder
 * definitions from an embedded JSON resource, then subscribes handlers that fetch the task list,
 * fetch one task, assign a task or complete it. Fetching the list also pushes its size to the
 * facility tasks menu badge. Assign and complete both serialize the task with
 * OrganizationTaskCustomSerializer and PUT it with the id in the query string, then play the
 * submit sound on success.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using TeltaLor.Client;
using TeltaLor.Client.Extensions;
using TeltaLor.Client.Models;
using Newtonsoft.Json;
using System.IO;
using System.Reflection;

namespace CSCore
{
	public class OrganizationTaskManager : BaseEntityManager
	{
		/// <summary>
		/// Null if the embedded configuration could not be read or parsed.
		/// </summary>
		public List<TaskFolderItem> Folders { get; private set; }

		public OrganizationTaskManager()
		{
			LoadFolderItems();
			InitializeMessageCenterSubcriptions();
		}

		/// <summary>
		/// The badge counts every task returned, complete or not, and is sent after the list
		/// itself.
		/// </summary>
		private async Task RequestTasks()
		{
			try
			{
				var teltaLorAdapter = await SecurityManager.GetClientApi();

				var tasks = await teltaLorAdapter.Get<List<OrganizationTask>>("TeltaLor Companion", "GetOrganizationTasks");

				MessagingCenter.Send(this, "SuccessfulRequestOrgTaskResult", tasks);
				MessagingCenter.Send(new MenuCountSender(CSMenuItemId.FacilityTasks), "UpdateMenuCount", tasks.Count);
			}
			catch (Exception e)
			{
				CSException cse = new CSException("GetOrganizationTasks", e);
				MessagingCenter.Send(this, "UnsuccessfulRequestOrgTaskResult", cse);
				MessagingCenter.Send(this, "InternalException", cse);
			}
		}

		/// <summary>
		/// The caller chooses the success topic, so screen requests and push notifications get
		/// separate replies. Failures share the list request's unsuccessful topic.
		/// </summary>
		private async Task RequestTask(string id, string successTopic)
		{
			try
			{
				var teltaLorAdapter = await SecurityManager.GetClientApi();

				var parameters = new TeltaLorWebApiClientHttpParms()
				{
					QuerystringParams = new Dictionary<string, string> { { "id", id } }
				};

				var task = await teltaLorAdapter.Get<OrganizationTask>("TeltaLor Companion", "GetOrganizationTask", parameters);
				MessagingCenter.Send(this, successTopic, task);
			}
			catch (Exception e)
			{
				CSException cse = new CSException("GetOrganizationTask", e);
				MessagingCenter.Send(this, "UnsuccessfulRequestOrgTaskResult", cse);
				MessagingCenter.Send(this, "InternalException", cse);
			}
		}

		/// <summary>
		/// Despite its name, this completes the task: it calls the "CompleteOrganizationTask"
		/// endpoint and is wired to the topic of that name.
		/// </summary>
		private async Task UpdateTask(OrganizationTask task)
		{
			try
			{
				var teltaLorAdapter = await SecurityManager.GetClientApi();

				OrganizationTaskCustomSerializer taskCustomSerialzer = new OrganizationTaskCustomSerializer();
				var json = taskCustomSerialzer.Serialize(task);

				var parameters = new TeltaLorWebApiClientHttpParms()
				{
					QuerystringParams = new Dictionary<string, string> { { "id", task.Id } },
					Payload = json
				};

				await teltaLorAdapter.Put("TeltaLor Companion", "CompleteOrganizationTask", parameters);

				PlaySubmitSuccessfulSound();
				MessagingCenter.Send(this, "SuccessfulCompleteOrgTaskResult");
			}
			catch (Exception e)
			{
				CSException cse = new CSException("CompleteOrganizationTask", e);
				MessagingCenter.Send(this, "UnsuccessfulCompleteOrgTaskResult", cse);
				MessagingCenter.Send(this, "InternalException", cse);
			}
		}

		/// <summary>
		/// Builds the same request as completion but sends it to the assign endpoint. The sound
		/// plays only once the PUT has returned without throwing.
		/// </summary>
		private async Task AssignTask(OrganizationTask task)
		{
			try
			{
				var teltaLorAdapter = await SecurityManager.GetClientApi();

				OrganizationTaskCustomSerializer taskCustomSerialzer = new OrganizationTaskCustomSerializer();
				var json = taskCustomSerialzer.Serialize(task);

				var parameters = new TeltaLorWebApiClientHttpParms()
				{
					QuerystringParams = new Dictionary<string, string> { { "id", task.Id } },
					Payload = json
				};

				await teltaLorAdapter.Put("TeltaLor Companion", "AssignOrganizationTask", parameters);

				PlaySubmitSuccessfulSound();
				MessagingCenter.Send(this, "SuccessfulAssignOrgTaskResult");
			}
			catch (Exception e)
			{
				CSException cse = new CSException("AssignOrganizationTask", e);
				MessagingCenter.Send(this, "UnsuccessfulRequestOrgTaskResult", cse);
				MessagingCenter.Send(this, "InternalException", cse);
			}
		}

		/// <summary>
		/// Every called method catches its own errors and answers with topics, so these async
		/// handlers throw nothing back into MessagingCenter.
		/// </summary>
		private void InitializeMessageCenterSubcriptions()
		{
			MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "RequestOrgTasks", async (sender) =>
			{
				await RequestTasks().ConfigureAwait(false);
			});

			MessagingCenter.Subscribe<DefaultMessagingCenterSender, string>(this, "RequestOrgTask", async (sender, taskId) =>
			{
				await RequestTask(taskId, "SuccessfulRequestOrgTaskResult").ConfigureAwait(false);
			});

			MessagingCenter.Subscribe<DefaultMessagingCenterSender, OrganizationTask>(this, "AssignOrganizationTask", async (sender, task) =>
			{
				await AssignTask(task).ConfigureAwait(false);
			});

			MessagingCenter.Subscribe<DefaultMessagingCenterSender, OrganizationTask>(this, "CompleteOrganizationTask", async (sender, task) =>
			{
				await UpdateTask(task).ConfigureAwait(false);
			});
            
            //Subscribes to the push notification handler for a specific org task
            MessagingCenter.Subscribe<PushNotificationManager, string>(this, "GetSpecificTask", async (sender, id) =>
            {
                // Push notifications receive the task on "ProcessedRemoteFacilityTask" instead of
                // the screen's success topic.
                await RequestTask(id, "ProcessedRemoteFacilityTask").ConfigureAwait(false);
            });
        }

		/// <summary>
		/// A missing resource yields a null stream, so the StreamReader constructor throws and the
		/// catch reports it, leaving Folders null.
		/// </summary>
		private void LoadFolderItems()
		{
			try
			{
				var assembly = this.GetType().GetTypeInfo().Assembly;
				Stream stream = assembly.GetManifestResourceStream("CSCore.Configuration.TaskFoldersConfiguration.json");
				using (var sr = new StreamReader(stream))
				{
					var json = sr.ReadToEnd();
					Folders = JsonConvert.DeserializeObject<List<TaskFolderItem>>(json);
				}
			}
			catch (Exception e)
			{
				CSException cse = new CSException(string.Format("Failed to load the folders items for organization tasks, error message: {0}", e.Message));
				MessagingCenter.Send(this, "InternalException", cse);
			}
		}
	}
}

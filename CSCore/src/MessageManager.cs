/*
 * Connects the message screens to the TeltaLor Companion web API through Xamarin.Forms
 * MessagingCenter. The constructor reads the folder definitions from an embedded JSON resource and
 * then subscribes handlers. Each handler turns an incoming topic into an async API call, and that
 * call answers by sending a result or error topic rather than returning a value. Folder listings
 * and all page navigation publish on "SuccessfulMessagesResult", so one listener handles first
 * pages and later pages alike. The recipient list from the recipient request is kept and reused
 * later when a message is updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TeltaLor.Client.Models;
using TeltaLor.Client.Models.Pagination;
using TeltaLor.Client.Enumerations.Pagination;
using Xamarin.Forms;
using TeltaLor.Client;
using TeltaLor.Client.Extensions;
using System.IO;
using Newtonsoft.Json;
using System.Reflection;

namespace CSCore
{
	public class MessageManager : BaseEntityManager
	{
		/// <summary>
		/// Null if the embedded folder configuration could not be read or parsed.
		/// </summary>
		public List<MessageFolderItem> Folders { get; private set; }
		/// <summary>
		/// Set only by a successful recipient request, so it stays null until then and keeps the
		/// earlier list if a later request fails.
		/// </summary>
		public List<MessageRecipient> Recipients { get; private set; }

		public MessageManager()
		{
			// Folders load synchronously first. A load failure is reported but does not stop the
			// subscriptions from being set up.
			LoadFolderItems();
			InitializeMessageCenterSubscriptions();
		}

		/// <summary>
		/// The caller picks the success topic, so one fetch serves both screen requests and push
		/// notifications. Failures always go out on "UnsuccessfulRequestMessageResult" and on the
		/// shared "InternalException" topic.
		/// </summary>
		private async Task RequestMessage(string messageId, string successTopic)
		{
			try
			{
				var teltaLorAdapter = await SecurityManager.GetClientApi();

				var parameters = new TeltaLorWebApiClientHttpParms()
				{
					QuerystringParams = new Dictionary<string, string> { { "id", messageId } }
				};

				var message = await teltaLorAdapter.Get<Message>("TeltaLor Companion", "GetMessage", parameters);
				MessagingCenter.Send(this, successTopic, message);
			}
			catch (Exception e)
			{
				CSException cse = new CSException("GetMessage", e);
				MessagingCenter.Send(this, "UnsuccessfulRequestMessageResult", cse);
				MessagingCenter.Send(this, "InternalException", cse);
			}
		}

		/// <summary>
		/// functionName serves as both the API endpoint and the operation name recorded in any
		/// error. The page model that comes back holds the paging state that later navigation
		/// requests send back.
		/// </summary>
		private async Task RequestMessagesIntialPage(string functionName)
		{
			try
			{
				var teltaLorAdapter = await SecurityManager.GetClientApi();

				var pm = await teltaLorAdapter.Get<PageModel, List<Message>>("TeltaLor Companion", functionName);

				if(functionName.Equals("GetUnreadMessages"))
				{
					// The badge counts every unread message, as the paging header totals them, not
					// only those on the first page.
					var unreadCount = pm.TotalMessages;
					MessagingCenter.Send(new MenuCountSender(CSMenuItemId.Messages), "UpdateMenuCount", unreadCount);
				}

				var cspm = new CSPagedModel<Message>(pm);

				MessagingCenter.Send(this, "SuccessfulMessagesResult", cspm);
			}
			catch (Exception e)
			{
				CSException cse = new CSException(functionName, e);
				MessagingCenter.Send(this, "UnsuccessfulMessagesResult", cse);
				MessagingCenter.Send(this, "InternalException", cse);
			}
		}

		/// <summary>
		/// Next, previous, last and first each send the PageModel from an earlier result back to
		/// the adapter, which works out the target page from it. The result is published exactly as
		/// an initial page is.
		/// </summary>
		private async Task RequestNextPage(PageModel pageModel)
		{
			try
			{
				var teltaLorAdapter = await SecurityManager.GetClientApi();

				var pageResult = await teltaLorAdapter.Next<PageModel, List<Message>>(pageModel);
				HandleSuccessNotification(pageResult);
			}
			catch (Exception e)
			{
				HandleCommonException(e);
			}
		}

		private async Task RequestPrevPage(PageModel pageModel)
		{
			try
			{
				var teltaLorAdapter = await SecurityManager.GetClientApi();

				var pageResult = await teltaLorAdapter.Prev<PageModel, List<Message>>(pageModel);
				HandleSuccessNotification(pageResult);
			}
			catch (Exception e)
			{
				HandleCommonException(e);
			}
		}

		private async Task RequestLastPage(PageModel pageModel)
		{
			try
			{
				var teltaLorAdapter = await SecurityManager.GetClientApi();

				var pageResult = await teltaLorAdapter.Last<PageModel, List<Message>>(pageModel);
				HandleSuccessNotification(pageResult);
			}
			catch (Exception e)
			{
				HandleCommonException(e);
			}
		}

		private async Task RequestFirstPage(PageModel pageModel)
		{
			try
			{
				var teltaLorAdapter = await SecurityManager.GetClientApi();

				var pageResult = await teltaLorAdapter.First<PageModel, List<Message>>(pageModel);
				HandleSuccessNotification(pageResult);
			}
			catch (Exception e)
			{
				HandleCommonException(e);
			}
		}

		/// <summary>
		/// Jumps to an explicit page number taken from the request payload instead of moving in a
		/// relative direction.
		/// </summary>
		private async Task RequestByPageNumber(PageModel pageModel, int whichPage)
		{
			try
			{
				var teltaLorAdapter = await SecurityManager.GetClientApi();

				var pageResult = await teltaLorAdapter.Page<PageModel, List<Message>>(pageModel, whichPage);
				HandleSuccessNotification(pageResult);
			}
			catch (Exception e)
			{
				HandleCommonException(e);
			}
		}

		/// <summary>
		/// The direction comes from the sender's Relationship, not from the payload. Any value
		/// other than these four makes no call and publishes nothing, so the requester gets no
		/// reply.
		/// </summary>
		private async Task RequestPagedMessages(PageModelSender sender, PageModel pageModel)
		{
			switch (sender.Relationship)
			{
				case PagingRelationship.Last:
					await RequestLastPage(pageModel);
					break;

				case PagingRelationship.Next:
					await RequestNextPage(pageModel);
					break;

				case PagingRelationship.Prev:
					await RequestPrevPage(pageModel);
					break;

				case PagingRelationship.First:
					await RequestFirstPage(pageModel);
					break;
			}
		}

		private async Task RequestMessageRecipitents()
		{
			try
			{
				var teltaLorAdapter = await SecurityManager.GetClientApi();

				// Assigned only after the call returns, so a failed request leaves the earlier
				// list in place.
				Recipients = await teltaLorAdapter.Get<List<MessageRecipient>>("TeltaLor Companion", "GetMessageRecipients");

				MessagingCenter.Send(this, "SuccessfulMessageRecipientResult", Recipients);
			}
			catch (Exception e)
			{
				CSException cse = new CSException("GetMessageRecipients", e);
				MessagingCenter.Send(this, "UnsuccessfulMessageRecipientResult", cse);
				MessagingCenter.Send(this, "InternalException", cse);
			}
		}

		private void HandleSuccessNotification(PageModel pageResult)
		{
			var cspm = new CSPagedModel<Message>(pageResult);

			MessagingCenter.Send(this, "SuccessfulMessagesResult", cspm);
		}

		/// <summary>
		/// Every paging failure is labelled "GetPagedMessages", whatever direction was asked for.
		/// </summary>
		private void HandleCommonException(Exception e)
		{
			CSException cse = new CSException("GetPagedMessages", e);
			MessagingCenter.Send(this, "UnsuccessfulMessagesResult", cse);
			MessagingCenter.Send(this, "InternalException", cse);
		}

		/// <summary>
		/// Sends the id in the query string and the whole serialized message as the PUT body. A
		/// failure goes only to "InternalException", with no unsuccessful topic for the caller to
		/// wait on.
		/// </summary>
		private async Task MarkAsRead(Message message)
		{
			try
			{
				var teltaLorAdapter = await SecurityManager.GetClientApi();

				var parameters = new TeltaLorWebApiClientHttpParms()
				{
					QuerystringParams = new Dictionary<string, string> { { "id", message.Id } },
					Payload = CSJsonConvert.Serialize(message)
				};

				await teltaLorAdapter.Put("TeltaLor Companion", "MarkMessageAsRead", parameters);
				MessagingCenter.Send(this, "SuccessfulMarkAsReadResult");
			}
			catch (Exception e)
			{
				CSException cse = new CSException("MarkMessageAsRead", e);
				MessagingCenter.Send(this, "InternalException", cse);
			}
		}

		private async Task UpdateMessage(Message message)
		{
			try
			{
				var teltaLorAdapter = await SecurityManager.GetClientApi();

				// The serializer gets the cached Recipients list, which is null if no recipient
				// request has succeeded yet.
				MessageCustomSerializer messagesCustomSerializer = new MessageCustomSerializer(Recipients);
				var json = messagesCustomSerializer.Serialize(message);

				var parameters = new TeltaLorWebApiClientHttpParms()
				{
					Payload = json
				};

				await teltaLorAdapter.Post("TeltaLor Companion", "UpdateMessage", parameters);

				// The sound plays only after the POST returns without throwing, and before the
				// success topic is sent.
				PlaySubmitSuccessfulSound();
				MessagingCenter.Send(this, "SuccessfulUpdateMessageResult");
			}
			catch (Exception e)
			{
				CSException cse = new CSException("UpdateMessage", e);
				MessagingCenter.Send(this, "InternalException", cse);
			}
		}
		/// <summary>
		/// Each called method catches its own exceptions, so failures surface as topics instead of
		/// escaping these async handlers.
		/// </summary>
		private void InitializeMessageCenterSubscriptions()
		{
			MessagingCenter.Subscribe<DefaultMessagingCenterSender, string>(this, "RequestMessage", async (sender, id) =>
			{
				await RequestMessage(id, "SuccessfulRequestMessageResult").ConfigureAwait(false);
			});

			// The three folder topics carry no payload. The topic name alone picks the endpoint,
			// and only "Unread" also refreshes the menu badge.
			MessagingCenter.Subscribe<PageModelSender>(this, "Sent", async (sender) =>
			{
				await RequestMessagesIntialPage("GetSentMessages").ConfigureAwait(false);
			});

			MessagingCenter.Subscribe<PageModelSender>(this, "Read", async (sender) =>
			{
				await RequestMessagesIntialPage("GetReadMessages").ConfigureAwait(false);
			});

			MessagingCenter.Subscribe<PageModelSender>(this, "Unread", async (sender) =>
			{
				await RequestMessagesIntialPage("GetUnreadMessages").ConfigureAwait(false);
			});

			MessagingCenter.Subscribe<PageModelSender, CSPagedModel<Message>>(this, "RequestSpecificPagedMessages", async (sender, pageModel) =>
			{
				await RequestByPageNumber(pageModel.PageModel, pageModel.WhichPage).ConfigureAwait(false);
			});

			// The page model travels inside the CSPagedModel payload, while the direction is read
			// from the sender.
			MessagingCenter.Subscribe<PageModelSender, CSPagedModel<Message>>(this, "RequestPagedMessages", async (sender, pageModel) =>
			{
				await RequestPagedMessages(sender, pageModel.PageModel).ConfigureAwait(false);
			});

			MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "RequestMessageRecipient", async (sender) =>
			{
				await RequestMessageRecipitents().ConfigureAwait(false);
			});

			MessagingCenter.Subscribe<DefaultMessagingCenterSender, Message>(this, "MarkMessageAsRead", async (sender, message) =>
			{
				await MarkAsRead(message).ConfigureAwait(false);
			});

			MessagingCenter.Subscribe<DefaultMessagingCenterSender, Message>(this, "UpdateMessage", async (sender, message) =>
			{
				await UpdateMessage(message).ConfigureAwait(false);
			});

            //Push notifications
            MessagingCenter.Subscribe<PushNotificationManager, string>(this, "GetSpecificMessage", async (sender, id) =>
            {
                // Push notifications reuse the same fetch but get their reply on
                // "ProcessedRemoteUserMessage", apart from the screen's result.
                await RequestMessage(id, "ProcessedRemoteUserMessage").ConfigureAwait(false);
            });
        }

		/// <summary>
		/// If the resource is missing, GetManifestResourceStream returns null and the StreamReader
		/// constructor throws. That lands in the catch and leaves Folders null.
		/// </summary>
		private void LoadFolderItems()
		{
			try
			{
				var assembly = this.GetType().GetTypeInfo().Assembly;
				Stream stream = assembly.GetManifestResourceStream("CSCore.Configuration.MessageFoldersConfiguration.json");
				using (var sr = new StreamReader(stream))
				{
					var json = sr.ReadToEnd();
					Folders = JsonConvert.DeserializeObject<List<MessageFolderItem>>(json);
				}
			}
			catch (Exception e)
			{
				CSException cse = new CSException(string.Format("Failed to load the folders items for messages, error message: {0}", e.Message));
				MessagingCenter.Send(this, "InternalException", cse);
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TeltaLor.Client.Enumerations.Pagination;
using TeltaLor.Client.Models;
using TeltaLor.Client.Models.Pagination;
using Xamarin.Forms;

namespace CSCore
{
    /// <summary>
    /// Communicates with TeltaLor Web API pager controller
    /// in order to request or acknowledge notifications.
    /// </summary>
    public class UserNotificationManager : BaseEntityManager
    {
        public UserNotificationManager()
        {
            // Every instance registers its own subscriptions, so each extra live manager would run
            // every request again and broadcast its results again.
            InitializeMessageCenterSubscriptions();
        }

        /// <summary>
        /// Gets a specific user notification
        /// </summary>
        /// <param name="id">The ID of the user notification to retrieve.</param>
        /// <param name="successTopic">The message center topic to broadcast on success.</param>
        async Task RequestUserNotification(string id, string successTopic)
        {
            // Any failure, including one while getting the client, is reported on the same topics
            // as a failed page fetch, tagged "GetUserNotifications".
            try
            {
                var parameters = new TeltaLorWebApiClientHttpParms()
                {
                    QuerystringParams = new Dictionary<string, string>
                    {
                        {"id", id }
                    }
                };

                var client = await SecurityManager.GetClientApi();
                var notification = await client.Get<UserNotification>
                (
                    "TeltaLor Companion",
                    "GetUserNotification",
                    parameters
                );

                // The topic is chosen by the caller, so push-driven fetches and in-app fetches
                // reach different listeners. The notification is sent as returned, even when it is
                // null.
                MessagingCenter.Send(this, successTopic, notification);
            }
            catch (Exception ex)
            {
                HandleCommonException(ex);
            }
        }

        /// <summary>
        /// Reqeusts an ITeltaLorWebApiClient instance to
        /// get the first page of user notifications.
        /// </summary>
        async Task RequestIntialPage()
        {
            try
            {
                // get user notifications
                var client      = await SecurityManager.GetClientApi();
                // Passing null parameters asks the service for its default first page; the
                // returned PageModel is what later Next, Prev, First, Last and Page calls are
                // built from.
                var pageModel   = await client.Get<PageModel, List<UserNotification>>("TeltaLor Companion", "GetUserNotifications", null);

                // broadcast success
                HandleSuccessNotification(pageModel);

                // The menu badge is only updated when a page came back. On a null page or an
                // exception the previous badge count stays.
                if (pageModel != null)
                {
                    // broadcast menu count
                    MessagingCenter.Send(new MenuCountSender(CSMenuItemId.Notifications), "UpdateMenuCount", pageModel.TotalMessages);
                }
            }
            catch (Exception ex)
            {
                HandleCommonException(ex);
            }
        }

        /// <summary>
        /// Reqeusts an ITeltaLorWebApiClient instance to
        /// get the next page of user notifications.
        /// </summary>
        /// <param name="pageModel">The current page being viewed;
        /// to be used to throttle the request.</param>
        async Task RequestNextPage(PageModel pageModel)
        {
            try
            {
                var client = await SecurityManager.GetClientApi();
                var pageResult = await client.Next<PageModel, List<UserNotification>>(pageModel);

                HandleSuccessNotification(pageResult);
            }
            catch (Exception ex)
            {
                HandleCommonException(ex);
            }
        }

        /// <summary>
        /// Reqeusts an ITeltaLorWebApiClient instance to
        /// get the previous page of user notifications.
        /// </summary>
        /// <param name="pageModel">The current page being viewed;
        /// to be used to throttle the request.</param>
        async Task RequestPrevPage(PageModel pageModel)
        {
            try
            {
                var client = await SecurityManager.GetClientApi();
                var pageResult = await client.Prev<PageModel, List<UserNotification>>(pageModel);

                HandleSuccessNotification(pageResult);
            }
            catch (Exception ex)
            {
                HandleCommonException(ex);
            }
        }

        /// <summary>
        /// Reqeusts an ITeltaLorWebApiClient instance to
        /// get the last page of user notifications.
        /// </summary>
        /// <param name="pageModel">The current page being viewed;
        /// to be used to throttle the request.</param>
        async Task RequestLastPage(PageModel pageModel)
        {
            try
            {
                var client      = await SecurityManager.GetClientApi();
                var pageResult  = await client.Last<PageModel, List<UserNotification>>(pageModel);

                HandleSuccessNotification(pageResult);
            }
            catch (Exception ex)
            {
                HandleCommonException(ex);
            }
        }

        /// <summary>
        /// Reqeusts an ITeltaLorWebApiClient instance to
        /// get the first page of user notifications.
        /// </summary>
        /// <param name="pageModel">The current page being viewed;
        /// to be used to throttle the request.</param>
        async Task RequestFirstPage(PageModel pageModel)
        {
            try
            {
                var client      = await SecurityManager.GetClientApi();
                var pageResult  = await client.First<PageModel, List<UserNotification>>(pageModel);

                HandleSuccessNotification(pageResult);
            }
            catch (Exception ex)
            {
                HandleCommonException(ex);
            }
        }

        /// <summary>
        /// Make the client request a specific page number.
        /// </summary>
        /// <param name="pageModel">The model used to make the request to the next page.</param>
        /// <param name="whichPage">The page number to request; must be within allowable range.</param>
        async Task RequestByPageNumber(PageModel pageModel, int whichPage)
        {
            try
            {
                var client = await SecurityManager.GetClientApi();
                var pageResult = await client.Page<PageModel, List<UserNotification>>(pageModel, whichPage);

                // Only this path skips broadcasting a null result. The other page requests pass
                // null straight into CSPagedModel.
                if (pageResult != null)
                {
                    HandleSuccessNotification(pageResult);
                }
            }
            catch (Exception ex)
            {
                HandleCommonException(ex);
            }
        }

        /// <summary>
        /// User the page model sender, which denotes relationship, to request
        /// the next notifications.
        /// </summary>
        /// <param name="sender">Page model sender.</param>
        /// <param name="pageModel">Page model</param>
        async Task RequestUserNotifications(PageModelSender sender, PageModel pageModel)
        {
            // There is no default case. A relationship other than these four sends no request and
            // no result message, so a waiting list view gets no reply.
            switch (sender.Relationship)
            {
                case (PagingRelationship.Last):
                    await RequestLastPage(pageModel);
                    break;

                case (PagingRelationship.Next):
                    await RequestNextPage(pageModel);
                    break;

                case (PagingRelationship.Prev):
                    await RequestPrevPage(pageModel);
                    break;

                case (PagingRelationship.First):
                    await RequestFirstPage(pageModel);
                    break;
            }
        }

        async Task AcknowledgeNotification(UserNotification notification)
        {
            try
            {
                // The notification goes both as the serialized payload and by its id in the
                // querystring. A null notification fails here and is reported only as an internal
                // exception.
                var serializer = new UserNotificationCustomSerializer();
                var serialized = serializer.Serialize(notification);

                var parameters = new TeltaLorWebApiClientHttpParms()
                {
                    QuerystringParams = new Dictionary<string, string>
                    {
                        {"id", notification.Id }
                    },
                    Payload = serialized
                };

                var client = await SecurityManager.GetClientApi();

                await client.Put
                (
                    "TeltaLor Companion",
                    "AckUserNotification",
                    parameters
                );

                // The sound and the success message are only reached after the Put completes
                // without throwing.
                PlaySubmitSuccessfulSound();

                MessagingCenter.Send
                (
                    this,
                    "SuccessfulAcknowledgeUserNotificationResult"
                );
            }
            catch (Exception ex)
            {
                // A failed acknowledgement is only sent on "InternalException", not on
                // "UnsuccessfulUserNotificationResult", so the notifications list is not told
                // about it through that topic.
                var csException = new CSException("AckUserNotification", ex);
                MessagingCenter.Send(this, "InternalException", csException);
            }
        }

        void HandleSuccessNotification(PageModel pageResult)
        {
            // All page results, whatever their direction, share one topic. Listeners cannot tell
            // from the topic whether it was next, previous, first, last or a numbered page.
            var model           = new CSPagedModel<UserNotification>(pageResult);

            MessagingCenter.Send<UserNotificationManager, CSPagedModel<UserNotification>>
            (
                this,
                 "SuccessfulUserNotificationResult",
                 model
            );
        }

        void HandleCommonException(Exception e)
        {
            // The same tag is used for single-notification and paging failures, so the tag alone
            // does not show which request failed.
            var ex = new CSException("GetUserNotifications", e);

            // The two sends target separate audiences. List views watch the unsuccessful-result
            // topic, and general error handling watches "InternalException". Removing either one
            // silences that side.
            MessagingCenter.Send
            (
                this,
                "UnsuccessfulUserNotificationResult",
                ex
            );

            MessagingCenter.Send(this, "InternalException", ex);

        }

        void InitializeMessageCenterSubscriptions()
        {
            // paged user notifications
            MessagingCenter.Subscribe<PageModelSender>
            (
                this,
                "RequestInitialPageUserNotifications",
                async (sender) =>
                {
                    // Each handler awaits its request as the last step, so ConfigureAwait only
                    // controls where the rest of the handler resumes. The request methods catch
                    // their own exceptions, apart from the paging switch.
                    await RequestIntialPage()
                    .ConfigureAwait(continueOnCapturedContext: false); // don't syncronize on watch resume
                }
            );

            // this fires when a user swipes in the user notifications list view
            MessagingCenter.Subscribe<PageModelSender, CSPagedModel<UserNotification>>
            (
                this,
                "RequestPagedUserNotifications",
                async (sender, pageModel) =>
                {
                    // Only the PageModel inside the paged model is forwarded. The sender's
                    // Relationship decides which navigation call is made.
                    await RequestUserNotifications(sender, pageModel.PageModel)
                    .ConfigureAwait(continueOnCapturedContext: false); // don't syncronize on watch resume
                }
            );

            // This topic name is also subscribed below with a different sender type.
            // MessagingCenter matches on sender type, so a push-originated request is answered on
            // "ProcessedRemoteUserNotification" and never on "SuccessfulMessagesResult".
            MessagingCenter.Subscribe<PushNotificationManager, string>
            (
                this,
                "GetSpecificNotification",
                async (sender, id) =>
                {
                    await RequestUserNotification(id, "ProcessedRemoteUserNotification")
                    .ConfigureAwait(continueOnCapturedContext: false); // don't syncronize on watch resume
                 }

            );

            MessagingCenter.Subscribe<DefaultMessagingCenterSender, UserNotification>
            (
                this,
                "AcknowledgeUserNotification",                
                async (sender, notification) =>
                {
                    await AcknowledgeNotification(notification)
                    .ConfigureAwait(continueOnCapturedContext: false); // don't syncronize on watch resume
                }
            );

            // This is the in-app counterpart of the push subscription above. It has the same
            // topic, but because of the DefaultMessagingCenterSender type its result goes to
            // "SuccessfulMessagesResult".
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, string>
            (
                this,
                "GetSpecificNotification",
                async (sender, id) =>
                {
                    await RequestUserNotification(id, "SuccessfulMessagesResult")
                    .ConfigureAwait(continueOnCapturedContext: false); // don't syncronize on watch resume
                }

            );

            MessagingCenter.Subscribe<PageModelSender, CSPagedModel<UserNotification>>
            (
                this,
                "RequestSpecificPagedUserNotification",
                async (sender, pageModel) =>
                {
                    // WhichPage is passed through unchecked. Keeping it within the allowed page
                    // range is left to the sender and the client.
                    await RequestByPageNumber(pageModel.PageModel, pageModel.WhichPage)
                    .ConfigureAwait(continueOnCapturedContext: false); // don't syncronize on watch resume
                }
            );
        }   
    }
}

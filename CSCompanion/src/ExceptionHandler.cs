/*
 * Central error sink built on MessagingCenter: its constructor subscribes to exception messages
 * from the app's managers and pages, and each handler routes the payload to a log event, a user
 * alert or a reset to login. CSException payloads are logged and then either trigger a return to
 * login when they carry a 401 Unauthorized text or are re-broadcast as DisplayException; plain
 * exceptions are logged and shown in an alert with their source; debug and photo errors are only
 * shown. It never unsubscribes, so every live instance handles each message and two instances
 * would show each alert twice.
 */
using System;
using System.Text;

using Xamarin.Forms;

using CSCore;

namespace CSCompanion
{
    public class ExceptionHandler
    {
        public ExceptionHandler()
        {
            // Push-token failures carry a plain string, so they get a server-error alert and a log
            // entry built from the text.
            MessagingCenter.Subscribe<PushToken, string>(
                this,
                "FailedToRegisterPushNotificationToken",
                (PushToken sender, string arg) =>
                {
                    HandleFailureToRegisterForPushToken(arg);
                });
            // MessagingCenter matches on both sender type and argument type, so every manager that
            // sends InternalException needs its own subscription; a sender not listed here, or one
            // sending a different argument type, goes unhandled.
            MessagingCenter.Subscribe<CartManager, CSException>(
                this,
                "InternalException",
                (CartManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });
            MessagingCenter.Subscribe<FacilityUserManager, CSException>(
                this, "InternalException",
                (FacilityUserManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });
            MessagingCenter.Subscribe<ResidentManager, CSException>(
                this,
                "InternalException",
                (ResidentManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, CSException>(
                this,
                "InternalException",
                (DefaultMessagingCenterSender sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });
            MessagingCenter.Subscribe<MessageManager, CSException>(
                this,
                "InternalException",
                (MessageManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });
            MessagingCenter.Subscribe<UserNotificationManager, CSException>(
                this,
                "InternalException",
                (UserNotificationManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });
            MessagingCenter.Subscribe<OrganizationTaskManager, CSException>(
                this,
                "InternalException",
                (OrganizationTaskManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });

            MessagingCenter.Subscribe<SecurityManager, CSException>(
                this,
                "InternalException",
                (SecurityManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });
            // A failed logout goes through the same path as an internal exception.
            MessagingCenter.Subscribe<SecurityManager, Exception>(
                this,
                "LogoutUnsucsessful",
                (SecurityManager sender, Exception arg) =>
                {
                    HandleInternalException(arg);
                });

            // This sender and App deliver the payload typed as Exception; a CSException sent that
            // way still takes the CSException branch, because HandleInternalException tests the
            // runtime type.
            MessagingCenter.Subscribe<PatientTaskManager, Exception>(
               this,
               "InternalException",
               (PatientTaskManager sender, Exception arg) =>
               {
                   HandleInternalException(arg);
               });

            MessagingCenter.Subscribe<ChartNotesManager, CSException>(
                this,
                "InternalException",
                (ChartNotesManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });

            MessagingCenter.Subscribe<IncidentManager, CSException>(
                this,
                "InternalException",
                (IncidentManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });

            MessagingCenter.Subscribe<ContactsManager, CSException>(
                this,
                "InternalException",
                (ContactsManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });

            MessagingCenter.Subscribe<DocumentManager, CSException>(
                this,
                "InternalException",
                (DocumentManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });

            MessagingCenter.Subscribe<ItemsCountManager, CSException>(
                this,
                "InternalException",
                (ItemsCountManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });

            MessagingCenter.Subscribe<DiagnosticsManager, CSException>(
                this,
                "InternalException",
                (DiagnosticsManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });

            MessagingCenter.Subscribe<CSMenuManager, CSException>(
                this,
                "InternalException",
                (CSMenuManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });

            MessagingCenter.Subscribe<PushNotificationManager, CSException>(
                this,
                "InternalException",
                (PushNotificationManager sender, CSException arg) =>
                {
                    HandleInternalException(arg);
                });

            MessagingCenter.Subscribe<App, Exception>(
                this,
                "InternalException",
                (App sender, Exception arg) =>
                {
                    HandleInternalException(arg);
                });

            //Debug
            
            MessagingCenter.Subscribe<DebugMessageCenterObject, string>(
                this,
               "DebugMessage",
                (DebugMessageCenterObject sender, string arg) =>
                {
                    DisplayMessage(AlertResources.Application_Title, arg, AlertResources.Label_Ok);
                });
            MessagingCenter.Subscribe<DebugMessageCenterObject, Exception>(
                this,
               "DebugMessage",
                (DebugMessageCenterObject sender, Exception arg) =>
                {
                    DisplayMessage(AlertResources.Application_Title, arg.Message, AlertResources.Label_Ok);
                });

            // Other errors

            MessagingCenter.Subscribe<DefaultMessagingCenterSender, Exception>(
            this,
            "ExceptionTakingResidentPhoto",
                (DefaultMessagingCenterSender sender, Exception arg) =>
                {
                    DisplayMessage(AlertResources.Application_Title, arg.Message, AlertResources.Label_Ok);
                });


        }

        private void HandleFailureToRegisterForPushToken(string theMessage)
        {
            DisplayMessage(AlertResources.Server_Error, theMessage, AlertResources.Label_Ok);
            SubmitEvent(theMessage);
        }

        /// <summary>
        /// Takes object so one method serves string, Exception and CSException payloads; null or
        /// any other type falls through every test and is ignored.
        /// </summary>
        private void HandleInternalException(Object arg)
        {
            LogExceptionEvent le = null;
            // Tested first so CSException values get the 401 check and the DisplayException
            // re-broadcast instead of the generic alert.
            if (arg is CSException)
            {
                CSException cse = arg as CSException;
                // The event is logged before deciding on reset or display, so both outcomes are
                // recorded.
                le = new LogExceptionEvent((Exception)arg);
                SubmitEvent(le);
                // When true, no DisplayException is sent, so the user is taken to login without an
                // error alert from this path.
                if (ReceivedUnauthoriuzed(cse) == true)
                {
                    ResetToLogin(); //reset back to login
                }
                else
                {
                    NotifyAppToDisplayException((CSException)arg);
                }
            }
            else if (arg is Exception)
            {
                Exception e = arg as Exception;
                le = new LogExceptionEvent(e);
                SubmitEvent(le);
                // The alert text is two lines: "Function: " followed by the exception's Source,
                // then its Message.
                StringBuilder message = new StringBuilder();
                message.AppendLine("Function: " + e.Source);
                message.AppendLine(e.Message);

                DisplayMessage(AlertResources.Internal_Exception, message.ToString(), AlertResources.Label_Ok);
            }
            else if (arg is string)
            {
                // Strings are shown but not logged.
                DisplayMessage(AlertResources.Internal_Exception, (string)arg, AlertResources.Label_Ok);
            }
        }

        private void DisplayMessage(string title, string message, string label)
        {
            // With no main page yet the alert is dropped; the alert is marshalled to the UI thread
            // so handlers invoked off that thread can still show it.
            if (Application.Current.MainPage != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.MainPage.DisplayAlert(title, message, label);
                });
            }
        }

        private void NotifyAppToDisplayException(CSException cse)
        {
            // Leaves showing a CSException to whatever subscribes to DisplayException with this
            // handler as sender.
            MessagingCenter.Send(this, "DisplayException", cse);
            
        }

        /// <summary>
        /// Wraps the text in a new CSException so it travels in the same LogExceptionEvent shape as
        /// thrown exceptions.
        /// </summary>
        private void SubmitEvent(string aMessage, bool displayedToUser = true) 
        {
            //this is used for non-crash events
            LogExceptionEvent le = new LogExceptionEvent(new CSException( aMessage));
            SubmitEvent(le);
        }

        private void SubmitEvent(LogExceptionEvent anExceptionEvent, bool displayedToUser = true) 
        {
            // A null event is ignored; otherwise the event is marked with displayedToUser and
            // handed to the ApplicationLogging subscriber.
            if (anExceptionEvent != null)
            {
                anExceptionEvent.DisplayedToUser = displayedToUser;
                MessagingCenter.Send(
                    new DefaultMessagingCenterSender(),
                    "ApplicationLogging",
                    anExceptionEvent);
            }
        }

        private void ResetToLogin()
        {
            //avoid multiple notifications
            if (Application.Current.MainPage.GetType() != typeof(LoginPage))
            {
                // The same message is sent under two sender types so subscribers registered for
                // either DefaultMessagingCenterSender or ExceptionHandler receive it.
                MessagingCenter.Send(new DefaultMessagingCenterSender(), "ResetToLoginAfterError");
                MessagingCenter.Send(this, "ResetToLoginAfterError");
            }
            
        }

        /// <summary>
        /// Recognises a 401 only by the text "401 (Unauthorized)" in the exception message or its
        /// direct inner exception; deeper inner exceptions and other wording are not checked. For
        /// example, an inner message ending in "401 (Unauthorized)." returns true.
        /// </summary>
        private bool ReceivedUnauthoriuzed(CSException cse)
        {
            bool result = false;
            if (cse.Message.Contains("401 (Unauthorized)") || (cse.InnerException != null && cse.InnerException.Message.Contains("401 (Unauthorized)")))
            {
                result = true;
            }
            return result;
        }
    }
}

/*
 * String constants grouped by feature area: sign-in, passwords, messages, tasks, residents,
 * counts, carts, users, chart notes, notifications, incidents, documents, contacts, push and app
 * events. Many groups pair one request name with a Successful…Result and an Unsuccessful…Result
 * name. Matching depends only on the string values, not on member names. Two members that hold the
 * same text cannot be told apart at runtime. Every value is const, so changing one means
 * rebuilding every assembly that references it.
 */
namespace CSCore
{
    public static class PubSubTopic
    {
        /// <summary>
        /// Login and Logout name the actions. The Sucsessful and Unsucsessful pairs below name
        /// their outcomes, and any match must use those values exactly as written.
        /// </summary>
        public const string Login = "Login";

        public const string Logout = "Logout";

        public const string LoginSucsessful = "LoginSucsessful";
        public const string LoginUnsucsessful = "LoginUnsucsessful";

        public const string LogoutSucsessful = "LogoutSucsessful";
        public const string LogoutUnsucsessful = "LogoutUnsucsessful";

        /// <summary>
        /// A question-and-answer trio. CheckForActiveLogin asks, and LoginIsActive and
        /// LoginIsNotActive are the two answers by name.
        /// </summary>
        public const string CheckForActiveLogin = "CheckForActiveLogin";

        public const string LoginIsActive = "LoginIsActive";

        public const string LoginIsNotActive = "LoginIsNotActive";

        public const string UserInfoReceived = "UserInfoReceived";

        /// <summary>
        /// Its value differs from CSConstants.CurrentEnvironment, so neither string can stand in
        /// for the other.
        /// </summary>
        public const string ChangeCurrentEnvironment = "ChangeCurrentEnvironment";

        public const string ResetUsernameAndPassword = "ResetUsernameAndPassword";

        public const string ResetToLoginAfterError = "ResetToLoginAfterError";

        /// <summary>
        /// The password area has a complexity check and a change. Each one has its own success and
        /// failure result names.
        /// </summary>
        public const string CheckPasswordComplexity = "CheckPasswordComplexity";


        public const string SuccessfulPasswordComplexityResult = "SuccessfulPasswordComplexityResult";
        public const string UnsuccessfulPasswordComplexityResult = "UnsuccessfulPasswordComplexityResult";

        public const string ChangePassword = "ChangePassword";

        public const string SuccessfulChangePasswordResult = "SuccessfulChangePasswordResult";

        public const string UnsuccessfulChangePasswordResult = "UnsuccessfulChangePasswordResult";

        //Specifies that a password change is required.
        public const string RequirePasswordChange = "RequirePasswordChange";

        /// <summary>
        /// Message topics begin here.
        /// </summary>
        public const string GetSpecificMessage = "GetSpecificMessage";

        /// <summary>
        /// These three values are short words, not their member names, so a match must use "Sent",
        /// "Read" or "Unread".
        /// </summary>
        public const string RequestInitialSentMessages = "Sent";
        public const string RequestInitialReadMessages = "Read";
        public const string RequestInitialUnreadMessages = "Unread";

        /// <summary>
        /// There are two paging requests: a next page of a list and a page for one specific item.
        /// One success and failure pair for messages follows them.
        /// </summary>
        public const string RequestPagedMessages = "RequestPagedMessages";

        public const string RequestSpecificPagedMessages = "RequestSpecificPagedMessages";


        public const string SuccessfulMessagesResult = "SuccessfulMessagesResult";

        public const string UnsuccessfulMessagesResult = "UnsuccessfulMessagesResult";

        /// <summary>
        /// Recipient lookup has its own result pair. MessageRecipientList is a separate name for
        /// the list itself.
        /// </summary>
        public const string RequestMessageRecipient = "RequestMessageRecipient";

        public const string SuccessfulMessageRecipientResult = "SuccessfulMessageRecipientResult";
        public const string UnsuccessfulMessageRecipientResult = "UnsuccessfulMessageRecipientResult";

        public const string MessageRecipientList = "MessageRecipientList";


        /// <summary>
        /// Mark-as-read declares only a success topic here, with no failure counterpart.
        /// </summary>
        public const string MarkMessageAsRead = "MarkMessageAsRead";

        public const string SuccessfulMarkAsReadResult = "SuccessfulMarkAsReadResult";

        /// <summary>
        /// Updating a message has a full success and failure pair.
        /// </summary>
        public const string UpdateMessage = "UpdateMessage";

        public const string SuccessfulUpdateMessageResult = "SuccessfulUpdateMessageResult";

        public const string UnsuccessfulUpdateMessageResult = "UnsuccessfulUpdateMessageResult";


        /// <summary>
        /// RequestMessage names a request for one message, unlike the paged requests above.
        /// UpdateToMessageResult is separate from the update pair.
        /// </summary>
        public const string RequestMessage = "RequestMessage";

        public const string SuccessfulRequestMessageResult = "SuccessfulRequestMessageResult";
        public const string UnsuccessfulRequestMessageResult = "UnsuccessfulRequestMessageResult";

        public const string UpdateToMessageResult = "UpdateToMessageResult";


        /// <summary>
        /// GetSpecificTask and RequestOrgTasks sit above the Tasks heading but belong to the task
        /// area by name.
        /// </summary>
        public const string GetSpecificTask = "GetSpecificTask";


        public const string RequestOrgTasks = "RequestOrgTasks";


        // Tasks


        public const string SuccessfulRequestOrgTasksResult = "SuccessfulRequestOrgTaskResult";

        public const string UnsuccessfulRequestOrgTasksResult = "UnsuccessfulRequestOrgTaskResult";

        public const string RequestOrgTask = "RequestOrgTask";

        public const string SuccessfulRequestOrgTaskResult = "SuccessfulRequestOrgTaskResult";

        public const string UnsuccessfulRequestOrgTaskResult = "UnsuccessfulRequestOrgTaskResult";

        /// <summary>
        /// Assign and complete use values that spell out "Organization", unlike their member names.
        /// Match on AssignOrganizationTask and CompleteOrganizationTask.
        /// </summary>
        public const string AssignOrgTask = "AssignOrganizationTask";

        public const string SuccessfulAssignOrgTaskResult = "SuccessfulAssignOrgTaskResult";

        public const string UnsuccessfulAssignOrgTaskResult = "UnsuccessfulRequestOrgTaskResult";


        public const string CompleteOrgTask = "CompleteOrganizationTask";

        public const string SuccessfulCompleteOrgTaskResult = "SuccessfulCompleteOrgTaskResult";

        public const string UnsuccessfulCompleteOrgTaskResult = "UnsuccessfulCompleteOrgTaskResult";

        /// <summary>
        /// Notices for an assigned or completed task, with no success or failure split.
        /// </summary>
        public const string OrganizationTaskAssigned = "OrganizationTaskAssigned";

        public const string TaskCompleteResult = "TaskCompleteResult";

        // Residents
        public const string ResidentUpdate = "ResidentUpdate";

        /// <summary>
        /// GetResidents names a list request and GetResident a single-resident request. Each has
        /// its own plural or singular result pair.
        /// </summary>
        public const string GetResidents = "GetResidents";

        public const string GetResident = "GetResident";

        public const string SuccessfulResidentsResult = "SuccessfulResidentsResult";
        public const string UnsuccessfulResidentsResult = "UnsuccessfulResidentsResult";

        public const string SuccessfulResidentResult = "SuccessfulResidentResult";
        public const string UnsuccessfulResidentResult = "UnsuccessfulResidentResult";

        /// <summary>
        /// Photo outcomes have separate topics for success, cancel, missing camera permission and
        /// exception, so a listener can tell all four apart.
        /// </summary>
        public const string SuccessfulResidentPhotoResult = "SuccessfulResidentPhotoResult";

        public const string CancelResidentPhotoResult = "CancelResidentPhotoResult";

        public const string PermissionNotGrantedToCamera = "PermissionNotGrantedToCamera";

        /// <summary>
        /// Updating a stored photo reports Ok or NotOk rather than Successful or Unsuccessful.
        /// </summary>
        public const string UpdateResidentPhoto = "UpdateResidentPhoto";

        public const string UpdateResidentPhotoResultOk = "UpdateResidentPhotoResultOk";

        public const string UpdateResidentPhotoResultNotOk = "UpdateResidentPhotoResultNotOk";

        public const string ExceptionTakingResidentPhoto = "ExceptionTakingResidentPhoto";


        /// <summary>
        /// Item counts have a request and a result pair. UpdateMenuCount and
        /// SuccessfulIncidentCountResult are separate topics, not part of that pair.
        /// </summary>
        public const string GetItemCounts = "GetItemCounts";

        public const string SuccessfulItemCountsResult = "SuccessfulItemCountsResult";

        public const string UnsuccessfulItemCountsResult = "UnsuccessfulItemCountsResult";


        //Update the counts on the Menu Page.
        public const string UpdateMenuCount = "UpdateMenuCount";

        public const string SuccessfulIncidentCountResult = "SuccessfulIncidentCountResult";

        //Carts

        public const string SuccessfulCartsResult = "SuccessfulCartsResult";

        /// <summary>
        /// Cart topics: RequestCarts, this failure result and the success result just above, plus
        /// CartSelected for a chosen cart.
        /// </summary>
        public const string UnsuccessfulCartsResult = "UnsuccessfulCartsResult";

        public const string RequestCarts = "RequestCarts";

        public const string CartSelected = "CartSelected";

        //Users

        public const string RequestFacilityUsers = "RequestFacilityUsers";

        /// <summary>
        /// The facility users list has results here. A password reset for another user follows with
        /// its own success and failure pair.
        /// </summary>
        public const string SuccessfulFacilityUsersResult = "SuccessfulFacilityUsersResult";

        public const string UnsuccessfulFacilityUsersResult = "UnsuccessfulFacilityUsersResult";

        public const string SuccessfulPasswordReset = "SuccessfulPasswordReset";

        public const string UnsuccessfulPasswordReset = "UnsuccessfulPasswordReset";

        public const string ResetUserPassword = "ResetUserPassword";

        /// <summary>
        /// Patient tasks are requested for either the organization or one patient. Each scope has
        /// one result topic.
        /// </summary>
        public const string RequestPatientTasksForOrganization = "RequestPatientTasksForOrganization";

        public const string RequestPatientTasksForPatient = "RequestPatientTasksForPatient";


        public const string PatientTasksResultForPatient = "PatientTasksResultForPatient";
        public const string PatientTasksResultForOrganization = "PatientTasksResultForOrganization";


        public const string RequestPRNResultCodes = "RequestPRNResultCodes";

        public const string PRNResultCodesResult = "RequestPRNResultCodes";


        /// <summary>
        /// Completing a patient task declares a single result topic, with no success or failure
        /// split.
        /// </summary>
        public const string CompletePatientTask = "CompletePatientTask";

        public const string PatientTaskCompleteResult = "PatientTaskCompleteResult";

        /// <summary>
        /// Chart note topics pair each request or action with one …Result name and no success or
        /// failure split: categories, list, create and update.
        /// </summary>
        public const string RequestChartNoteCategories = "RequestChartNoteCategories";

        public const string ChartNoteCategoriesResult = "ChartNoteCategoriesResult";


        public const string RequestChartNotes = "RequestChartNotes";

        public const string ChartNotesResult = "ChartNotesResult";

        public const string CreateChartNote = "CreateChartNote";

        public const string CreateChartNoteResult = "CreateChartNoteResult";

        public const string UpdateChartNote = "UpdateChartNote";

        public const string UpdateChartNoteResult = "UpdateChartNoteResult";

        /// <summary>
        /// A selection event rather than a request, so it has no result partner.
        /// </summary>
        public const string ChartNoteCategorySelected = "ChartNoteCategorySelected";


        /// <summary>
        /// User notification topics mirror the message ones: get one, initial page, next page and a
        /// specific page, with one success and failure pair.
        /// </summary>
        public const string GetSpecificNotification = "GetSpecificNotification";

        public const string RequestInitialPageUserNotifications = "RequestInitialPageUserNotifications";

        public const string RequestPagedUserNotifications = "RequestPagedUserNotifications";

        public const string RequestSpecificPagedUserNotification = "RequestSpecificPagedUserNotification";


        public const string SuccessfulUserNotificationResult = "SuccessfulUserNotificationResult";
        public const string UnsuccessfulUserNotificationResult = "UnsuccessfulUserNotificationResult";


        /// <summary>
        /// Acknowledging a notification and commenting on it each declare only a success topic.
        /// </summary>
        public const string AcknowledgeUserNotification = "AcknowledgeUserNotification";

        public const string SuccessfulAcknowledgeUserNotificationResult = "SuccessfulAcknowledgeUserNotificationResult";

        public const string SuccessfulUserNotificationCommentResult = "SuccessfulUserNotificationCommentResult";



        /// <summary>
        /// Incident lists come in organization and patient scopes. The patient result values say
        /// "Patients" while the request says "Patient", so copy values exactly.
        /// </summary>
        public const string RequestOrganizationIncidents = "RequestOrganizationIncidents";

        public const string SuccessfulOrganizationIncidentsResults = "SuccessfulOrganizationIncidentsResults";

        public const string UnsuccessfulOrganizationIncidentsResults = "UnsuccessfulOrganizationIncidentsResults";

        public const string RequestPatientIncidents = "RequestPatientIncidents";

        public const string SuccessfulPatientsIncidentsResults = "SuccessfulPatientsIncidentsResults";

        public const string UnsuccessfulPatientsIncidentsResults = "UnsuccessfulPatientsIncidentsResults";

        /// <summary>
        /// A single incident request with its own result pair.
        /// </summary>
        public const string RequestIncident = "RequestIncident";

        public const string SuccessfulIncidentResult = "SuccessfulIncidentResult";

        public const string UnsuccessfulIncidentResult = "UnsuccessfulIncidentResult";

        /// <summary>
        /// Lists the patients linked to one incident, with a success and failure pair.
        /// </summary>
        public const string RequestPatientsForIncident = "RequestPatientsForIncident";

        public const string SuccessfulRequestPatientsForIncident = "SuccessfulRequestPatientsForIncident";

        public const string UnsuccessfulRequestPatientsForIncident = "UnsuccessfulRequestPatientsForIncident";

        /// <summary>
        /// Create, update and delete each pair with success and failure results named after the
        /// action.
        /// </summary>
        public const string CreateIncident = "CreateIncident";

        public const string SuccessfulCreateIncidentResult = "SuccessfulCreateIncidentResult";

        public const string UnsuccessfulCreateIncidentResult = "UnsuccessfulCreateIncidentResult";

        public const string UpdateIncident = "UpdateIncident";

        public const string SuccessfulUpdateIncidentResult = "SuccessfulUpdateIncidentResult";

        public const string UnsuccessfulUpdateIncidentResult = "UnsuccessfulUpdateIncidentResult";

        public const string DeleteIncident = "DeleteIncident";

        public const string SuccessfulDeleteIncidentResult = "SuccessfulDeleteIncidentResult";

        public const string UnsuccessfulDeleteIncidentResult = "UnsuccessfulDeleteIncidentResult";


        /// <summary>
        /// Patients on an incident are added, updated and removed. Each action has both result
        /// names.
        /// </summary>
        public const string AddPatientToIncident = "AddPatientToIncident";

        public const string SuccessfulAddPatientToIncidentResult = "SuccessfulAddPatientToIncidentResult";

        public const string UnsuccessfulAddPatientToIncidentResult = "UnsuccessfulAddPatientToIncidentResult";

        public const string UpdatePatientOnIncident = "UpdatePatientOnIncident";

        public const string SuccessfulUpdatePatientOnIncidentResult = "SuccessfulUpdatePatientOnIncidentResult";

        public const string UnsuccessfulUpdatePatientOnIncidentResult = "UnsuccessfulUpdatePatientOnIncidentResult";

        public const string RemovePatientFromIncident = "RemovePatientFromIncident";

        public const string SuccessfulRemovePatientFromIncidentResult = "SuccessfulRemovePatientFromIncidentResult";

        public const string UnsuccessfulRemovePatientFromIncidentResult = "UnsuccessfulRemovePatientFromIncidentResult";

        /// <summary>
        /// Witness statements follow the same add, update and remove pattern, and all three action
        /// values end in "ToIncident".
        /// </summary>
        public const string AddWitnessStatementToIncident = "AddWitnessStatementToIncident";

        public const string SuccessfulAddWitnessStatementToIncidentResult = "SuccessfulAddWitnessStatementToIncidentResult";

        public const string UnsuccessfulAddWitnessStatementToIncidentResult = "UnsuccessfulAddWitnessStatementToIncidentResult";

        public const string UpdateWitnessStatementToIncident = "UpdateWitnessStatementToIncident";

        public const string SuccessfulUpdateWitnessStatementToIncidentResult = "SuccessfulUpdateWitnessStatementToIncidentResult";

        public const string UnsuccessfulUpdateWitnessStatementToIncidentResult = "UnsuccessfulUpdateWitnessStatementToIncidentResult";

        public const string RemoveWitnessStatementToIncident = "RemoveWitnessStatementToIncident";

        public const string SuccessfulRemoveWitnessStatementToIncidentResult = "SuccessfulRemoveWitnessStatementToIncidentResult";

        public const string UnsuccessfulRemoveWitnessStatementToIncidentResult = "UnsuccessfulRemoveWitnessStatementToIncidentResult";


        /// <summary>
        /// Interface events for picking who reported an incident and for showing one, with no
        /// result topics.
        /// </summary>
        public const string IncidentReportedBySelected = "IncidentReportedBySelected";

        public const string ShowIncident = "ShowIncident";

        /// <summary>
        /// The incident type and contact result lookups declare success topics only.
        /// </summary>
        public const string RequestIncidentTypes = "RequestIncidentTypes";

        public const string SuccessfulRequestIncidentTypes = "SuccessfulRequestIncidentTypes";

        public const string RequestIncidentContactValidResults = "RequestIncidentContactValidResults";

        public const string SuccessfulRequestIncidentContactValidResults = "SuccessfulRequestIncidentContactValidResults";


        /// <summary>
        /// People contacted about an incident are added, updated and removed. The results declared
        /// below are update success, delete success, update failure, add success and add failure.
        /// </summary>
        public const string AddPersonContactedToIncident = "AddPersonContactedToIncident";

        public const string UpdatePersonContactedToIncident = "UpdatePersonContactedToIncident";

        public const string RemovePersonContactedToIncident = "UpdatePersonContactedToIncident";

        public const string SuccessfulUpdatePersonContactedToIncidentResult = "SuccessfulUpdatePersonContactedToIncidentResult";

        public const string SuccessfulDeletePersonContactedToIncidentResult = "SuccessfulDeletePersonContactedToIncidentResult";

        public const string UnsuccessfulUpdatePersonContactedToIncidentResult = "UnsuccessfulUpdatePersonContactedToIncidentResult";

        public const string SuccessfulAddPersonContactedToIncidentResult = "SuccessfulAddPersonContactedToIncidentResult";

        public const string UnsuccessfulAddPersonContactedToIncidentResult = "UnsuccessfulAddPersonContactedToIncidentResult";

        /// <summary>
        /// The patient contacts for an incident have a request and a success result only.
        /// </summary>
        public const string RequestIncidentPatientContacts = "RequestIncidentPatientContacts";

        public const string SuccessfulRequestIncidentPatientContactsResult = "SuccessfulRequestIncidentPatientContactsResult";


        /// <summary>
        /// Document topics: list, reference type and attachment requests, then create, update and
        /// delete. Each has a success and failure result.
        /// </summary>
        public const string RequestDocuments = "RequestDocuments";

        public const string SuccessfulRequestDocumentsResults = "SuccessfulRequestDocumentsResults";

        public const string UnsuccessfulRequestDocumentsResults = "UnsuccessfulRequestDocumentsResults";

        public const string RequestDocReferenceType = "RequestDocReferenceType";
        public const string SuccessfulRequestDocReferenceTypeResults = "SuccessfulRequestDocReferenceTypeResults";

        public const string UnsuccessfulRequestDocReferenceTypeResults = "UnsuccessfulRequestDocReferenceTypeResults";

        public const string GetAttachment = "GetAttachment";

        public const string SuccessfulGetAttachmentResults = "SuccessfulGetAttachmentResults";

        public const string UnsuccessfulGetAttachmentResults = "UnsuccessfulGetAttachmentResults";


        public const string CreateDocument = "CreateDocument";

        public const string SuccessfulCreateDocumentResults = "SuccessfulCreateDocumentResults";

        public const string UnsuccessfulCreateDocumentResults = "UnsuccessfulCreateDocumentResults";

        public const string UpdateDocument = "UpdateDocument";

        public const string SuccessfulUpdateDocumentResults = "SuccessfulUpdateDocumentResults";

        public const string UnsuccessfulUpdateDocumentResults = "UnsuccessfulUpdateDocumentResults";

        public const string DeleteDocument = "DeleteDocument";

        public const string SuccessfulDeleteDocumentResults = "SuccessfulDeleteDocumentResults";

        public const string UnsuccessfulDeleteDocumentResults = "UnsuccessfulDeleteDocumentResults";


        /// <summary>
        /// Contact selector topics: a lookup-type request, a contact request, the chosen contacts
        /// and one success result.
        /// </summary>
        public const string RequestContactLookupTypes = "RequestContactLookupTypes";

        public const string RequestContactSelectorContacts = "RequestContactSelectorContacts";

        public const string ContactSelectorSelectedContacts = "ContactSelectorSelectedContacts";

        public const string SuccessfulRequestSelectorContactsResult = "SuccessfulRequestSelectorContactsResult";

        /// <summary>
        /// Push token topics for sending at login, receiving a token and failing to register.
        /// </summary>
        public const string SendPushTokenAtLogin = "SendPushTokenAtLogin";

        public const string ReceivedPushNotificationToken = "ReceivedPushNotificationToken";


        /// <summary>
        /// Incoming push and remote notifications, a detail request, and one processed topic each
        /// for user messages, user notifications and facility tasks.
        /// </summary>
        public const string ReceivedPushNotification = "ReceivedPushNotification";

        public const string FailedToRegisterPushNotificationToken = "FailedToRegisterPushNotificationToken";

        public const string ReceivedRemoteNotification = "ReceivedRemoteNotification";

        public const string RequestRemoteNotificationDetail = "RequestRemoteNotificationDetail";


        public const string ProcessedRemoteUserMessage = "ProcessedRemoteUserMessage";

        public const string ProcessedRemoteUserNotification = "ProcessedRemoteUserNotification";


        public const string ProcessedRemoteFacilityTask = "ProcessedRemoteFacilityTask";



        //ExceptionType

        public const string URINotFound = "URINotFound";
        /// <summary>
        /// Listed under the exception-type heading rather than as request topics.
        /// </summary>
        public const string InternalException = "InternalException";

        // For Displaying Exceptions
        public const string DisplayException = "DisplayException";

        // For App Logging
        public const string ApplicationLogging = "ApplicationLogging";
        /// <summary>
        /// Logging and debug topics, kept apart from DisplayException.
        /// </summary>
        public const string DebugMessage = "DebugMessage";

        /// <summary>
        /// App navigation and session events for the main page, an unauthorized state and the about
        /// page.
        /// </summary>
        public const string ShowMainPage = "ShowMainPage";
        public const string UnAuthorized = "UnAuthorized";
        public const string ShowAboutPage = "ShowAboutPage";

        /// <summary>
        /// Reports a back button press as its own event.
        /// </summary>
        public const string BackButtonPressed = "BackButtonPressed";

        /// <summary>
        /// Has no result partner, unlike most topics above.
        /// </summary>
        public const string ClearAttachments = "ClearAttachments";

        /// <summary>
        /// Navigation event for the diagnostics page.
        /// </summary>
        public const string ShowDiagnosticsPage = "ShowDiagnosticsPage";

        /// <summary>
        /// 500 is the standard HTTP status for an internal server error. Only the name ties this
        /// topic to it.
        /// </summary>
        public const string GenerateHttp500 = "GenerateHttp500";

       
    }
}

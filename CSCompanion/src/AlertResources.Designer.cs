namespace CSCompanion {
    using System;
    using System.Reflection;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AlertResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AlertResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = 
                        new global::System.Resources.ResourceManager("CSCompanion.AlertResources", typeof(AlertResources).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string Label_Ok {
            get {
                return ResourceManager.GetString("Label_Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string Label_Cancel {
            get {
                return ResourceManager.GetString("Label_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username cannot be empty.
        /// </summary>
        public static string Login_NoUsername {
            get {
                return ResourceManager.GetString("Login_NoUsername", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login Error.
        /// </summary>
        public static string Login_Title {
            get {
                return ResourceManager.GetString("Login_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server Error.
        /// </summary>
        public static string Server_Error {
            get {
                return ResourceManager.GetString("Server_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown Server Exception occured.
        /// </summary>
        public static string Server_Error_Text {
            get {
                return ResourceManager.GetString("Server_Error_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login unsuccessful.
        /// </summary>
        public static string Login_Unsucessful {
            get {
                return ResourceManager.GetString("Login_Unsucessful", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UnAuthorized{0}{0}Please logout and login again.
        /// </summary>
        public static string Server_UnAuthorized {
            get {
                return ResourceManager.GetString("Server_UnAuthorized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message from Server: .
        /// </summary>
        public static string Server_RemoteMessage {
            get {
                return ResourceManager.GetString("Server_RemoteMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown Server Exception occurred.
        /// </summary>
        public static string Unknown_Server_Exception {
            get {
                return ResourceManager.GetString("Unknown_Server_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alerts.
        /// </summary>
        public static string UserNotification_Title {
            get {
                return ResourceManager.GetString("UserNotification_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no alerts.
        /// </summary>
        public static string UserNotification_None {
            get {
                return ResourceManager.GetString("UserNotification_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login.
        /// </summary>
        public static string Login_Text {
            get {
                return ResourceManager.GetString("Login_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logout.
        /// </summary>
        public static string Logout_Text {
            get {
                return ResourceManager.GetString("Logout_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send.
        /// </summary>
        public static string Task_Completion {
            get {
                return ResourceManager.GetString("Task_Completion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All required data fields must be entered to complete this task.
        /// </summary>
        public static string Task_Needs_Data {
            get {
                return ResourceManager.GetString("Task_Needs_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A reason must be selected if this is a correctional administration.
        /// </summary>
        public static string Task_Needs_EarlyLateReason {
            get {
                return ResourceManager.GetString("Task_Needs_EarlyLateReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A reason must be selected for an exception.
        /// </summary>
        public static string Task_Needs_Exception {
            get {
                return ResourceManager.GetString("Task_Needs_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Administration result flagged as a number but a non-numerical value was entered.
        /// </summary>
        public static string Task_Not_Number {
            get {
                return ResourceManager.GetString("Task_Not_Number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid values were not provided for result field.
        /// </summary>
        public static string Task_ValidValues_NotProvided {
            get {
                return ResourceManager.GetString("Task_ValidValues_NotProvided", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Administration result flagged as a number but the value did not meet the valid values criteria.
        /// </summary>
        public static string Task_Number_Not_In_Range {
            get {
                return ResourceManager.GetString("Task_Number_Not_In_Range", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Administration result flagged as required but no type was specified. Please cancel the task and contact your administrator.
        /// </summary>
        public static string Task_Result_Required_No_Type {
            get {
                return ResourceManager.GetString("Task_Result_Required_No_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal Exception.
        /// </summary>
        public static string Internal_Exception {
            get {
                return ResourceManager.GetString("Internal_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are not a member of a facility.
        /// </summary>
        public static string Not_Facility_Member {
            get {
                return ResourceManager.GetString("Not_Facility_Member", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid entitlement password.
        /// </summary>
        public static string Invalid_Entitlement_Password {
            get {
                return ResourceManager.GetString("Invalid_Entitlement_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TeltaLor Sever Error.
        /// </summary>
        public static string TeltaLor_Sever_Error {
            get {
                return ResourceManager.GetString("TeltaLor_Sever_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A problem has occurred{0}{0}Message: {1}{0}Code: {2}.
        /// </summary>
        public static string TeltaLor_Sever_Error_Default_message {
            get {
                return ResourceManager.GetString("TeltaLor_Sever_Error_Default_message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message has been solved..
        /// </summary>
        public static string Message_Header {
            get {
                return ResourceManager.GetString("Message_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The supplied id does not represent and existing resident/user/organization/response id.
        /// </summary>
        public static string Message_Parameters_Invalid {
            get {
                return ResourceManager.GetString("Message_Parameters_Invalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You do not have a passcode set. Please contact your administrator..
        /// </summary>
        public static string Passcode_Does_Not_Exist_text {
            get {
                return ResourceManager.GetString("Passcode_Does_Not_Exist_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to determine if the user&apos;s passcode is set. Please contact your administrator..
        /// </summary>
        public static string Unable_To_Determine_If_Passcode_Is_Set {
            get {
                return ResourceManager.GetString("Unable_To_Determine_If_Passcode_Is_Set", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Incorrect Username or Password..
        /// </summary>
        public static string FailedPasswordLoginResult {
            get {
                return ResourceManager.GetString("FailedPasswordLoginResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TeltaLor Companion.
        /// </summary>
        public static string Application_Title {
            get {
                return ResourceManager.GetString("Application_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Permission to camera needs to be grated to use the camera from within organization tasks..
        /// </summary>
        public static string No_Permission_Camera {
            get {
                return ResourceManager.GetString("No_Permission_Camera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exception.
        /// </summary>
        public static string Exception_Alert_Title {
            get {
                return ResourceManager.GetString("Exception_Alert_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A result field required a result.
        /// </summary>
        public static string No_Results_PatientTask {
            get {
                return ResourceManager.GetString("No_Results_PatientTask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A new password must be entered if a current password is entered.
        /// </summary>
        public static string No_New_password {
            get {
                return ResourceManager.GetString("No_New_password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} field is required..
        /// </summary>
        public static string Chart_Note_Invalid {
            get {
                return ResourceManager.GetString("Chart_Note_Invalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assigning a task to user&apos;s requires a numerical id to the local database. This implies the user does not exist on the database..
        /// </summary>
        public static string Assign_Facility_Task_No_User {
            get {
                return ResourceManager.GetString("Assign_Facility_Task_No_User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The new password must match the format specified in the placeholder.
        /// </summary>
        public static string Invalid_Change_Password {
            get {
                return ResourceManager.GetString("Invalid_Change_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following fields are required: Date, Location, Time, Type, and Details.
        /// </summary>
        public static string Invalid_Incident_Model {
            get {
                return ResourceManager.GetString("Invalid_Incident_Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following fields are required: Name and Relationship.
        /// </summary>
        public static string Invalid_Incident_Witness_Model {
            get {
                return ResourceManager.GetString("Invalid_Incident_Witness_Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following field is required: Description.
        /// </summary>
        public static string Invalid_Incident_Attachment_Model {
            get {
                return ResourceManager.GetString("Invalid_Incident_Attachment_Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following fields are required: Name and Method.
        /// </summary>
        public static string Invalid_Incident_Person_Contacted_Model {
            get {
                return ResourceManager.GetString("Invalid_Incident_Person_Contacted_Model", resourceCulture);
            }
        }
    }
}

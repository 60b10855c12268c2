namespace QuickMar.Security
{
    /// <summary>
    /// Rights a user may hold. Each value is the index of that right in UserInfo.PermissionArray,
    /// and document reference types send their permissions as these values.
    /// </summary>
    public enum SecurityRight
    {
        Messages = 0,
        OrganizationTasks = 1,
        UserNotifications = 2,
        SecurityView = 3,
        ResidentView = 4,
        phiChartNoteAdd = 5,
        PatientTaskEdit = 6,
        phiChartNoteUpdateAll = 7,
        Incidents = 8,
        IncidentReview = 9,
        ResidentPhotoSubmit = 10,
        IncidentReportingManagement = 11,
        Contacts = 12
    }
}

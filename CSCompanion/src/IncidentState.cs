namespace CSCompanion
{
    /// <summary>
    /// Whether an incident edit page creates a new record or edits an existing one.
    /// </summary>
    public enum IncidentState
    {
        New,
        Edit
    }
}

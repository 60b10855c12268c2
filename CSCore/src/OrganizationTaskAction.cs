/*
 * Task actions numbered 0 to 2. Assign comes first, so it is the default value.
 */
namespace CSCore
{
    public enum OrganizationTaskAction
    {
        Assign = 0,
        Close,
        CloseIncomplete
    }
}

/*
 * Fixed status text values for incidents, kept as constants so every comparison uses the exact
 * same spelling.
 */
namespace TeltaLor.Incidents.Common
{
    public static class IncidentStatus
    {
        public const string InProgress = "In Progress";
        public const string Documented = "Documented";
        public const string Completed = "Completed";
    }
}

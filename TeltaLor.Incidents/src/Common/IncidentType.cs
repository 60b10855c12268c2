/*
 * Pairs an incident type's key name with its display label.
 */
namespace TeltaLor.Incidents.Common
{
    public class IncidentType
    {
        public virtual string Name { get; set; }
        public virtual string Label { get; set; }
    }
}

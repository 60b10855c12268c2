/*
 * Exposes an incident type's Name and Label for a selectable list; both read straight through to
 * the wrapped type, and change notices for them are raised once the type is stored.
 */
using TeltaLor.Incidents.Common;

namespace CSCompanion
{
    public class VMIncidentType : VMSelectableItem
    {
        IncidentType _incidentType;

        public VMIncidentType(IncidentType incidentType)
        {
            _incidentType = incidentType;
            OnPropertyChanged("Name");
            OnPropertyChanged("Label");
        }

        public string Name
        {
            get { return _incidentType.Name; }
        }

        public string Label
        {
            get { return _incidentType.Label; }
        }
    }
}

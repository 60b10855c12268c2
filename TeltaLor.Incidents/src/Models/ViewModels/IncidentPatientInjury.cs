/*
 * One injury recorded for an incident patient, placed by MapPoint, Number and View, with body
 * part, area, injury kind, size and notes all kept as strings.
 */
using System;

namespace TeltaLor.Incidents.Models.ViewModels
{
    public class IncidentPatientInjury
    {
        public IncidentPatientInjury()
        {

        }

        public Guid? Id { get; set; }
        public Guid IncidentPatientId { get; set; }
        public string MapPoint { get; set; }
        public int Number { get; set; }
        public string View { get; set; }
        public string BodyPart { get; set; }
        public string Area { get; set; }
        public string Injury { get; set; }
        public string InjurySize { get; set; }
        public string Notes { get; set; }
    }
}

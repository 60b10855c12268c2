/*
 * Turns a resident's injury records into row view models for a list, plus a flag that tells the
 * view to show a no-data message instead. ApplyInjuriesToViewModel replaces the whole list on each
 * call, and until it is first called Injuries is null. Each row wraps one injury and joins its
 * parts into two display strings.
 */
using TeltaLor.Incidents.Models.ViewModels;
using NodaTime;
using System.Collections.Generic;
using System.Linq;



namespace CSCompanion
{
    public class VMIncidentPatientInjuries : VMBase
    {
        private IList<VMIncidentPatientInjury> _injuries;
        private string _residentsName;
        private bool _displayNoDataFound;

        public VMIncidentPatientInjuries()
        {
        }

        public IList<VMIncidentPatientInjury> Injuries
        {
            get { return _injuries; }
            set
            {
                this.SetProperty(ref _injuries, value);
            }
        }

        /// <summary>
        /// True means there is nothing to show.
        /// </summary>
        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set
            {
                this.SetProperty(ref _displayNoDataFound, value);
            }
        }

        public string ResidentsName
        {
            get { return _residentsName; }
            set
            {
                this.SetProperty(ref _residentsName, value);
            }
        }

        /// <summary>
        /// The input is enumerated twice, once by Count() and once by the loop, so it should be a
        /// sequence that can be read again.
        /// </summary>
        public void ApplyInjuriesToViewModel(IEnumerable<IncidentPatientInjury> injuries)
        {
            // On empty or null input the list is emptied and the no-data flag is set.
            if (injuries != null && injuries.Count() > 0)
            {
                var vmInjuries = new List<VMIncidentPatientInjury>();
                foreach (var injury in injuries)
                {
                    var d = new VMIncidentPatientInjury(injury);
                    vmInjuries.Add(d);
                }
                // The old list is replaced, not changed in place, so the view receives a new
                // reference on every call.
                this.Injuries = vmInjuries;
                this.DisplayNoDataFound = false;
            }
            else
            {
                this.Injuries = new List<VMIncidentPatientInjury>();
                this.DisplayNoDataFound = true;
            }
        }
    }

    /// <summary>
    /// A read-only row over one injury record; it keeps the record reference and reads every value
    /// from it on demand.
    /// </summary>
    public class VMIncidentPatientInjury : VMBase
    {
        private IncidentPatientInjury _injury;

        public VMIncidentPatientInjury(IncidentPatientInjury injury)
        {
            this._injury = injury;
        }

        public string BodyPartAndArea
        {
            get
            {
                // Example: body part "Arm" with area "Left" gives "Arm:Left", an area alone gives
                // "Left", and a body part alone gives "Arm:" with the colon kept.
                var bp = !string.IsNullOrEmpty(this.BodyPart) ? this.BodyPart + ":" : "";
                var area = !string.IsNullOrEmpty(this.Area) ? this.Area : "";

                return bp + area;
            }
        }

        public string BodyPart
        {
            get { return this._injury.BodyPart; }
        }

        public string Area
        {
            get { return this._injury.Area; }
        }

        public string InjuryAndInjurySize
        {
            get
            {
                // Follows the same joining rule as BodyPartAndArea: injury "Bruise" with size
                // "2cm" gives "Bruise:2cm", and both empty give an empty string.
                var injury = !string.IsNullOrEmpty(this.Injury) ? this.Injury + ":" : "";
                var size = !string.IsNullOrEmpty(this.InjurySize) ? this.InjurySize : "";

                return injury + size;
            }
        }

        public string Injury
        {
            get { return this._injury.Injury; }
        }

        public string InjurySize
        {
            get { return this._injury.InjurySize; }
        }

        public string Notes
        {
            get { return this._injury.Notes; }
        }
    }
}

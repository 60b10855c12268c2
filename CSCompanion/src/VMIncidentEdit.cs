/*
 * Backs the create and edit page for one incident, writing most field edits straight into the
 * wrapped incident. The date and time pickers are held separately, and each change to either
 * recombines them into the incident's local date-time. State decides whether that value is reset
 * to the current clock time (New) or read back from the incident. Incident types are loaded once
 * into an observable collection, and selecting one writes its name to the incident. After a save,
 * ApplyNewIncident swaps in the stored incident and switches the page to edit mode. ModelIsValid
 * requires a type and a non-blank title.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using TeltaLor.Clock;
using TeltaLor.Incidents.Common;
using TeltaLor.Incidents.Models.ViewModels;

using CSCore;

using NodaTime;

namespace CSCompanion
{
    //--------------------------------------------------------
    //--------------------------------------------------------
    //--------------------------------------------------------
    public class VMIncidentEdit : VMBase
    {
        /// <summary>
        /// Written only through State, whose setter also reloads the pickers.
        /// </summary>
        IncidentState _state;

        /// <summary>
        /// Picker values; each change rebuilds _incident.IncidentDateTime from both of them.
        /// </summary>
        private TimeSpan _time;
        private DateTime _date;
        private Incident _incident;
        private string _reportedByName;

        /// <summary>
        /// Filled once by ApplyIncidentTypes and not replaced elsewhere in this class.
        /// </summary>
        private ObservableCollection<VMIncidentType> _incidentTypes;
        private VMIncidentType _incidentType;
        private string _incidentTypeLabel;

        private bool _isEdit;
        private bool _isNew;

        //-------------------------------------------------
        //-------------------------------------------------
        //-------------------------------------------------
        // Constructor
        public VMIncidentEdit(Incident incident, IncidentState state = IncidentState.Edit) : base()
        {
            _incident = incident;
            _incidentTypes = new ObservableCollection<VMIncidentType>();

            //--------------------------
            this.State = state;
            // State is set first because SetupIncidentDateTime branches on it; for New, the
            // incident's date-time is overwritten with the clock time here.
            this.IsEdit = _state == IncidentState.Edit;
            this.IsNew = _state == IncidentState.New;

            // Runs a second time, since the State setter already ran it; for New, both runs read
            // the current clock.
            this.SetupIncidentDateTime();
            // Raises the batch so bindings pick up the incident's initial values.
            this.OnPropertyNotifications();
        }

        //------------------------------
        public Incident TheIncident
        {
            get { return _incident; }
        }

        //------------------------------
        public IncidentState State
        {
            get { return _state; }
            // Changing state re-reads the date and time; for New it overwrites the incident time
            // with the current clock time.
            set { 
                _state = value;
                SetupIncidentDateTime(); 
            }
        }

        //------------------------------
        public bool IsEdit
        {
            get { return _isEdit; }
            private set { SetProperty(ref _isEdit, value); }
        }

        //-------------------------------
        public bool IsNew
        {
            get { return _isNew; }
            private set { SetProperty(ref _isNew, value); }
        }

        //-------------------------------
        public string PageTitle
        {
            get
            { 
                // A New incident always shows the fixed title, whatever has been typed.
                if (this.State == IncidentState.New)
                {
                    return "New Incident";
                }
                else
                {
                    if (this.Title.Length > 15)
                    {
                        // For example, "Medication error report" shows as "Medication err".
                        return this.Title.Substring(0, 14);
                    }
                    else
                    {
                        return this.Title;
                    }
                }
            }
        }

        //--------------------------
        public ObservableCollection<VMIncidentType> IncidentTypes
        {
            get { return _incidentTypes; }
            set { SetProperty(ref _incidentTypes, value); }
        }

        //-------------------------
        public VMIncidentType IncidentType
        {
            get { return _incidentType; }
            set {
                SetProperty(ref _incidentType, value);
                // A null type throws here, as the name is read from the value.
                _incident.IncidentType = value.Name;
                _incidentTypeLabel = value.Label;
                OnPropertyChanged("IncidentTypeLabel");
            }
        }

        public string IncidentTypeLabel
        {
            get { return _incidentTypeLabel; }
            set { SetProperty(ref _incidentTypeLabel, value); }
        }


        //------------------------------
        public string Title
        {
            get { return _incident.Title; }
            set { SetProperty(_incident, value); }
        }

        /// <summary>
        /// Nullable in type, but the getter never returns null.
        /// </summary>
        public int? Number
        {
            // Unsaved incidents with a number of zero or less show 0.
            get { return (_incident.Number > 0) ? _incident.Number : 0; }
            // Private and not called in this class; the value shown always comes from the
            // incident.
            private set { SetProperty(_incident, value); }
        }

        //---------------------------------
        public string Location
        {
            get { return _incident.Location; }
            set { SetProperty(_incident, value); }
        }

        //---------------------------------
        public string Description
        {
            get { return _incident.Description; }
            set { SetProperty(_incident, value); }
        }

        //---------------------------------
        public string ReportedByName
        {
            get { return _reportedByName; }
            set{ SetProperty(ref _reportedByName, value); }
        }

        //---------------------------------
        public DateTime IncidentDate
        {
            get { return _date; }
            set { 
                SetProperty(ref _date, value);
                // Each date or time change rewrites the incident's local date-time from both
                // pickers.
                SetIncidentDateTimeFromSelected(_date, _time);
            }
        }

        //---------------------------------
        public TimeSpan IncidentTime
        {
            get { return _time; }
            set { 
                SetProperty(ref _time, value);
                SetIncidentDateTimeFromSelected(_date, _time);
            }
        }

        //--------------------------------------
        //--------------------------------------
        //--------------------------------------
        // Functions
        public bool ModelIsValid()
        {
            bool result = true;
            if(string.IsNullOrEmpty(_incident.IncidentType))
            {
                // Type is checked before title; either missing makes the model invalid.
                result = false;
            }
            else if(string.IsNullOrEmpty(_incident.Title) || string.IsNullOrWhiteSpace(_incident.Title))
            {
                result = false;
            }

            return result;
        }

        //----------------------
        public void ApplyReportedByUser(VMFacilityUser user)
        {
            if (user != null)
            {
                // Throws if the user Id is not a Guid.
                _incident.ReportedBy = Guid.Parse(user.Id);
                // Also sets the displayed "Last, First" name through the notifying property.
                this.ReportedByName = user.LastName + ", " + user.FirstName;
            }
        }

        //----------------------
        public void ApplyNewIncident(Incident incident)
        {
            if(incident != null)
            {
                _incident = incident;
                var ui = SecurityManager.UserInfo;
                // An incident saved without a chosen reporter is reported by the current user.
                if (string.IsNullOrEmpty(_reportedByName))
                    _reportedByName = ui.FullName;
                // Setting State to Edit reloads the pickers from the saved incident's date-time;
                // SetupIncidentDateTime runs again a few lines below.
                this.State = IncidentState.Edit;
                this.IsEdit = true;
                this.IsNew = false;
                // Throws when no loaded type matches the saved incident's type name, because the
                // IncidentType setter reads the null value.
                this.IncidentType = this.IncidentTypes.Where(it => it.Name == _incident.IncidentType).FirstOrDefault();
                // Repeats the label the IncidentType setter has just stored.
                this.IncidentTypeLabel = this.IncidentType.Label;
                this.SetupIncidentDateTime();

                OnPropertyNotifications();
            }
        }

        //---------------------------
        public void ApplyIncidentTypes(List<IncidentType> incidentTypes)
        {
            if (incidentTypes != null && incidentTypes.Count > 0)
            {
                // Types are added sorted by name, once: the page asks for them each time it appears.
                if (IncidentTypes.Count == 0)
                {
                    // For example, "Injury" and "Fall" are added as "Fall", then "Injury".
                    foreach (IncidentType it in incidentTypes.OrderBy(t => t.Name))
                    {
                        VMIncidentType viewModel = new VMIncidentType(it);
                        IncidentTypes.Add(viewModel);
                    }
                }

                // Preselects the incident's current type when a matching name exists.
                VMIncidentType selectedType = IncidentTypes.Where(it => it.Name == _incident.IncidentType).FirstOrDefault();

                if (selectedType != null)
                {
                    // Selecting the type also writes its name back to the incident and refreshes
                    // the label.
                    this.IncidentType = selectedType;
                    this.IncidentTypeLabel = this.IncidentType.Label;
                }
            }
        }


        //--------------------------
        private void SetIncidentDateTimeFromSelected(DateTime dt, TimeSpan ts)
        {
            // Seconds from the time picker are dropped; 14:30:45 becomes 14:30.
            _incident.IncidentDateTime = new LocalDateTime(
                dt.Year,
                dt.Month,
                dt.Day,
                ts.Hours,
                ts.Minutes);
        }

        //-------------------------
        private void SetupIncidentDateTime()
        {
            // The clock is read on every call, so App.clockService must be set before this view
            // model is built.
            var clock = App.clockService.Clock;
            
            if (this.State == IncidentState.New)
            {
                _incident.IncidentDateTime = clock.GetLocalDateTime();
                var localDateTime = _incident.IncidentDateTime;
                // Setting IncidentDate first writes the incident with the old _time, and
                // IncidentTime then completes it, so both must be set in this order.
                this.IncidentDate = new DateTime(localDateTime.Year, localDateTime.Month, localDateTime.Day);
                // Seconds are kept in the picker value but dropped when the incident is rewritten.
                this.IncidentTime = new TimeSpan(localDateTime.Hour, localDateTime.Minute, localDateTime.Second);
            }
            else
            {
                // For Edit, the incident's own date-time is read back and then rewritten by the
                // two setters, losing its seconds.
                var localDateTime = _incident.IncidentDateTime;
                this.IncidentDate = new DateTime(localDateTime.Year, localDateTime.Month, localDateTime.Day);
                this.IncidentTime = new TimeSpan(localDateTime.Hour, localDateTime.Minute, localDateTime.Second);
            }
        }

        //------------------------
        private void OnPropertyNotifications()
        {
            // These names match the public properties, so views bound to them re-read all incident
            // fields.
            OnPropertyChanged("Number");
            OnPropertyChanged("Title");
            OnPropertyChanged("IncidentDate");
            OnPropertyChanged("IncidentTime");
            OnPropertyChanged("IncidentType");
            OnPropertyChanged("IncidentTypeLabel");
            OnPropertyChanged("Location");
            OnPropertyChanged("Description");
            OnPropertyChanged("ReportedByName");
        }
    }
}

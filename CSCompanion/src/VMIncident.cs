/*
 * Wraps one incident for a list row and a read-only detail page. The view model is filled in
 * stages that may arrive in any order. ApplyIncidentDetailToViewModel swaps in the full incident
 * and resolves its type label. ApplyIncidentTypes supplies the type list and re-applies a detail
 * that was already received. ApplyReprtedByUser turns the reporter's id into a "Last, First" name.
 * Setting DocRefType recomputes whether attachments may be viewed. After a detail is applied, a
 * batch of property-changed events refreshes the bound fields.
 */
using System.Collections.Generic;
using System.Linq;

using TeltaLor.Client.Models;
using TeltaLor.Clock;
using TeltaLor.Documents.Models.ViewModels;
using TeltaLor.Incidents.Common;
using TeltaLor.Incidents.Models.ViewModels;

using CSCore;

using NodaTime;
using System;
using QuickMar.Security;

namespace CSCompanion
{
    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    public class VMIncident : VMBase
    {
        private UserInfo _ui;
        private DocumentReferenceType _docRefType;

        private Incident _incident;
        /// <summary>
        /// Latest detail applied; kept so a later ApplyIncidentTypes call can still resolve the
        /// type label.
        /// </summary>
        private IncidentDetail _incidentDetail;
        private string _reportedByName;
        private bool _userCanEdit;
        private bool _userCanViewAttachment;

        private string _incidentTypeLabel;
        /// <summary>
        /// Null until ApplyIncidentTypes receives a non-empty list.
        /// </summary>
        private List<IncidentType> _incidentTypes;

        //-------------------------------------------------------------
        //-------------------------------------------------------------
        //-------------------------------------------------------------
        // Constructor
        //---------------------------
        public VMIncident(Incident incident)
        {
            _incident = incident;
            _incidentDetail = null;
            _reportedByName = "";

            // Edit rights come from IncidentReview and are fixed at construction.
            _ui = SecurityManager.UserInfo;
            var securityRights = new List<SecurityRight>() { SecurityRight.IncidentReview };
            _userCanEdit = UserHasRights(securityRights);
        }

        public Incident TheIncident
        {
            get { return _incident; }
        }

        //---------------------------
        public DocumentReferenceType DocRefType
        {
            get { return _docRefType; }
            set {
                SetProperty(ref _docRefType, value);
                // The document type's view permission value is cast directly to a SecurityRight;
                // the change event that follows uses the public read-only property's name, since
                // that property has no setter to raise it.
                List<SecurityRight> rights = new List<SecurityRight>() { (SecurityRight)_docRefType.ViewPermission };
                _userCanViewAttachment = UserHasRights(rights);
                OnPropertyChanged("UserCanViewAttachments");
            }
        }
        //--------------------------------------------------------------
        //--------------------------------------------------------------
        // Properties

        //--------------------------
        public string ListTitle
        {
            get
            {
                // Titles over 20 characters are cut to 19, so a 25-character title shows as
                // "Number-" plus its first 19 characters.
                string title = (_incident.Title.Length > 20) ? _incident.Title.Substring(0, 19) : _incident.Title;

                // For example, number 42 with title "Fall" gives "42-Fall".
                return String.Format("{0}-{1}", _incident.Number, title);
            }
        }
        //--------------------------
        public string PageTitle
        {
            get 
            {
                // Titles over 15 characters are cut to 14 characters for the page header.
                if (this.Title.Length > 15)
                {
                    // For example, "Medication error report" (23 characters) shows as "Medication
                    // err".
                    return this.Title.Substring(0, 14);
                }
                else
                {
                    return this.Title;
                }
            }
        }

        //--------------------------
        public bool UserCanEdit
        {
            get { return _userCanEdit; }
        }

        //--------------------------
        public bool UserCanViewAttachments
        {
            get { return _userCanViewAttachment; }
        }

        //--------------------------
        public string Title
        {
            get { return _incident.Title; }
            set { SetProperty(_incident, value); }
        }

        public LocalDateTime IncidentDateTime
        {
            get { return _incident.IncidentDateTime; }
            set { SetProperty(_incident, value); }
        }

        public string FormattedIncidentDateTime
        {
            get
            {
                var clock = App.clockService.Clock;
                // Formatted with the current user clock on every read, so App.clockService must be
                // set before this binds.
                return UserClockServiceSmartFormat.SmartDateTime(clock, this.IncidentDateTime);
            }
        }

        public string IncidentType
        {
            get { return _incident.IncidentType; }
            private set { SetProperty(_incident, value); }
        }

        public int Number
        {
            get { return _incident.Number; }
            private set { SetProperty(_incident, value); }
        }

        public string IncidentTypeLabel
        {
            get { return _incidentTypeLabel; }
            set { SetProperty(ref _incidentTypeLabel, value); }
        }

        public string Location
        {
            get { return _incident.Location; }
            set { SetProperty(_incident, value); }
        }

        public string Description
        {
            get { return _incident.Description; }
            set { SetProperty(_incident, value); }
        }

        public string ReportedByName
        {
            get { return _reportedByName; }
        }

        //-------------------------------------------------------------
        //-------------------------------------------------------------
        //-------------------------------------------------------------
        // Functions
        public void ApplyIncidentTypes(List<IncidentType> incidentTypes)
        {
            // A null or empty list is ignored, keeping any types received earlier.
            if(incidentTypes != null && incidentTypes.Count > 0)
            {
                _incidentTypes = incidentTypes;
                // A detail that arrived first gets its type label now.
                if (_incidentDetail != null)
                    ApplyIncidentDetailToViewModel(_incidentDetail);
            }
        }

        //-------------------------------
        public void ApplyIncidentDetailToViewModel(IncidentDetail incidentDetail)
        {
            if(incidentDetail != null)
            {
                // The detail's incident replaces the one given at construction, so ListTitle,
                // Title and the other pass-through getters read it from now on.
                _incident = incidentDetail.Incident;
                _incidentDetail = incidentDetail;

                // Matches by exact, case-sensitive name; the null-conditional yields null while no
                // types have arrived, leaving the label unset.
                IncidentType type = _incidentTypes?.Where(it => it.Name == _incident.IncidentType).FirstOrDefault();
                // Without a matching type name, the previous label is kept.
                if(type != null)
                {
                    this.IncidentTypeLabel = type.Label;
                }

                OnPropertyNotifications();
            }
        }

        //-------------------------------
        public void ApplyReprtedByUser(List<FacilityUser> facilityUsers)
        {
            if (facilityUsers != null)
            {
                if (_incident.ReportedBy != null)
                {
                    // The reporter Guid's text is compared with each user Id ignoring case, so an
                    // upper-case Id still matches the lower-case text that Guid.ToString produces.
                    FacilityUser user = facilityUsers.Where(u => u.Id.Equals(_incident.ReportedBy.ToString(), System.StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                    if (user != null)
                    {
                        // For example, last name "Smith" and first name "Jane" give "Smith, Jane".
                        _reportedByName = user.LastName + ", " + user.FirstName;
                        // Raised only when a match is found; otherwise the name stays as it was,
                        // initially empty.
                        OnPropertyChanged("ReportedByName");
                    }
                }
            }
        }

        //----------------------------
        private void OnPropertyNotifications()
        {
            OnPropertyChanged("Number");
            OnPropertyChanged("Title");
            OnPropertyChanged("IncidentDateTime");
            OnPropertyChanged("FormattedIncidentDateTime");
            OnPropertyChanged("ReportedByName");

            // IncidentTypeLabel is not in this batch; it is set through its own setter in
            // ApplyIncidentDetailToViewModel.
            OnPropertyChanged("IncidentType");
            OnPropertyChanged("Location");
            OnPropertyChanged("Description");
        }
    }
}

/*
 * Backs the add/edit form for a witness statement, keeping a DateTime for the date picker in step
 * with the record's LocalDate. In New state the record date is reset to today from the app clock;
 * otherwise the picker takes the record's stored date if it has one. Setting State reruns that
 * setup, so the constructor's assignment through State already initializes the date and the later
 * explicit call repeats it. Validation needs both a witness and a statement.
 */
using TeltaLor.Incidents.Models.ViewModels;
using CSCore;
using NodaTime;
using QuickMar.Security;
using System;
using System.Collections.Generic;

namespace CSCompanion
{
    public class VMIncidentWitnessStatementEdit : VMBase
    {
        private IncidentState _state;
        IncidentWitness _statement = null;
        private bool _userCanEdit = false;
        private DateTime _date;
        private bool _isEdit;
        private bool _isNew;

        public VMIncidentWitnessStatementEdit(IncidentWitness statement, IncidentState state = IncidentState.Edit)
        {
            _statement = statement;
            // Assigned through the property so SetupStatementDateTime runs; _statement must
            // already be set because that setup writes to it.
            State = state;
            IsEdit = State == IncidentState.Edit;
            IsNew = State == IncidentState.New;
            var user = SecurityManager.UserInfo;
            var rights = new List<SecurityRight>() { SecurityRight.Incidents };
            _userCanEdit = UserHasRights(rights);
            SetupStatementDateTime();
            OnPropertyNotifications();
        }

        public IncidentWitness Raw { get { return _statement; } }

        public IncidentState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                SetupStatementDateTime();
            }
        }

        /// <summary>
        /// Returns false when either Witness or Statement is null or empty; the else-if only skips
        /// the second check once the first has failed.
        /// </summary>
        public bool ModelIsValid()
        {
            var isValid = true;
            if (string.IsNullOrEmpty(Witness))
            {
                isValid = false;
            }
            else if (string.IsNullOrEmpty(Statement))
            {
                isValid = false;
            }

            return isValid;
        }

        public bool IsEdit
        {
            get { return _isEdit; }
            private set { SetProperty(ref _isEdit, value); }
        }

        public bool IsNew
        {
            get { return _isNew; }
            private set { SetProperty(ref _isNew, value); }
        }

        public DateTime StatementDate
        {
            get { return _date; }
            set
            {
                SetProperty(ref _date, value);
                // Only year, month and day reach the record; the time part of the picked DateTime
                // is dropped, so 5 March at 14:30 is stored as 5 March.
                SetIncidentDateTimeFromSelected(_date);
            }
        }

        public string Witness
        {
            get { return _statement.Witness; }
            set { SetProperty(_statement, value); }
        }

        public string Statement
        {
            get { return _statement.Statement; }
            set { SetProperty(_statement, value); }
        }

        #region Helpers 

        void OnPropertyNotifications()
        {
            OnPropertyChanged("StatementDate");
            OnPropertyChanged("Witness");
            OnPropertyChanged("Statement");
        }

        void SetIncidentDateTimeFromSelected(DateTime dt)
        {
            _statement.StatementDate = new LocalDate(dt.Year, dt.Month, dt.Day);
        }

        void SetupStatementDateTime()
        {
            var service = App.clockService.Clock;
            switch (State)
            {
                case IncidentState.New:
                {
                    var localDate = service.GetLocalDate();
                    _statement.StatementDate = localDate;
                    // Goes through the property setter, which writes the same date back to the
                    // record via SetIncidentDateTimeFromSelected.
                    StatementDate = new DateTime(localDate.Year, localDate.Month, localDate.Day);
                    break;
                }
                default:
                {
                    // With no stored date the picker keeps whatever _date already held, which is
                    // default(DateTime) on the first setup.
                    if (_statement.StatementDate != null)
                    {
                        var localDate = _statement.StatementDate.Value;
                        StatementDate = new DateTime(localDate.Year, localDate.Month, localDate.Day);
                    }
                    break;
                }
            }
        }

        #endregion Helpers
    }
}

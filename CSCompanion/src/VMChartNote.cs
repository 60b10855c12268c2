/*
 * Presents one chart note for display and decides whether the signed-in user may edit it. The
 * constructor fills a missing observed time from the entered time, then grants edit rights when
 * the user wrote the note or holds the update-all right. Text, category and dates are read from
 * the wrapped ChartNote, with dates formatted against the app clock, and setters hand the note
 * itself to the base SetProperty.
 */
using System;
using TeltaLor.ChartNotes.Models.ViewModels;
using TeltaLor.Client.Models;
using TeltaLor.Clock;
using CSCore;
using QuickMar.Security;

namespace CSCompanion
{
    public class VMChartNote : VMBase
    {
        private ChartNote _chartNote;
        private string _residentsName;
        private bool _userCanEdit;

        //********************************************
        //*** Constructors / Destructors 
        //********************************************
        public VMChartNote(ChartNote chartNote)
        {
            _chartNote = chartNote;
            var userInfo = SecurityManager.UserInfo;


            // After this, the fallback in ObservedDateTime is reached only if EventDateTime is
            // cleared later.
            if (!_chartNote.EventDateTime.HasValue)
            {
                _chartNote.EventDateTime = _chartNote.EnteredDateTime;
            }

            // Edit rights are fixed at construction: the note's ContactGUID equals the user's
            // ContactId, or the user holds phiChartNoteUpdateAll.
            _userCanEdit = (userInfo.ContactId == _chartNote.ContactGUID ||
                SecurityHelper.HasPermission(userInfo.PermissionArray, SecurityRight.phiChartNoteUpdateAll));
        }

        //********************************************
        //*** Public Properties
        //********************************************
        public String Note
        {
            get { return _chartNote.Note; }
            set { SetProperty(_chartNote, value, nameof(Note)); }
        }

        public string NoteSummary
        {
            get
            {
                String summaryStr = _chartNote.Note;
                // Notes over 30 characters are cut, so a 45-character note shows its first 30
                // characters plus "...", 33 in all; shorter ones are shown whole.
                if (summaryStr.Length > 30)
                {
                    summaryStr = summaryStr.Substring(0, 30) + "...";
                }
                return summaryStr;
            }
        }

        public String EnteredDateTime
        {
            // Formatted on every read against the app clock, not stored.
            get { return UserClockServiceSmartFormat.SmartDateTime(App.clockService.Clock, _chartNote.EnteredDateTime); }
            private set { SetProperty(_chartNote, value, nameof(EnteredDateTime)); }
        }

        public String ObservedDateTime
        {
            get
            {
                var clock = App.clockService.Clock;
                if (!_chartNote.EventDateTime.HasValue)
                {
                    // no date/time entered; i.e. defaults to same as entered 
                    return EnteredDateTime;
                }

                // Formatted the same way as EnteredDateTime, so both columns read alike.
                return UserClockServiceSmartFormat.SmartDateTime(clock, _chartNote.EventDateTime);

            }
            private set { SetProperty(_chartNote, value, nameof(ObservedDateTime)); }
        }

        public String EnteredBy
        {
            get { return _chartNote.ContactName; }
        }

        public String ResidentsName
        {
            get { return _residentsName; }
            set { SetProperty(ref _residentsName, value, nameof(ResidentsName)); }
        }

        public String CategoryTitle
        {
            get { return _chartNote.CategoryTitle; }
            set { SetProperty(_chartNote, value, nameof(CategoryTitle)); }
        }

        public bool UserCanEdit
        {
            get { return _userCanEdit; }
        }

        public ChartNote Raw { get { return _chartNote; } }
    }
}

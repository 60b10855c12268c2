/*
 * Builds the list of a resident's chart notes, newest observed first, and records whether the
 * signed-in user may add notes. The add right is read from the user's permissions once at
 * construction, so a later change shows only in a new instance. PrepareMessagesForDisplay wraps
 * each note in a VMChartNote, which fills a missing observed time and works out per-note edit
 * rights, then replaces ChartNotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeltaLor.ChartNotes.Models.ViewModels;
using TeltaLor.Client.Models;
using CSCore;
using QuickMar.Security;

namespace CSCompanion
{
    public class VMChartNotes : VMBase
    {
        private IList<VMChartNote> _chartNotes;
        private bool _displayNoDataFound;
        private bool _isRefreshing;
        private String _residentsName;
        private bool _userCanAdd;
        //********************************************
        //*** Constructors / Destructors 
        //********************************************
        public VMChartNotes()
        {
            // Starts true so the empty state shows until the first non-empty load.
            DisplayNoDataFound = true;
            var userInfo = SecurityManager.UserInfo;

            // Fixed for this instance's lifetime; UserCanAdd has no setter.
            _userCanAdd = SecurityHelper.HasPermission(userInfo.PermissionArray, SecurityRight.phiChartNoteAdd);
        }

        //********************************************
        //*** Public Properties 
        //********************************************
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value, nameof(IsRefreshing)); }
        }

        public IList<VMChartNote> ChartNotes
        {
            get { return _chartNotes; }
            set { SetProperty(ref _chartNotes, value, nameof(ChartNotes)); }
        }

        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set { SetProperty(ref _displayNoDataFound, value, nameof(DisplayNoDataFound)); }
        }

        public String ResidentsName
        {
            get { return _residentsName; }
            set { SetProperty(ref _residentsName, value, nameof(ResidentsName)); }
        }

        public bool UserCanAdd { get { return _userCanAdd; } }

        //********************************************
        //*** Public Methods
        //********************************************
        public void PrepareMessagesForDisplay(List<ChartNote> chartNotes)
        {
            if (chartNotes != null && chartNotes.Count > 0)
            {
                // sort them by EventDateTime, newest first
                var orderedList = chartNotes.OrderByDescending(n => n.EventDateTime);
                // Sorting happens before VMChartNote fills missing observed times, so notes with
                // no EventDateTime, which compare lowest, land after all dated notes rather than
                // by their entered time.
                var vmChartNoteList = new List<VMChartNote>();
                foreach (var cn in orderedList)
                {
                    var vmChartNote = new VMChartNote(cn);

                    vmChartNoteList.Add(vmChartNote);

                }
                ChartNotes = vmChartNoteList;
                DisplayNoDataFound = false;
            }
            else
            {
                // A null or empty list changes only the flag; ChartNotes keeps what an earlier
                // load put there.
                DisplayNoDataFound = true;
            }
            // Cleared on both branches, so a refresh always ends.
            IsRefreshing = false;
        }
    }
}

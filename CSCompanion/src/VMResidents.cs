/*
 * Keeps the full resident list together with a filtered copy for display.
 * ApplyResidentSummaryToViewModelList clears the search, wraps each summary in VMResidentDetail
 * and publishes the list. SearchText then narrows Residents to the names that contain the typed
 * text. Every filter starts from _residents, so earlier filters never compound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSCore;

namespace CSCompanion
{
    public class VMResidents : VMBase
    {
        private bool _isRefreshing;
        private bool _displayNoDataFound;

        private string _searchText = "";

        /// <summary>
        /// _residents is the full set from the last load; _filteredResidents backs Residents and
        /// holds what is shown.
        /// </summary>
        protected IList<VMResidentDetail> _residents;
        protected IList<VMResidentDetail> _filteredResidents;

        public VMResidents()
        {
            IsRefreshing = false;
        }

        public IList<VMResidentDetail> Residents
        {
            get { return _filteredResidents; }
            set
            {
                SetProperty(ref _filteredResidents, value);
            }
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                SetProperty(ref _isRefreshing, value);
            }
        }

        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set
            {
                SetProperty(ref _displayNoDataFound, value);
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Clearing the search shows the full list again. Null is stored as "", so later
                // comparisons and filters never see null.
                if (string.IsNullOrEmpty(value))
                {
                    SetProperty(ref _searchText, "");
                    Residents = _residents;
                    return;
                }

                // Only a changed text triggers a new filter; setting the same text again does
                // nothing.
                if (_searchText != value)
                {
                    SetProperty(ref _searchText, value);
                    FilterResidents();
                }
            }
        }

        public void ApplyResidentSummaryToViewModelList(List<ResidentSummary> residents)
        {
            LoadResidents(residents);
        }

        private void LoadResidents(List<ResidentSummary> residents)
        {
            // Goes through the setter, which drops the filter and briefly points Residents at the
            // previous full list until the new list is assigned.
            SearchText = null; //clear the filter

            if (residents != null)
            {
                List<VMResidentDetail> list = new List<VMResidentDetail>();

                foreach (ResidentSummary resident in residents)
                {
                    VMResidentDetail residentDetail = new VMResidentDetail(resident);
                    list.Add(residentDetail);
                }

                _residents = list;
                // Residents gets a separate copy, so a later filter replaces it without changing
                // _residents.
                this.Residents = list.ToList<VMResidentDetail>();

                if (Residents.Count > 0)
                {
                    DisplayNoDataFound = false;
                }
                else
                {                    
                    DisplayNoDataFound = true;
                }
            }
            else
            {
                // With null input, Residents stays on the previous full list left by the
                // SearchText reset above.
                DisplayNoDataFound = true;
            }

            IsRefreshing = false;
        }

        private void FilterResidents()
        {
            if (_residents != null)
            {
                // A case-insensitive substring match on FullName, so the text can match the last
                // name, the first name or nickname, or the ", " between them.
                List<VMResidentDetail> list = _residents.ToList<VMResidentDetail>().Where(x => x.FullName.ToLower().Contains(_searchText.ToLower())).ToList<VMResidentDetail>();
                this.Residents = list;
            }
        }
    }
}

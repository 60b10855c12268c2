/*
 * Builds the list of open patient tasks across the organization, filtered to the cached cart when
 * one is selected, and drives the list's filter label, empty state and refresh flag. Callers hand
 * raw tasks to ApplyPatientTasksToViewModelList; each call rebuilds PatientTasks from scratch,
 * sorted by scheduled time. The filter label starts at all carts and is reset from the cart cache
 * on every non-null load.
 */
using TeltaLor.PatientTasks.Models.ViewModels;
using CSCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CSCompanion
{
    public class VMOrganizationPatientTasks : VMBase
    {
        private const string ALL_CARTS = "All Carts";
        IList<VMOrganizationPatientTask> _patientTasks = null;

        bool _displayNoDataFound;
        string _filterBy;
        bool _isRefreshing;

        public VMOrganizationPatientTasks()
        {
            FilterBy = ALL_CARTS;
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        public IList<VMOrganizationPatientTask> PatientTasks
        {
            get { return _patientTasks; }
            set { SetProperty(ref _patientTasks, value); }
        }

        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set { SetProperty(ref _displayNoDataFound, value); }
        }

        public string FilterBy
        {
            // Stores the bare name but returns it prefixed, so the initial value reads "Filter:
            // All Carts".
            get { return "Filter: "+_filterBy; }
            set { SetProperty(ref _filterBy, value); }
        }

        public void ApplyPatientTasksToViewModelList(List<OrganizationPatientTask> patientTasks)
        {
            LoadPatientTasks(patientTasks);
        }

        private void LoadPatientTasks(List<OrganizationPatientTask> patientTasks)
        {
            if (patientTasks != null)
            {
                var cart = App.CartManager.GetCartFromCache();
                if (cart == null)
                    FilterBy = ALL_CARTS;
                else
                    FilterBy = cart.Name;

                patientTasks = patientTasks.OrderBy(p => p.ScheduledDateTime).ToList();

                List<VMOrganizationPatientTask> vmPatientTasks = new List<VMOrganizationPatientTask>();

                foreach (OrganizationPatientTask patientTask in patientTasks)
                {
                    VMOrganizationPatientTask vmTask = null;
                    // Completed tasks are always dropped; open ones pass when no cart is selected,
                    // or when either their main or alternate cart id equals the selected cart's
                    // id.
                    if (!patientTask.IsComplete)
                    {
                        if(cart != null)
                        {
                            // The cart id is a string parsed for each open task; a value that is
                            // not a GUID throws FormatException here.
                            var cartId = Guid.Parse(cart.Id);
                            if (patientTask.CartId == cartId || patientTask.AltCartId == cartId)
                                vmTask = new VMOrganizationPatientTask(patientTask);
                        }
                        else
                            vmTask = new VMOrganizationPatientTask(patientTask);
                    }
                    if (vmTask != null)
                        vmPatientTasks.Add(vmTask);
                }

                PatientTasks = vmPatientTasks;
                if (PatientTasks.Count > 0)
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
                // A null list leaves the old tasks and filter label as they were but shows the
                // no-data state.
                DisplayNoDataFound = true;
            }
            IsRefreshing = false;
        }
    }
}

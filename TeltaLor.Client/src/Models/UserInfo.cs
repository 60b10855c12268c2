/*
 * Holds the user profile that LoginResultModel carries: identity, organizations, permissions,
 * roles, password state, clock offset and feature flags. Its helpers pick the current
 * organization, check feature flags and build the organization home URL. The current-organization
 * helpers prefer CurrentFacility and fall back to HomeOrganization. Setting
 * AllowReportGroupsString also rebuilds AllowReportGroups.
 */
using NodaTime;
using System;
using System.Collections.Generic;

namespace TeltaLor.Client.Models
{
    public class UserInfo
    {
        private string _allowReportGroupsString;

        /// <summary>
        /// Locale defaults to "en-US" unless a later assignment replaces it.
        /// </summary>
        public UserInfo()
        {
            Features = new Dictionary<string, bool>();
            Locale = "en-US";
        }

        public Guid UserGuid { get; set; }
        public int UserId { get; set; }
        public string Username { get; set; }

        public string FullName { get; set; }

        public UserLoginOrganization HomeOrganization { get; set; }
        public UserLoginFacility CurrentFacility { get; set; }
        public IList<UserAvailableLoginFacility> AvailableFacilities { get; set;}
        public string UserOrganizationType { get; set; }

        public bool IsCorporateFacility { get; set; }
        public LocalDateTime? TerminationDate { get; set; }
        
        // Time Zone
        public string TimezoneCode { get; set; }

        // Permissions
        public bool[] PermissionArray { get; set; }
        public bool[] ReportPermissions { get; set; }

        // Restriction
        public string RestrictionCode { get; set; }
        public string[] RestrictionList { get; set; }
        public string RestrictionListString { get; set; }

        // Role
        public string[] Roles { get; set; }
        public string[] RoleTitles { get; set; }

        // Password
        public bool ForcePasswordChange { get; set; }
        public LocalDateTime? LastPasswordChangeDate { get; set; }

        // Session Updates
        public Instant? LastSessionUpdateDateTime { get; set; }

        // Language Locale
        public string Locale { get; set; }

        // Clock Offsetting
        public Period ClockOffsetPeriod { get; set; }
        public LocalDate? ClockOffsetDate { get; set; }
        public LocalTime? ClockOffsetTime { get; set; }

        public Guid ContactId { get; set; }
        public string EmailAddress { get; set; }

        public bool UsePreRelease { get; set; }
        public Guid DivisionGuid { get; set; }

        public bool IsExternalUser { get; set; }

        // Features list will be set to an empty dictionary instead of null in the constructor.
        public IDictionary<string, bool> Features { get; set; }

        // You can test whether a user has a feature by calling 
        //		 bool hasFeature = UserInfo.HasFeatureEnabled("featureName") ;
        // Feature flags are not case sensitive.

        public bool HasFeatureEnabled(string feature)
        {
            // A null or empty feature name counts as enabled.
            if (string.IsNullOrEmpty(feature))
            {
                return true;
            }

            // Only the argument is lowercased, so "Reports" finds an entry only when it is stored
            // under "reports". A missing key gives false.
            var featureKey = feature.ToLower();
            return Features.ContainsKey(featureKey) && Features[featureKey];
        }

        /// <summary>
        /// UserOrganizationType must be non-null. "Facility" in any letter case gives "/#/home",
        /// and any other value, e.g. "Corporate", gives "/#/corporate/dashboard".
        /// </summary>
        public string OrganizationHomeUrl()
        {
            var baseUrl = UserOrganizationType.ToString().ToLower();
            return baseUrl == "facility" ? "/#/home" : string.Format("/#/{0}/dashboard", baseUrl);
        }

	    /// <summary>
	    /// When CurrentFacility is null, HomeOrganization must be set. The two id methods below use
	    /// the same fallback.
	    /// </summary>
	    public string CurrentOrganizationName()
	    {
		    return CurrentFacility != null ? CurrentFacility.OrganizationName : HomeOrganization.OrganizationName;
	    }

        public Guid CurrentOrganizationId()
        {
            return CurrentFacility != null ? CurrentFacility.Guid : HomeOrganization.Guid;
        }

        public int CurrentOrganizationIdInt()
        {
            return CurrentFacility != null ? CurrentFacility.OrganizationId : HomeOrganization.OrganizationId;
        }

        // Report Categories

        public bool AllowAllReports { get; set; }

        /// <summary>
        /// Setting the string also rebuilds AllowReportGroups by splitting on '|' and dropping
        /// empty pieces. For example, "a||b|" gives ["a","b"], and null or empty gives an empty
        /// array.
        /// </summary>
        public string AllowReportGroupsString
        {
            get { return _allowReportGroupsString; }
            set
            {
                _allowReportGroupsString = value;
                AllowReportGroups = string.IsNullOrEmpty(_allowReportGroupsString) ? 
                    new string[0] : _allowReportGroupsString.Split(new [] {'|'}, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>
        /// Assigning this directly leaves AllowReportGroupsString unchanged.
        /// </summary>
        public string[] AllowReportGroups { get; set; }

        /// <summary>
        /// True when a period or a date is set. ClockOffsetTime on its own does not count.
        /// </summary>
        public bool IsClockOffset()
        {
            return (ClockOffsetPeriod != null) || ClockOffsetDate.HasValue;
        }        
    }    
}

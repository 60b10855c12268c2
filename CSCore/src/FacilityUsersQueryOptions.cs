namespace CSCore
{
    /// <summary>
    /// Options to use when querying for facility users
    /// </summary>
    public class FacilityUsersQueryOptions
    {
        /// <summary>
        /// Include personnel based in the home department
        /// </summary>
        public bool IncludeHome { get; set; }

        /// <summary>
        /// Include facility-level personnel
        /// </summary>
        public bool IncludeFacility { get; set; }

        /// <summary>
        /// Include personnel external to the facility (which serve multiple facilities)
        /// </summary>
        public bool IncludeCorporate { get; set; }

        /// <summary>
        /// Include pharmacy personnel (multi-facility)
        /// </summary>
        public bool IncludePharmacy { get; set; }

        /// <summary>
        /// Include terminated personnel
        /// </summary>
        public bool IncludeTerminated { get; set; }

        /// <summary>
        /// Require users to have all of the given permissions
        /// </summary>
        public bool RequireAllPermissions { get; set; }

        /// <summary>
        /// Constrain user results to only users with the listed permissions. Can be an empty array to find no constraint (if so, will include all
        /// users)
        /// </summary>
        public int[] Permissions { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FacilityUsersQueryOptions"/> class.
        /// </summary>
        public FacilityUsersQueryOptions()
        {
            // Permissions starts as an empty array rather than null, so it serializes as an empty
            // list and means no permission constraint.
            this.Permissions = new int[0];
        }
    }
}

/*
 * Organization models from the login response, with facility and pharmacy variants built on a
 * shared base. OrganizationType returns a value that was set directly. Otherwise it derives one
 * from OrganizationClassType. All subtype properties are virtual.
 */
using System;

namespace TeltaLor.Client.Models
{
    public class UserLoginFacility : UserLoginOrganization
    {
        public virtual string ServerInstanceName { get; set; }
        public virtual bool SepTreatmentCart { get; set; }
        public virtual bool SepADLCart { get; set; }
        public virtual UserLoginCorporation Corporation { get; set; }
        public virtual int? CorporateOrganizationId { get; set; }
        public virtual UserLoginPharmacy Pharmacy { get; set; }
        public virtual int PharmacyId { get; set; }
        public virtual DateTime? CSManagerTrialEndDate { get; set; }
        public virtual DateTime? TrialEndDate { get; set; }
        public virtual bool EnableCSManager { get; set; }
    }

    public class UserLoginOrganization
    {
        /// <summary>
        /// Nullable, so "never set" can be told apart from every enum value. Once a value is set,
        /// OrganizationClassType is ignored.
        /// </summary>
        private OrganizationType? _organizationType;
        public Guid Guid { get; set; }
        public int OrganizationId { get; set; }
        public string OrganizationName { get; set; }
        public virtual string OrganizationClassType { get; set; }
        public virtual string City { get; set; }
        public virtual string State { get; set; }
        public virtual string ContactEmail { get; set; }
        public virtual OrganizationType OrganizationType
        {
            get
            {
                if (_organizationType.HasValue)
                {
                    return _organizationType.Value;
                }
                else
                {
                    // Reached only when no type was set, and it throws NullReferenceException if
                    // OrganizationClassType is null. "pharm" is tested before "corp", so
                    // "CorporatePharmacy" gives Pharmacy, "AdminCorp" gives Corporate, and
                    // "Clinic" or "" gives Facility.
                    var classType = OrganizationClassType.ToLower();
                    if (classType.Contains("pharm"))
                    {
                        return OrganizationType.Pharmacy;
                    }
                    else if (classType.Contains("corp"))
                    {
                        return OrganizationType.Corporate;
                    }
                    else if (classType.Contains("admin"))
                    {
                        return OrganizationType.Admin;
                    }
                    return OrganizationType.Facility;
                }
            }
            set
            {
                _organizationType = value;
            }
        }
    }

    public class UserLoginPharmacy : UserLoginOrganization
    {
        public virtual bool? DisableFacilityMessaging { get; set; }
    }

}

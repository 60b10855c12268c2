/*
 * Contact record used as the emergency-room location in IncidentPatientDetail, holding names,
 * status flags, optional Guid links to email, phone, address and related records, and audit
 * fields.
 */
using System;
using NodaTime;
using TeltaLor.Incidents.Extensions;

namespace TeltaLor.Incidents.Models.ViewModels
{
    public class IncidentContactPerson
    {
        public virtual Guid Id { get; set; }

        public string NPI { get; set; }
        public string Description { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string DisplayName { get; set; }
        public bool IsActive { get; set; }
        public bool IsShared { get; set; }
        public Guid? PrimaryEmailId { get; set; }
        public Guid? PrimaryPhoneId { get; set; }
        public Guid? BillingAddressId { get; set; }
        public Guid? PrimaryAddressId { get; set; }
        public Guid? PrimaryContactId { get; set; }
        public Guid? ContactCategoryId { get; set; }
        public Guid? ContactTypeId { get; set; }
        public Guid? OrganizationId { get; set; }
        public string DEA { get; set; }
        public string Notes { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Audit fields are virtual and stamped with NodaTime Instants, so creation and
        /// modification times are absolute points in time rather than local clock readings.
        /// </summary>
        public virtual Guid CreatedByUserId { get; set; }
        public virtual Instant CreatedDateTime { get; set; }
        public virtual Guid LastModifiedUserId { get; set; }
        public virtual Instant LastModifiedDateTime { get; set; }

    }
}

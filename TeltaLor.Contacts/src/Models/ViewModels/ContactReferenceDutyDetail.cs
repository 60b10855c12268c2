using System;

namespace TeltaLor.Contacts.Models.ViewModels
{
    /// <summary>
    /// Duty attached to a returned reference, adding Name and Description to the ids the request
    /// models carry.
    /// </summary>
    public class ContactReferenceDutyDetail
    {
        public Guid? Id { get; set; }
        public Guid ContactReferenceId { get; set; }
        public Guid ContactDutyId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsDeleted { get; set; }
    }
}

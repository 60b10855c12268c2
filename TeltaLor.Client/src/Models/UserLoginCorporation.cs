/*
 * Organization data extended with a corporate Guid.
 */
using System;

namespace TeltaLor.Client.Models
{
    public class UserLoginCorporation : UserLoginOrganization
    {
        public virtual Guid CorporateId { get; set; }
    }
}

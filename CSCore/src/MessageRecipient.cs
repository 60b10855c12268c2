/*
 * Recipient model with contact ids, names, username, role and organization. FullName is stored
 * rather than computed, and MessageCustomSerializer matches recipients on trimmed FirstName and
 * LastName.
 */
using System;

namespace CSCore
{
    public class MessageRecipient : ModelBase
    {
        public MessageRecipient()
        {
        }

        public String ContactGuid { get; set; }

        public string ContactId { get; set; }

        public string LastName { get; set; }

        public string FirstName { get; set; }

        public string Username { get; set; }

        public string Role { get; set; }

        public string FullName { get; set; }

        public string OrganzitionId { get; set; }

        public string OrganizationName { get; set; }

    }
}

/*
 * A list of MessageRecipient that also carries the id and name of its organization. The list
 * starts empty.
 */
using System.Collections.Generic;

namespace CSCore
{
    public class RecipientOrganization : List<MessageRecipient>
    {

        public RecipientOrganization(string orgId, string orgName
                ) : base()
        {
            OrgId = orgId;
            OrgName = orgName;
        }

        public string OrgId { get; set; }

        public string OrgName { get; set; }

    }
}

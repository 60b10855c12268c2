/*
 * Groups message recipients under one organization. It is a list of recipients that also carries
 * the organization's id, name and a short index label.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using TeltaLor.Contacts.Models.ViewModels;

namespace CSCompanion
{
    public class VMRecipientOrganization : List<VMMessageRecipient>
    {
        private string _orgId;
        private string _orgName;

        public VMRecipientOrganization(string anOrgId, string anOrgName)
        {
            _orgId = anOrgId;
            _orgName = anOrgName;
        }

        public string OrgId
        {
            get { return _orgId; }
        }

        public string OrgName
        {
            get { return _orgName; }
        }

        public string IndexName
        {
            // Index labels are capped at 10 characters, so "Main Street Office" becomes "Main
            // Stree".
            get { return (_orgName.Length > 10) ? _orgName.Substring(0, 10) : _orgName; }
        }
    }
}

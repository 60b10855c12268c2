/*
 * Groups message recipients by organization name into selectable sections for a picker and reports
 * which ones the user chose. PrepareMessagesForDisplay must run first with a non-empty list, since
 * GetSelectedRecipients and MarkAllRecipientsAsSelected walk Recipients, which starts null. Groups
 * appear in the order their first member arrives, and members within each group are sorted by last
 * name.
 */
using CSCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CSCompanion
{
    public class VMMessageRecipients : VMBase
    {
        IList<VMRecipientOrganization> _vmRecipients = null;

        /// <summary>
        /// True means the no-data message is shown.
        /// </summary>
        bool _displayNoDataFound;

        public VMMessageRecipients() 
        {
        }

        public IList<VMRecipientOrganization> Recipients
        {
            get { return _vmRecipients; }
            private set { SetProperty(ref _vmRecipients, value); }
        }

        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set { SetProperty(ref _displayNoDataFound, value); }
        }

        public void PrepareMessagesForDisplay(List<MessageRecipient> recipients)
        {
            List<VMRecipientOrganization> sources = new List<VMRecipientOrganization>();
            if (recipients != null && recipients.Count > 0)
            {
                foreach (var recipient in recipients)
                {
                    var vmContact = new VMMessageRecipient(recipient);
                    // Matching is by organization name only, so two ids sharing a name fall into
                    // the group created first, which keeps the first recipient's id.
                    var orgSource = sources.Where(o => o.OrgName.Equals(recipient.OrganizationName)).FirstOrDefault();
                    if (orgSource == null)
                    {
                        orgSource = new VMRecipientOrganization(recipient.OrganzitionId, recipient.OrganizationName);
                        sources.Add(orgSource);
                    }

                    orgSource.Add(vmContact);
                }
                // sort each list by last name.
                foreach (var source in sources)
                {
                    // Culture-aware comparison; under an English culture "Brown", "adams", "Clark"
                    // orders as adams, Brown, Clark.
                    source.Sort((a, b) => string.Compare(a.LastName, b.LastName, StringComparison.CurrentCulture));
                }

                Recipients = sources;
                if (Recipients != null && Recipients.Count > 0)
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
                // A null or empty input leaves the previous Recipients untouched and only shows
                // the no-data state.
                DisplayNoDataFound = true;
            }

        }

        public List<VMMessageRecipient> GetSelectedRecipients()
        {
            List<VMMessageRecipient> recipients = new List<VMMessageRecipient>();
            // Collects selected recipients group by group in display order; returns an empty list
            // if none are selected.
            foreach (var item in Recipients)
            {
                foreach (var recipient in item)
                {
                    if (recipient.IsSelected)
                        recipients.Add(recipient);
                }
            }

            return recipients;
        }

        public void MarkAllRecipientsAsSelected()
        {
            foreach (var item in Recipients)
            {
                foreach (var recipient in item)
                {
                    recipient.Select();
                }
            }
        }
    }
}

/*
 * Selectable wrapper for one message recipient; Contact shows "Last, First", so LastName "Lee" and
 * FirstName "Kim" gives "Lee, Kim", and LastName is the key VMMessageRecipients sorts on.
 */
using CSCore;

namespace CSCompanion
{
    public class VMMessageRecipient : VMSelectableItem
    {
        MessageRecipient _recipient;
  
        public VMMessageRecipient(MessageRecipient aRecipient)
        {
            _recipient = aRecipient;
        }

        public string Contact 
        {
            get { return _recipient.LastName + ", " + _recipient.FirstName; }
        }

        public string FirstName
        {
            get { return _recipient.FirstName; }
        }

        public string LastName
        {
            get { return _recipient.LastName; }
        }
    }
}

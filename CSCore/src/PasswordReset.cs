/*
 * Pairs a contact GUID with the new password to set for that contact.
 */
using System;

namespace CSCore
{
    public class PasswordReset : ModelBase
    {
        public PasswordReset()
        {
        }

        public Guid ContactId { get; set; }

        public string NewPassword { get; set; }
    }
}

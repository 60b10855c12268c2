using System;
using System.Collections.Generic;
using QuickMar.Security;

namespace CSCore
{
    public class CSMenuItem
    {

        public CSMenuItem()
        {
            SecurityRights = new List<SecurityRight>();
        }

        public int Id { get; set; }

        public string Title { get; set; }

        public string IconSource { get; set; }

        public string TargetPage { get; set; }

        /// <summary>
        /// Must be set before the conversion runs; the constructor leaves it null.
        /// </summary>
        public List<string> StringSecurityRights { get; set; }

        public List<SecurityRight> SecurityRights { get; set; }

        public string RequiresFeature { get; set; } //A feature defined in the server. Corresponds to a SecurityRole record on the server. If the user has the SecurityRole then they have the feature.

        /// <summary>
        /// Appends to SecurityRights, so calling this twice adds every right twice.
        /// </summary>
        public void ConvertStringSecurityRightsToEnums()
        {
            foreach (string rightString in this.StringSecurityRights)
            {
                SecurityRights.Add(ConvertToSecurityRight(rightString));
            }
        }

        
        SecurityRight ConvertToSecurityRight(string name)
        {
            SecurityRight sr;
            // A name that does not parse becomes the enum's default value rather than an error.
            Enum.TryParse(name, out sr);

            return sr;
        }
    }
}

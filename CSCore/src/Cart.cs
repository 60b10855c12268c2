/*
 * Cart record holding its organization, group, name and default flag. Id, Action and InstanceId
 * come from ModelBase.
 */
using System;

namespace CSCore
{

    public class Cart : ModelBase
    {
        public Guid OrganizationGuid {get; set; }
        public string Group { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }

        public Cart()
        {
        }
    }
}

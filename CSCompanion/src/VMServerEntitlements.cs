using System.Collections.Generic;
using System.Linq;
using CSCore;

namespace CSCompanion
{
    /// <summary>
    /// The server environments the user may switch to, one row per available environment name.
    /// </summary>
    public class VMServerEntitlements : VMBase
    {
        public VMServerEntitlements(ServerEntitlementPage page)
        {
            Environments = SecurityManager.AvailableEnvironments.Select(name => new VMServerEntitlement(name)).ToList();
        }

        public IList<VMServerEntitlement> Environments { get; }
    }

    public class VMServerEntitlement : VMBase
    {
        public VMServerEntitlement(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

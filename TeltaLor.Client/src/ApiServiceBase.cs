/*
 * Base class for service modules. The constructor takes the calling assembly's name as ModuleName,
 * and GetAvailablePaths lists the endpoint keys registered under that name.
 */
using TeltaLor.Client.Common;
using TeltaLor.Client.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TeltaLor.Client
{
    public abstract class ApiServiceBase : IApiService
    {
        protected ITeltaLorWebApiClient _client;
        public string ModuleName { get; private set; }

        public ApiServiceBase()
        {
            ModuleName = Assembly.GetCallingAssembly().GetName().Name;
        }

        public List<string> GetAvailablePaths()
        {
            List<string> names = new List<string>();
            // Matches whole keys such as "Billing.GetInvoice", and the trailing dot keeps a "Bill"
            // module from matching "Billing" keys. _client must be assigned before this runs.
            var paths = _client.Endpoints.Where(e => e.Key.StartsWith(ModuleName + ".")).ToList();
            if (paths.Count > 0)
            {
                names = paths.Select(e => e.Key).ToList();
            }
            return names;
        }
    }
}

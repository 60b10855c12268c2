// Stand-in for the TeltaLor web API's contacts module (TeltaLor.Contacts): lookup types.
using Microsoft.AspNetCore.Builder;

namespace TeltaLorServer
{
    public static class ContactRoutes
    {
        public static void Map(WebApplication app, ServerState state)
        {
            app.MapGet("/api/contacts/lookups", () => Http.Json(state.Data["ContactLookups"]));
        }
    }
}

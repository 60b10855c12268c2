// Stand-in for the TeltaLor web API, which cannot be had here: a small ASP.NET Core server whose
// in-memory state is loaded at start from seed.json beside it. Every route the app calls does its
// work on that state: logins check passwords and issue tokens, messages land in mailboxes, tasks
// and alerts change as the app acts on them. It listens on http://localhost:5080 unless --urls says
// otherwise.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace TeltaLorServer
{
    public static class Program
    {
        public const string DefaultUrl = "http://localhost:5080";

        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// The server, not yet started; seedFile defaults to seed.json beside the program.
        /// </summary>
        public static WebApplication Build(string[] args, string seedFile = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            if (!args.Any(a => a.StartsWith("--urls", StringComparison.Ordinal)))
                builder.WebHost.UseUrls(DefaultUrl);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);

            var state = ServerState.Load(seedFile ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSingleton(state);
            var app = builder.Build();
            var gate = new SemaphoreSlim(1);

            // One request at a time over the shared state; every route but the login needs a live
            // token in the .ASPXAUTH cookie.
            app.Use(async (context, next) =>
            {
                await gate.WaitAsync();
                try
                {
                    state.Requests.Add(context.Request.Method + " " + context.Request.Path);
                    var isLogin = context.Request.Path.Equals("/api/login", StringComparison.OrdinalIgnoreCase);
                    var user = state.UserForToken(context.Request.Cookies[".ASPXAUTH"]);
                    if (!isLogin && user == null)
                        context.Response.StatusCode = 401;
                    else
                    {
                        context.Items["User"] = user;
                        await next();
                    }
                }
                finally
                {
                    gate.Release();
                }
                Console.WriteLine($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString} -> {context.Response.StatusCode}");
            });

            ShellRoutes.Map(app, state);
            ContactRoutes.Map(app, state);
            MessageRoutes.Map(app, state);
            TaskRoutes.Map(app, state);
            ResidentRoutes.Map(app, state);
            IncidentRoutes.Map(app, state);
            DocumentRoutes.Map(app, state);
            return app;
        }
    }
}

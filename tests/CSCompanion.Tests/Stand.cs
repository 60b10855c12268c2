using System;
using System.IO;
using System.Linq;
using CompanionHost;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using TeltaLorServer;

namespace CSCompanion.Tests
{
    /// <summary>
    /// A fresh stand-in server on localhost:5080 and a fresh phone running the app, as a user
    /// starts them; disposing stops the server.
    /// </summary>
    public sealed class Stand : IDisposable
    {
        public WebApplication Server { get; private set; }
        public ServerState State { get; private set; }
        public Phone Phone { get; private set; }
        public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "cscompanion-tests", Guid.NewGuid().ToString("N"));

        /// <summary>
        /// A fresh server and phone, with the nurse logged in on the local server.
        /// </summary>
        public static Stand StartLoggedIn()
        {
            var stand = Start();
            stand.Login("nurse", "Passw0rd1");
            return stand;
        }

        public static Stand Start()
        {
            var stand = new Stand();
            stand.StartServer();
            stand.Phone = Phone.Start(stand.DataFolder, TextWriter.Null);
            return stand;
        }

        public void StartServer()
        {
            Server = TeltaLorServer.Program.Build(new string[0]);
            Server.StartAsync().GetAwaiter().GetResult();
            State = Server.Services.GetRequiredService<ServerState>();
        }

        public void StopServer() => Server.StopAsync().GetAwaiter().GetResult();

        /// <summary>
        /// Quits the app and starts it again on the same phone.
        /// </summary>
        public void RestartApp() => Phone = Phone.Start(DataFolder, TextWriter.Null);

        public string Run(params string[] commands)
        {
            var screen = "";
            foreach (var command in commands)
                screen = Phone.Run(command);
            return screen;
        }

        /// <summary>
        /// Chooses the local server on the environment page, then logs in.
        /// </summary>
        public string Login(string username, string password) =>
            Run("doubletap logo", "row LocalCore", "type Username " + username, "type Password " + password, "tap Login");

        public void Dispose() => StopServer();

        /// <summary>
        /// Points the stand-in camera and album (CSCOMPANION_PHOTO) at a small image until
        /// disposed; Path is that image's file.
        /// </summary>
        public sealed class CameraPhoto : IDisposable
        {
            public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");

            public CameraPhoto()
            {
                File.WriteAllBytes(Path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAIAAACQkWg2AAAAFklEQVR42mOI6jlBEmIY1TCqYfhqAAArnq4QbIHYuAAAAABJRU5ErkJggg=="));
                Environment.SetEnvironmentVariable("CSCOMPANION_PHOTO", Path);
            }

            public void Dispose() => Environment.SetEnvironmentVariable("CSCOMPANION_PHOTO", null);
        }
    }
}

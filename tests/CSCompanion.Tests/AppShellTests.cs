using System;
using System.IO;
using CompanionHost;
using Xunit;

namespace CSCompanion.Tests
{
    /// <summary>
    /// The app's shell driven on the stand-in phone, as a user drives it.
    /// </summary>
    [Collection("loopback")]
    public class AppShellTests
    {
        static string NewDataFolder() => Path.Combine(Path.GetTempPath(), "cscompanion-tests", Guid.NewGuid().ToString("N"));

        [Fact]
        public void TheFirstStartShowsTheLoginPage()
        {
            var phone = Phone.Start(NewDataFolder());

            var screen = phone.Screen();
            Assert.IsType<LoginPage>(phone.VisibleLeaf());
            Assert.Contains("[e1] Username: \"\"", screen);
            Assert.Contains("[b1] Login (disabled)", screen);

            screen = phone.Run("type Username nurse");
            screen = phone.Run("type Password secret");
            Assert.Contains("[b1] Login" + Environment.NewLine, screen);
        }
    }
}

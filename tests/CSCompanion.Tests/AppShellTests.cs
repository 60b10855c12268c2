/*
 * Drives the app from first start through login, menu, logout and restart, by commands sent to a
 * Stand or, in one test, to a bare Phone. Each test checks the visible leaf page, the screen text
 * and the files in the data folder. CacheFile reads cache.json back to see what the app keeps
 * across restarts: the environment, the auth cookie and the chosen cart. Effects on the server
 * side are checked on the Stand's state, such as push tokens, passwords, ended tokens and logged
 * errors. Session loss is produced by stopping and starting the server, which the tests expect to
 * invalidate the cached token.
 */
using System;
using System.IO;
using System.Linq;
using CompanionHost;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace CSCompanion.Tests
{
    /// <summary>
    /// The app's shell driven on the stand-in phone against the stand-in server, as a user drives it.
    /// </summary>
    [Collection("loopback")]
    public class AppShellTests
    {
        /// <summary>
        /// Asserts the type of the innermost visible page and returns it cast, so landing on the
        /// wrong page fails at once.
        /// </summary>
        static T Visible<T>(Stand stand) where T : Page => Assert.IsType<T>(stand.Phone.VisibleLeaf());

        /// <summary>
        /// Reads cache.json anew on each call, so a value reflects the file at that moment, for
        /// example after a restart.
        /// </summary>
        static CacheFile Cache(Stand stand) => new CacheFile(stand);

        sealed class CacheFile
        {
            readonly JObject _cache;
            /// <summary>
            /// Throws if cache.json is absent or is not valid JSON.
            /// </summary>
            public CacheFile(Stand stand) { _cache = JObject.Parse(File.ReadAllText(Path.Combine(stand.DataFolder, "cache.json"))); }
            /// <summary>
            /// A missing key or a JSON null gives null, which lets tests assert a cleared entry
            /// with Assert.Null.
            /// </summary>
            public string this[string key] => (string)_cache[key];
        }

        [Fact]
        public void TheFirstStartShowsTheLoginPage()
        {
            // A new GUID-named folder under the temp path means this start finds no cached data.
            // TextWriter.Null discards whatever the phone writes to it.
            var phone = Phone.Start(Path.Combine(Path.GetTempPath(), "cscompanion-tests", Guid.NewGuid().ToString("N")), TextWriter.Null);

            var screen = phone.Screen();
            Assert.IsType<LoginPage>(phone.VisibleLeaf());
            Assert.Contains("[e1] Username: \"\"", screen);
            Assert.Contains("[b1] Login (disabled)", screen);

            phone.Run("type Username nurse");
            screen = phone.Run("type Password secret");
            // Appending the newline requires the Login line to end right there, without the
            // (disabled) suffix, once both fields hold text.
            Assert.Contains("[b1] Login" + Environment.NewLine, screen);
        }

        [Fact]
        public void TheEnvironmentChosenOnTheLogoIsKept()
        {
            using (var stand = Stand.Start())
            {
                // A double tap on the logo lists the environments. Picking one returns to login
                // and stores CurrentEnvironment in cache.json.
                var screen = stand.Run("doubletap logo");
                Assert.Contains("LocalCore", screen);

                stand.Run("row LocalCore");

                Visible<LoginPage>(stand);
                Assert.Equal("LocalCore", Cache(stand)["CurrentEnvironment"]);
            }
        }

        [Fact]
        public void AGoodLoginReachesTheMenuAndSendsThePushToken()
        {
            using (var stand = Stand.Start())
            {
                var screen = stand.Login("nurse", "Passw0rd1");

                Assert.IsType<CSMasterDetailPage>(stand.Phone.App.MainPage);
                Assert.Contains("Nina Hart", screen);
                Assert.Contains("Select Cart", screen);
                // Single requires exactly one token. The devicetokens route removes any earlier
                // token with the same TeltaLorDeviceId before adding the new one.
                var token = stand.State.PushTokens.Single();
                Assert.Equal("nurse", (string)token["Username"]);
                // The DeviceToken sent must equal the contents of the push-token file in the data
                // folder.
                Assert.Equal(File.ReadAllText(Path.Combine(stand.DataFolder, "push-token")), (string)token["DeviceToken"]);
            }
        }

        [Fact]
        public void AWrongPasswordShowsTheLoginAlert()
        {
            using (var stand = Stand.Start())
            {
                // The login route answers FailedPasswordLoginResult when the password does not
                // match, and the app must stay on login and show its alert.
                var screen = stand.Login("nurse", "wrong");

                Visible<LoginPage>(stand);
                Assert.Contains("ALERT: TeltaLor Companion", screen);
                Assert.Contains(AlertResources.Login_Unsucessful, screen);
            }
        }

        [Fact]
        public void ARestartWithACachedLoginGoesStraightToTheApp()
        {
            using (var stand = Stand.Start())
            {
                stand.Login("nurse", "Passw0rd1");
                stand.Run("open Select Cart");

                // The cached session and the last opened page are expected to bring back the carts
                // page after the restart, with no login.
                stand.RestartApp();

                Visible<CartsPage>(stand);
                Assert.Contains("East Wing Med Cart", stand.Phone.Screen());
            }
        }

        [Fact]
        public void AnEndedSessionSendsARestartBackToLogin()
        {
            using (var stand = Stand.Start())
            {
                stand.Login("nurse", "Passw0rd1");
                // Restarting the server is expected to forget issued tokens. The restart then
                // lands on login, with .ASPXAUTH cleared from cache.json.
                stand.StopServer();
                stand.StartServer();

                stand.RestartApp();

                Visible<LoginPage>(stand);
                Assert.Null(Cache(stand)[".ASPXAUTH"]);

                // A session that ends while the app is in use sends it back to login without a
                // failure on the UI thread.
                Exception failure = null;
                // The earlier OnError handler is kept and put back afterwards, so the capture
                // covers only this step. Any UI-thread error lands in failure and breaks the null
                // assertion.
                var onError = stand.Phone.Ui.OnError;
                stand.Phone.Ui.OnError = e => failure = e;
                stand.Login("nurse", "Passw0rd1");
                stand.StopServer();
                stand.StartServer();
                stand.Run("open Users");
                stand.Phone.Ui.OnError = onError;

                Visible<LoginPage>(stand);
                Assert.Null(failure);

                // So does a paged list that the server refuses.
                stand.Login("nurse", "Passw0rd1");
                stand.Run("open Messages");
                stand.StopServer();
                stand.StartServer();
                // Asking for a page of messages with the ended session must also end on login.
                stand.Run("row Unread");
                Visible<LoginPage>(stand);
            }
        }

        [Fact]
        public void LogoutReturnsToLoginAndEndsTheSession()
        {
            using (var stand = Stand.Start())
            {
                stand.Login("nurse", "Passw0rd1");
                var token = Cache(stand)[".ASPXAUTH"];

                stand.Run("menu", "tap Logout");

                Visible<LoginPage>(stand);
                // The apilogout route ends the token it reads from the .ASPXAUTH cookie, so no
                // user is found for the cached value afterwards.
                Assert.Null(stand.State.UserForToken(token));
            }
        }

        [Fact]
        public void AForcedPasswordChangeChecksTheInputThenReachesTheMenu()
        {
            using (var stand = Stand.Start())
            {
                stand.Login("newhire", "Welcome1");
                // The test expects newhire's login to go to the password change page instead of
                // the menu.
                Visible<ChangePasswordPage>(stand);

                // New and Confirm differ, and the app's own message shows rather than the server's
                // mismatch text.
                var screen = stand.Run("type Current Welcome1", "type New Better2026", "type Confirm Better2027", "tap Change");
                Assert.Contains(AlertResources.Invalid_Change_Password, screen);

                // With Confirm fixed, a wrong current password reaches the changepassword route,
                // whose model-state text is checked here.
                screen = stand.Run("answer OK", "type Confirm Better2026", "type Current wrong", "tap Change");
                Assert.Contains("The current password is incorrect.", screen);

                // Only Current is retyped, and New and Confirm keep Better2026. That value has 10
                // characters with letters and digits, so it passes IsComplex.
                stand.Run("type Current Welcome1", "tap Change");
                Assert.IsType<CSMasterDetailPage>(stand.Phone.App.MainPage);
                Assert.Equal("Better2026", (string)stand.State.UserByName("newhire")["Password"]);
                Assert.False((bool)stand.State.UserByName("newhire")["ForcePasswordChange"]);
                // The push token is sent only after the forced change succeeds, under newhire's
                // name.
                Assert.Equal("newhire", (string)stand.State.PushTokens.Single()["Username"]);
            }
        }

        [Fact]
        public void ClosingThePasswordChangeEndsTheSession()
        {
            using (var stand = Stand.Start())
            {
                stand.Login("newhire", "Welcome1");

                stand.Run("tap Close");

                Visible<LoginPage>(stand);
                // Closing the change page ends the session, so cache.json no longer holds the
                // cookie.
                Assert.Null(Cache(stand)[".ASPXAUTH"]);
            }
        }

        [Fact]
        public void TheMenuShowsTheUsersItemsWithCountsAndOpensThem()
        {
            using (var stand = Stand.Start())
            {
                var screen = stand.Login("nurse", "Passw0rd1");
                // The menu shows each item with its count. For Messages, useritemcounts counts the
                // messages owned by the user's ContactId in the Unread folder.
                Assert.Contains("Messages | 23", screen);

                stand.Run("open Select Cart");
                Visible<CartsPage>(stand);

                stand.Run("menu", "tap Logout");
                stand.Login("aide", "Passw0rd2");
                screen = stand.Run("menu");
                Assert.Contains("Alerts", screen);
                // aide's menu has Alerts but no Facility Tasks, so the menu items depend on who
                // logs in.
                Assert.DoesNotContain("Facility Tasks", screen);
            }
        }

        [Fact]
        public void TheNextUserGetsAboutWhenTheirMenuLacksTheSavedPage()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                // Facility Tasks is the page saved at logout. aide's menu lacks it, so the next
                // login falls back to About.
                stand.Run("open Facility Tasks", "menu", "tap Logout");

                stand.Login("aide", "Passw0rd2");

                Visible<AboutDetailPage>(stand);
            }
        }

        [Fact]
        public void AboutShowsTheUser()
        {
            using (var stand = Stand.Start())
            {
                stand.Login("nurse", "Passw0rd1");

                // About shows the facility name, the role titles and the time zone code that the
                // login route returns in UserInfo.
                var screen = stand.Run("open About");

                Assert.Contains("Maple Grove Assisted Living", screen);
                Assert.Contains("Registered Nurse, Shift Supervisor", screen);
                Assert.Contains("America/Chicago", screen);
            }
        }

        [Fact]
        public void TheSelectedCartShowsInTheMenu()
        {
            using (var stand = Stand.Start())
            {
                stand.Login("nurse", "Passw0rd1");

                stand.Run("open Select Cart", "row West Wing");
                var screen = stand.Run("menu");

                Assert.Contains("Select Cart | West Wing Med Cart", screen);
                // The chosen cart's Id is kept in cache.json as CartCacheId, alongside the name
                // shown in the menu.
                Assert.Equal("c1a7e0d2-5b1f-4c3e-9d2a-000000000002", Cache(stand)["CartCacheId"]);
            }
        }

        [Fact]
        public void AServerErrorShowsTheExceptionAlertAndIsLogged()
        {
            using (var stand = Stand.Start())
            {
                stand.Login("nurse", "Passw0rd1");

                // The diagnostics route answers 500 with the exception's message. The app shows it
                // and posts the error to ApplicationErrors, where the server adds it to
                // LoggedEvents.
                var screen = stand.Run("open Diagnostics", "tap Generate HTTP 500");

                Visible<CSExceptionAlert>(stand);
                Assert.Contains("A server error was generated for diagnostics.", screen);
                var logged = stand.State.LoggedEvents.Single();
                Assert.Equal("LorraVikServerException", (string)logged["ErrorName"]);

                // Dismissing the alert returns to the page that raised the error.
                stand.Run("tap Dismiss");
                Visible<DiagnosticsPage>(stand);
            }
        }
    }
}

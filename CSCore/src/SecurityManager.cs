/*
 * Owns login state and the single web API client that every manager uses. Shared state lives in
 * static fields: the client, the semaphore guarding its lazy creation, the user info and the
 * environment list. The cache holds the auth token, the remembered username, the serialized user
 * info and the chosen environment. GetClientApi builds the client on first use from cached
 * settings, using the cached token when there is one and Credential otherwise. Setting the client
 * to null, on a change of user or when logout caches are cleared, makes the next call rebuild it.
 * Requests arrive as MessagingCenter messages, and each outcome is reported back the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TeltaLor.Client;
using TeltaLor.Client.Enumerations;
using TeltaLor.Client.Exceptions;
using TeltaLor.Client.Models;
using Xamarin.Forms;

namespace CSCore
{
    public class SecurityManager : BaseEntityManager
    {
        /// <summary>
        /// Guards the lazy creation of _apiClient so that concurrent callers get one client.
        /// </summary>
        private static SemaphoreSlim _clientMutex;
        /// <summary>
        /// Built lazily by GetClientApi; setting it to null forces a rebuild with fresh options on
        /// the next call.
        /// </summary>
        private static TeltaLorWebApiClient _apiClient;
        /// <summary>
        /// Set by Login from the server or by LoadCachedUserInfo from the cache, and cleared by
        /// ClearLogoutCaches.
        /// </summary>
        private static UserInfo _userInfo;
        private static List<string> _availableEnvironments;

        public static UserInfo UserInfo => _userInfo;
        public static List<string> AvailableEnvironments => _availableEnvironments;

        /// <summary>
        /// Filled by InitializeCredential and Login. Its Username and Password feed the client
        /// options only when no auth token is cached.
        /// </summary>
        public static Credential Credential { get; private set; }

        /// <summary>
        /// True whenever an auth token is cached, with no server check. That is why
        /// CheckForActiveLogin and ProcessRemoteNotification follow it with a LoginActive request.
        /// </summary>
        public static bool UserLoggedIn
        {
            get
            {
                bool userLoggedIn = false;
                ICacheManager cacheManager = DependencyService.Get<ICacheManager>(DependencyFetchTarget.GlobalInstance);

                if (cacheManager.Contains(".ASPXAUTH"))
                {
                    userLoggedIn = true;
                }

                return userLoggedIn;
            }
        }

        /// <summary>
        /// The fields are static, so constructing a SecurityManager replaces the semaphore and
        /// discards any existing client for every caller of GetClientApi. LoadCachedUserInfo runs
        /// last and announces any cached user info at once.
        /// </summary>
        public SecurityManager()
        {
            _apiClient = null;
            _clientMutex = new SemaphoreSlim(1);

            InitializeCredential();
            InitializeMessageCenterSubscriptions();
            InitializeAvailableEnvironments();
            LoadCachedUserInfo();
        }

        /// <summary>
        /// A cached username exists only if RememberMe was set at an earlier login. It is
        /// prefilled, and RememberMe is set so that the next login keeps it cached.
        /// </summary>
        public void InitializeCredential()
        {
            Credential = new Credential();

            ICacheManager cacheManager = DependencyService.Get<ICacheManager>(DependencyFetchTarget.GlobalInstance);
            if (cacheManager.Contains("CachedUsername"))
            {
                Credential.Username = cacheManager.GetString("CachedUsername");
                Credential.RememberMe = true;
            }
        }

        /// <summary>
        /// Resuming reloads user info from the cache and sends UserInfoReceived again; the client
        /// and the credential are left as they are.
        /// </summary>
        public override void OnResume()
        {
            LoadCachedUserInfo();
        }

        public static async Task<TeltaLorWebApiClient> GetClientApi()
        {
            // Only one caller at a time reaches the null check, so two simultaneous first calls
            // create a single client.
            await _clientMutex.WaitAsync().ConfigureAwait(false);
            try
            {
                if (_apiClient == null)
                {
                    var apiClientOptions = GetTeltaLorApiClientOptions();
                    _apiClient = await TeltaLorWebApiClient.Create(apiClientOptions).ConfigureAwait(false);
                    AddEndpointsToClient(_apiClient);
                }
                // Read while the semaphore is held, so a reset cannot clear it before it returns.
                return _apiClient;
            }
            catch(Exception exception)
            {
                throw exception;
            }
            finally
            {
                // Released in finally so that a failing Create does not leave the semaphore held;
                // because _apiClient stays null in that case, the next call tries again.
                _clientMutex.Release();
            }
        }

        /// <summary>
        /// The same cache key decides both this method and UserLoggedIn. With an auth token, the
        /// client reuses it for the organization in UserInfo, which must already be loaded; without
        /// one, the username and password from Credential are used.
        /// </summary>
        public static TeltaLorWebApiClientOptions GetTeltaLorApiClientOptions()
        {
            var cacheManager = DependencyService.Get<ICacheManager>(DependencyFetchTarget.GlobalInstance);
            var deviceInfo = DependencyService.Get<IDeviceInfo>(DependencyFetchTarget.GlobalInstance);

            var options = new TeltaLorWebApiClientOptions
            {
                ClientName = "TeltaLor Companion",
                ClientVersion = deviceInfo.AppVersion(),
                Environment = GetCurrentEnvironment(),
                ComputerId = cacheManager.GetString("UUIDAppKey"),
                AuthorizationOptions = new TeltaLorWebApiClientAuthorizationOptions()
            };

            if (cacheManager.Contains(".ASPXAUTH"))
            {
                var authToken = cacheManager.GetString(".ASPXAUTH");

                options.AuthorizationOptions.AuthToken = authToken;
                options.AuthorizationOptions.FacilityId = UserInfo.CurrentOrganizationId();
            }
            else
            {
                options.AuthorizationOptions.Username = Credential.Username;
                options.AuthorizationOptions.Password = Credential.Password;
            }

            return options;
        }

        public static TeltaLorApiServerEnvironment GetCurrentEnvironment()
        {
            // Prod is the fallback when no environment is cached. InitializeAvailableEnvironments
            // seeds the key, so normally the cached choice is used.
            var currentEnvironment = TeltaLorApiServerEnvironment.Prod;

            var cacheManager = DependencyService.Get<ICacheManager>(DependencyFetchTarget.GlobalInstance);
            if (cacheManager.Contains("CurrentEnvironment"))
            {
                Enum.TryParse(cacheManager.GetString("CurrentEnvironment"), out currentEnvironment);
            }

            return currentEnvironment;
        }

        private async Task CheckForActiveLogin()
        {
            try
            {
                // LoginIsActive is sent only when a token is cached and the LoginActive request
                // succeeds; a failing request sends InternalException and neither status message.
                if (UserLoggedIn)
                {
                    var client = await GetClientApi();
                    await client.Get("TeltaLor Companion", "LoginActive");
                    MessagingCenter.Send(this, "LoginIsActive");
                }
                else
                {
                    MessagingCenter.Send(this, "LoginIsNotActive");
                }
            }
            catch(Exception exception)
            {
                var csException = new CSException("CheckForActiveLogin", exception);
                MessagingCenter.Send(this, "InternalException", csException);
            }
        }

        private async Task Login()
        {
            try
            {
                ICacheManager cm = DependencyService.Get<ICacheManager>(DependencyFetchTarget.GlobalInstance);

                if (cm.Contains("CachedUsername"))
                {
                    // Usernames are compared ignoring case: user1 and USER1 count as the same user
                    // and keep the caches. A different user clears the previous user's info,
                    // folders, menu choice and cart, and drops the client so it is rebuilt with
                    // the new credentials.
                    if (!cm.GetString("CachedUsername").Equals(Credential.Username, StringComparison.CurrentCultureIgnoreCase))
                    {
                        cm.Remove("UserInfo");
                        cm.Remove("CachedUsername");
                        cm.Remove("TaskFoldersDisplayed");
                        cm.Remove("MessageFoldersDisplayed");
                        cm.Remove("MenuHasBeenChoosen");
                        cm.Remove("CartCacheId");
                        _apiClient = null;
                    }
                }
                else
                {
                    // When no username is cached, iOS push registration is requested before
                    // logging in.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        DependencyService.Get<IPushNotificationiOS>(DependencyFetchTarget.GlobalInstance).Register();
                    }
                }

                // This is saved before the server call, so the username stays remembered even if
                // the login then fails.
                if (Credential.RememberMe)
                {
                    cm.Save("CachedUsername", Credential.Username);
                }
                else
                {
                    cm.Remove("CachedUsername");
                }

                IDeviceInfo deviceInfo = DependencyService.Get<IDeviceInfo>(DependencyFetchTarget.GlobalInstance);
                // These fields describe the device on the credential; in this code,
                // GetTeltaLorApiClientOptions reads only Username and Password.
                Credential.PcName = deviceInfo.DeviceName();
                Credential.AppName = "TeltaLor Companion";
                Credential.AppVersion = deviceInfo.AppVersion();
                Credential.ComputerId = cm.GetString("UUIDAppKey");
                Credential.Timezone = TimeZoneInfo.Local.StandardName;
                Credential.OsDescription = $"{deviceInfo.SystemName()}, {deviceInfo.SystemVersion()}";

                // A cached client is returned as is; otherwise one is created from the current
                // options. Either way, the user info and auth token are then read from its
                // Authentication.
                var client = await GetClientApi();
                _userInfo = client.Authentication.UserInfo;
                var serializedUserInfo = CSJsonConvert.Serialize(_userInfo);
                cm.Save("UserInfo", serializedUserInfo);
                // From here on, saving the token makes UserLoggedIn true, and the next rebuilt
                // client uses the token instead of the password.
                cm.Save(".ASPXAUTH", client.Authentication.AuthToken);
                cm.Save("LastLoginKey", DateTime.Now.ToString());

                MessagingCenter.Send(this, "UserInfoReceived", _userInfo);

                // A forced password change withholds both the push token and LoginSucsessful;
                // ChangePassword sends SendPushTokenAtLogin after a successful change instead.
                if (UserInfo.ForcePasswordChange)
                {
                    MessagingCenter.Send(this, "RequirePasswordChange");
                }
                else
                {
                    MessagingCenter.Send(this, "SendPushTokenAtLogin");
                    MessagingCenter.Send(this, "LoginSucsessful");
                }
            }
            catch(Exception exception)
            {
                // Any failure, authentication included, is passed to the UI with its exception.
                MessagingCenter.Send(this, "LoginUnsucsessful", exception);
            }
        }

        private async Task Logout()
        {
            try
            {
                var client = await GetClientApi();
                await client.Get("TeltaLor Companion", "Logout");
                MessagingCenter.Send(this, "LogoutSucsessful");
            }
            catch (Exception exception)
            {
                MessagingCenter.Send(this, "LogoutUnsucsessful", exception);
            }
            finally
            {
                // Local state is cleared in finally, so the device is logged out even when the
                // server call fails; the success or failure message goes out before the clearing.
                ClearLogoutCaches();
            }
        }

        /// <summary>
        /// Success is signalled only by the Get not throwing; a rejected password reaches the UI as
        /// the exception in the unsuccessful message. The query key password matches the endpoint's
        /// {password} placeholder.
        /// </summary>
        private async Task CheckPasswordComplexity(string password)
        {
            try
            {
                var parameters = new TeltaLorWebApiClientHttpParms
                {
                    QuerystringParams = new Dictionary<string, string>
                    {
                        { "password", password }
                    }
                };

                var client = await GetClientApi();
                await client.Get("TeltaLor Companion", "CheckPasswordComplexity", parameters);
                MessagingCenter.Send(this, "SuccessfulPasswordComplexityResult");
            }
            catch (Exception exception)
            {
                MessagingCenter.Send(this, "UnsuccessfulPasswordComplexityResult", exception);
            } 
        }

        private async Task ChangePassword(PasswordChange model)
        {
            try
            {
                var parameters = new TeltaLorWebApiClientHttpParms { Payload = CSJsonConvert.Serialize(model) };

                var client = await GetClientApi();
                var messageText = await client.Post("TeltaLor Companion", "ChangePassword", parameters);
                MessagingCenter.Send(this, "SendPushTokenAtLogin");
                MessagingCenter.Send(this, "SuccessfulChangePasswordResult", messageText);
            }
            catch (ModelStateException exception)
            {
                // A validation failure reaches the UI as text: the exception's ToString, or a
                // fixed fallback when there are no Errors. Any other failure sends only
                // InternalException, with no unsuccessful result message.
                var errorMessage = (exception.Errors != null ? exception.ToString() : "No Additioanl Information Available");
                MessagingCenter.Send(this, "UnsuccessfulChangePasswordResult", errorMessage);
            }
            catch (Exception exception)
            {
                string requestDesc = "ChangePassword";
                var csException = new CSException(requestDesc, exception);
                MessagingCenter.Send(this, "InternalException", csException);
            }
        }

        /// <summary>
        /// Removing the auth token turns UserLoggedIn false, and the session-scoped entries go with
        /// it. The remembered username and the chosen environment are not touched.
        /// ResetToLoginAfterError also uses this, without calling the server.
        /// </summary>
        private void ClearLogoutCaches()
        {
            ICacheManager cacheManager = DependencyService.Get<ICacheManager>(DependencyFetchTarget.GlobalInstance);
            cacheManager.Remove(".ASPXAUTH");
            cacheManager.Remove("LastLoginKey");
            cacheManager.Remove("Recipients");
            cacheManager.Remove("CartCacheId");
            _userInfo = null;
            _apiClient = null;
        }

        private static void AddEndpointsToClient(TeltaLorWebApiClient client)
        {
            // Maps the endpoint names that the managers pass to Get, Post and Put onto relative
            // paths. Placeholders such as {id} and {password} are named like the query-parameter
            // keys the callers supply.
            var endpoints = new Dictionary<string, string>
            {
                { "Login", "/api/login" },
                { "Logout", "/api/core/account/apilogout" },
                { "LoginActive", "/api/core/versions" },
                { "LogEvent", "/api/core/ApplicationErrors" },
                { "ChangePassword", "/api/account/changepassword" },
                { "CheckPasswordComplexity", "/api/core/user/validate/checkpasswordcomplexity/?password={password}" },
                { "GetCarts","/api/core/organizationcarts" },
                { "GetFacilityUsers", "/api/core/FacilityUsers" },
                { "ResetPassword","/api/core/passwordreset" },
                { "RequestCounts","/api/core/useritemcounts" },
                { "RequestIncidentCount","/api/incidents/incidentcount" },
                { "GetResidents","/api/core/patients" },
                { "GetResident", "/api/core/patient/?id={id}&includeExtended=True" }, 
                { "UpdateResidentPhoto","/api/core/patientphoto" },
                { "GetUserNotifications", "/api/core/usernotifications" },
                { "GetUserNotification","/api/core/usernotifications/{id}" },
                { "AckUserNotification","/api/core/usernotifications/{id}/acknowledge" },
                { "IncrementUserNotification", "/api/core/usernotifications/{id}/increment"},
                { "GetSentMessages", "/api/core/messages/Sent" },
                { "GetReadMessages", "/api/core/messages" },
                { "GetUnreadMessages", "/api/core/messages/Unread" },
                { "GetMessage", "/api/core/message/{id}" },
                { "MarkMessageAsRead", "/api/core/message/{id}/MarkAsRead" },
                { "UpdateMessage", "/api/core/Message" },
                { "GetMessageRecipients", "/api/core/messages/AvailableRecipients" },
                { "GetOrganizationTasks", "/api/core/OrganizationTaskInstances" },
                { "GetOrganizationTask", "/api/core/OrganizationTaskInstance/{id}" },
                { "AssignOrganizationTask", "/api/core/OrganizationTaskInstance/{id}/assign" },
                { "CompleteOrganizationTask", "/api/core/OrganizationTaskInstance/{id}/close" },
                { "SendPushToken", "/api/core/devicetokens" },
                { "GenerateHttp500", "/api/core/diagnostics/http500" }
            };

            client.AddEndpoints("TeltaLor Companion", endpoints);
        }

        private void LoadCachedUserInfo()
        {
            ICacheManager cacheManager = DependencyService.Get<ICacheManager>(DependencyFetchTarget.GlobalInstance);
            if (cacheManager.Contains("UserInfo"))
            {
                var serializedUserInfo = cacheManager.GetString("UserInfo");
                // An empty entry or the literal text null is skipped, so a stored null user info
                // is not announced.
                if (!string.IsNullOrEmpty(serializedUserInfo) && !serializedUserInfo.Equals("null"))
                {
                    _userInfo = CSJsonConvert.Deserialize<UserInfo>(serializedUserInfo);
                    MessagingCenter.Send(this, "UserInfoReceived", _userInfo);
                }
            }
        }

        private void InitializeMessageCenterSubscriptions()
        {
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, string>(this, "ChangeCurrentEnvironment", (sender, arg) =>
            {
                ICacheManager cacheManager = DependencyService.Get<ICacheManager>(DependencyFetchTarget.GlobalInstance);
                // Only the choice is saved. The environment is read when a client is next created,
                // so the change takes effect once the current client is dropped, for example after
                // logout.
                cacheManager.Save("CurrentEnvironment", arg);
            });

            MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "CheckForActiveLogin", async (sender) =>
            {
                await CheckForActiveLogin().ConfigureAwait(false);
            });

            MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "Login", async (sender) =>
            {
                await Login().ConfigureAwait(false);
            });

            MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "Logout", async (sender) =>
            {
                await Logout().ConfigureAwait(false);
            });

            MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "ResetToLoginAfterError", (sender) =>
            {
                // Clears local session state without calling the server, unlike Logout.
                ClearLogoutCaches();
            });

            MessagingCenter.Subscribe<DefaultMessagingCenterSender, string>(this, "CheckPasswordComplexity",async (sender, password) =>
            {
                await CheckPasswordComplexity(password).ConfigureAwait(false);
            });

            MessagingCenter.Subscribe<DefaultMessagingCenterSender, PasswordChange>(this, "ChangePassword", async (sender, model) =>
            {
                await ChangePassword(model).ConfigureAwait(false);
            });
        }

        private void InitializeAvailableEnvironments()
        {
            ICacheManager cacheManager = DependencyService.Get<ICacheManager>(DependencyFetchTarget.GlobalInstance);
            if (!cacheManager.Contains("CurrentEnvironment"))
            {
                // Prod is seeded only when no environment has been chosen yet.
                cacheManager.Save("CurrentEnvironment", TeltaLorApiServerEnvironment.Prod.ToString());
            }

            // Lists every environment name except Local.
            _availableEnvironments = Enum.GetNames(typeof(TeltaLorApiServerEnvironment)).Where(e => e != "Local").ToList();
        }
    }
}

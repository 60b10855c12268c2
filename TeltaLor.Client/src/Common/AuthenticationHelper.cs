/*
 * Obtains an auth token and facility id through one of three paths, which Logon picks from the
 * authorization options. The first posts the username and password to the login endpoint, the
 * second takes a token already in the options, and the third exchanges an SSO token at the SSO
 * endpoint. Both server paths read the token from the value of the first name=value pair in a
 * Set-Cookie response header. GetHttpClient puts the AuthToken property into a cookie on each
 * client it builds, so Logon has to run first. The optional handler from the constructor serves
 * only the two login calls, not GetHttpClient.
 */
using TeltaLor.Client.Models;
using Newtonsoft.Json.Linq;
using NodaTime;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace TeltaLor.Client.Common
{
    public class AuthenticationHelper
    {
        private const string LOGIN_PATH = @"/api/login";
        private const string SSO_PATH = @"/sso/";
        private const string SUCCESSFUL_LOGIN_RESULT = "SuccessfullLoginResult";
        private const string FAILED_LOGIN_RESULT = "FailedPasswordLoginResult";
        private const string FAILED_LOGIN_MESSAGE = "The Username and password combination are invalid";
        private const string SSO_EXCEPTION_MESSAGE = "The SSO Token provided was invalid and did not yield an authorization token";
        private const string EXCEPTION_MESSAGE_KEY = "ExceptionMessage";
        private const string EXCEPTION_MESSAGE_DEFAULT = "Login was not successful and could not degtermine the error";
        private const string AUTHTOKEN_RESPONSE_COOKIENAME = "Set-Cookie";
        private const string AUTHTOKEN_REQUEST_COOKIENAME = ".ASPXAUTH";
        private const string APPLICATION_JSON = @"application/json";
        /// <summary>
        /// Login URLs are built as protocol + "://" + _serverApi + path, so this holds the host
        /// part (with any port) and no scheme.
        /// </summary>
        private string _serverApi;
        private TeltaLorWebApiClientOptions _options;

        private HttpMessageHandler _httpMessageHandler;
        public string AuthToken { get; private set; }
        public Guid FacilityId { get; private set; }
        public UserInfo UserInfo { get; private set; }
        /// <summary>
        /// Defaults to https. The constructor switches it to http only for the LocalModule and
        /// LocalCore environments, and both login URLs start with it.
        /// </summary>
        private string _protocol = "https";

        public AuthenticationHelper(string serverApi, TeltaLorWebApiClientOptions options, HttpMessageHandler httpMessageHandler = null)
        {
            _serverApi = serverApi;
            _options = options;
            // When this is null, each login call builds its own HttpClient with a default handler.
            _httpMessageHandler = httpMessageHandler;
            if (_options.Environment == Enumerations.TeltaLorApiServerEnvironment.LocalModule
                || _options.Environment == Enumerations.TeltaLorApiServerEnvironment.LocalCore)
            {
                this._protocol = "http";
            }
        }

        /// <summary>
        /// The branches are checked in order. With neither AuthToken nor SSOToken set, the
        /// username/password logon runs. A set AuthToken wins when both are present, and an
        /// SSOToken is used only on its own. In the last two branches FacilityId comes from the
        /// options, not the server, and UserInfo is set only by the username branch.
        /// </summary>
        public async Task Logon()
        {
            if (string.IsNullOrEmpty(_options.AuthorizationOptions.AuthToken) && string.IsNullOrEmpty(_options.AuthorizationOptions.SSOToken))
            {
                var loginResult = await UsernameLogon();
                this.UserInfo = loginResult.UserInfo;
                AuthToken = loginResult.AuthToken;
                // This expects the successful login result to carry UserInfo with a
                // CurrentFacility.
                FacilityId = loginResult.UserInfo.CurrentFacility.Guid;
            }
            else if (!string.IsNullOrEmpty(_options.AuthorizationOptions.AuthToken))
            {
                AuthToken = _options.AuthorizationOptions.AuthToken;
                FacilityId = _options.AuthorizationOptions.FacilityId;
            }
            else
            {
                AuthToken = await SingleSignOn();
                FacilityId = _options.AuthorizationOptions.FacilityId;
            }
        }

        /// <summary>
        /// Each call creates a new handler and cookie container. The auth cookie is scoped to the
        /// host of url, and JSON responses are requested. url must be absolute, because new Uri
        /// throws UriFormatException otherwise.
        /// </summary>
        public HttpClient GetHttpClient(string url)
        {
            var baseAddress = new Uri(url);
            var cookieContainer = new CookieContainer();
            cookieContainer.Add(baseAddress, new Cookie(AUTHTOKEN_REQUEST_COOKIENAME, AuthToken));
            var handler = new HttpClientHandler() { CookieContainer = cookieContainer };
            var httpClient = new HttpClient(handler) { BaseAddress = baseAddress };
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(APPLICATION_JSON));
            return httpClient;
        }



        /// <summary>
        /// Posts the serialized LoginModel as UTF-8 JSON. The body is deserialized into
        /// LoginResultModel before the status code is looked at, and ResultType decides success.
        /// Timezone is the id of the system's default Tzdb zone.
        /// </summary>
        private async Task<LoginResultModel> UsernameLogon()
        {
            var model = new LoginModel()
            {
                AppName = this._options.ClientName,
                AppVersion = this._options.ClientVersion,
                UserName = this._options.AuthorizationOptions.Username,
                Password = this._options.AuthorizationOptions.Password,
                Timezone = DateTimeZoneProviders.Tzdb.GetSystemDefault().ToString(),
                PcName = System.Environment.MachineName,
                OsDescription = System.Environment.OSVersion.ToString(),
                ComputerId = this._options.ComputerId
            };

            var parameters = new TeltaLorWebApiClientHttpParms()
            {
                Payload = CSJsonConvert.Serialize(model)
            };

            var loginUri = _protocol + "://" + _serverApi + LOGIN_PATH;
            var httpClient = _httpMessageHandler == null
                             ? new HttpClient()
                             : new HttpClient(_httpMessageHandler);
            var response = await httpClient.PostAsync(loginUri, new StringContent(parameters.Payload, Encoding.UTF8, APPLICATION_JSON));
            var content = await response.Content.ReadAsStringAsync();
            var loginResult = CSJsonConvert.Deserialize<LoginResultModel>(content);
            if (loginResult.ResultType == SUCCESSFUL_LOGIN_RESULT)
            {
                // HttpHeaders.GetValues throws InvalidOperationException if the response has no
                // Set-Cookie header. Only the first value is used.
                var responseCookie = response.Headers.GetValues(AUTHTOKEN_RESPONSE_COOKIENAME).FirstOrDefault();
                loginResult.AuthToken = GetAuthTokenFromCookie(responseCookie);
            }
            else
            {
                // if descernable failure - throw bettr message 
                if (loginResult.ResultType == FAILED_LOGIN_RESULT)
                {
                    throw new ApplicationException(FAILED_LOGIN_MESSAGE);
                }
                // Odder exceptions, see if it's readable
                var loginResponse = JObject.Parse(content);
                if (loginResponse.Count > 0)
                {
                    var errorMessage = EXCEPTION_MESSAGE_DEFAULT;
                    JToken errorMessageToken = loginResponse[EXCEPTION_MESSAGE_KEY];
                    if (errorMessageToken != null && !string.IsNullOrEmpty(errorMessageToken.ToString()))
                    {
                        errorMessage = errorMessageToken.ToString();
                    }
                    throw new ApplicationException(errorMessage);
                }
                // An empty JSON object is no successful login either.
                throw new ApplicationException(EXCEPTION_MESSAGE_DEFAULT);
            }
            return loginResult;
        }
        private async Task<string> SingleSignOn()
        {
            var token = "";
            var sb = new StringBuilder(this._protocol + "://").Append(_serverApi).Append(SSO_PATH).Append(_options.AuthorizationOptions.SSOToken);
            var httpClient = _httpMessageHandler == null
                             ? new HttpClient(new HttpClientHandler() { AllowAutoRedirect = false })
                             : new HttpClient(_httpMessageHandler);
            var response = await httpClient.GetAsync(sb.ToString());
            // A 302 is accepted because the SSO endpoint may redirect while setting the cookie.
            // This works only when the handler does not follow redirects, as the default one here.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Found)
            {
                // A missing Set-Cookie header (GetValues throws) and the case where no cookie
                // yields a token both surface as the same SSO ApplicationException.
                try
                {
                    var cookies = response.Headers.GetValues(AUTHTOKEN_RESPONSE_COOKIENAME);
                    // Cookies are tried in header order and the cookie name is not checked. For
                    // example, ["x", "n=abc; path=/"] gives "" for "x", because its index lookup
                    // fails and is caught, and then gives "abc".
                    foreach (var cookie in cookies)
                    {
                        token = GetAuthTokenFromCookie(cookie);
                        if (!string.IsNullOrEmpty(token))
                        {
                            break;
                        }
                    }
                    if (string.IsNullOrEmpty(token)) { throw new ApplicationException(SSO_EXCEPTION_MESSAGE); }
                }
                catch (Exception ex)
                {
                    throw new ApplicationException(SSO_EXCEPTION_MESSAGE);
                }
            }
            else
            {
                response.EnsureSuccessStatusCode();
            }
            return token;
        }
        /// <summary>
        /// Takes the text after the first '=' in the part before the first ';'. For example,
        /// "n=abc; path=/" gives "abc". A null cookie, or a first part with no '=', hits the catch
        /// and returns "".
        /// </summary>
        private string GetAuthTokenFromCookie(string cookie)
        {
            var retVal = "";
            try
            {
                var cookieParts = cookie.Split(';');
                var tempPart = cookieParts[0].Split('=');
                retVal = tempPart[1];
            }
            catch (Exception ex)
            {
                retVal = "";
            }
            return retVal;
        }
    }
}

/*
 * Turns module-and-path names into authenticated HTTP calls against one API server. Create
 * validates the options, builds the client, logs on through AuthenticationHelper and only then
 * sets up the registration semaphore. RegisterService loads a service's embedded endpoint list
 * into Endpoints under "Module.Path" keys. Each request method resolves its template through
 * GetUrl, sends it with the helper's HttpClient, checks for server error replies and then calls
 * EnsureSuccessStatusCode. Paged reads wrap the body and headers in a PageModel, whose links
 * First, Next, Prev, Last and Page follow, reusing the _protocol value that GetUrl last left.
 */
using TeltaLor.Client.Common;
using TeltaLor.Client.Common.Pagination;
using TeltaLor.Client.Configuration;
using TeltaLor.Client.Configuration.Models;
using TeltaLor.Client.Enumerations;
using TeltaLor.Client.Exceptions;
using TeltaLor.Client.Models;
using TeltaLor.Client.Models.Pagination;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TeltaLor.Client
{
    public class TeltaLorWebApiClient : ITeltaLorWebApiClient
    {
        #region Constants

        private const string INVALID_PATH_MESSAGE = "Invalid path: ";
        private const string RESULT_TYPE = "ResultType";
        private const string USER_INFO = "UserInfo";
        private const string CURRENT_FACILITY = "CurrentFacility";
        private const string GUID = "Guid";
        private const string APPLICATION_JSON = "application/json";
        private const string TEXT_HTML = "text/html";

        #endregion

        #region Private vars

        /// <summary>
        /// Server address without a scheme. Every URL is built as protocol + "://" + this value +
        /// path.
        /// </summary>
        private string _serverUri;
        private TeltaLorWebApiClientOptions _options;
        private HttpMessageHandler _httpMessageHandler;
        /// <summary>
        /// Keyed by each service's runtime type, so GetService finds a service only by that exact
        /// type.
        /// </summary>
        private Dictionary<Type, IApiService> _registeredServices;
        /// <summary>
        /// Created in Create after logon, not in the constructor. RegisterService needs it and
        /// holds it around its check, load and add steps.
        /// </summary>
        private SemaphoreSlim _registrationMutex;

        #endregion
        /// <summary>
        /// Private, so instances come only from Create, which adds logon and the semaphore. The
        /// static configuration is initialized before GetApiServerUri is read for both the helper
        /// and _serverUri.
        /// </summary>
        private TeltaLorWebApiClient(TeltaLorWebApiClientOptions options, HttpMessageHandler httpMessageHandler)
        {
            _options = options;
            _httpMessageHandler = httpMessageHandler;
            _registeredServices = new Dictionary<Type, IApiService>();

            var configMsg = "Creating Client for:" + _options.ClientName + ", Version: " + _options.ClientVersion + ", Environment: " + _options.Environment;
            Trace.WriteLine(configMsg);

            // initialize the api configuration
            TeltaLorApiConfiguration.Initialize(_options.ClientName, _options.ClientVersion, _options.Environment);
            
            // create a new authentication helper
            Authentication = new AuthenticationHelper(TeltaLorApiConfiguration.GetApiServerUri(), _options, httpMessageHandler);
            // Starts empty and is filled through RegisterService, AddEndpoints or AddEndpoint.
            Endpoints = new Dictionary<string, string>();

            // cache the server uri to be used by paging
            _serverUri = TeltaLorApiConfiguration.GetApiServerUri();
        }

        #region Properties

        public AuthenticationHelper Authentication { get; private set; }

	    /// <summary>
	    /// Copied from Authentication.FacilityId in Create once Logon has completed.
	    /// </summary>
	    public Guid FacilityId { get; private set; }

	    /// <summary>
	    /// Maps "Module.PathId" to a relative URL template. AddEndpoint keeps the first value
	    /// stored for a key.
	    /// </summary>
	    public Dictionary<string, string> Endpoints { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// The default handler has automatic redirects turned off and is handed through the
        /// constructor to AuthenticationHelper.
        /// </summary>
        public static async Task<TeltaLorWebApiClient> Create(TeltaLorWebApiClientOptions options)
        {
            return await Create(options, new HttpClientHandler() { AllowAutoRedirect = false});
        }

        /// <summary>
        /// All validation messages are joined into one exception. With two failures the text reads
        /// "Option Validation Errors: ClientName is required., ComputerId is required.". A failing
        /// Logon propagates out of Create, so no client is returned.
        /// </summary>
        public static async Task<TeltaLorWebApiClient> Create(TeltaLorWebApiClientOptions options, HttpClientHandler httpClientHandler)
        {
            // validate the options
            List<ValidationResult> validationResults = new List<ValidationResult>();
            if (!ValidationHelper.IsValid(options, out validationResults))
            {
                string message = "";
                foreach (var result in validationResults)
                    message += (message.Length > 0 ? ", " + result.ErrorMessage : result.ErrorMessage);

                throw new ApplicationException("Option Validation Errors: " + message);
            }

            TeltaLorWebApiClient apiClient = new TeltaLorWebApiClient(options, httpClientHandler);
            
            // make sure you are authenticated
            await apiClient.Authentication.Logon();

            apiClient.FacilityId = apiClient.Authentication.FacilityId;

            // Each client guards its own registered services with its own semaphore.
            apiClient._registrationMutex = new SemaphoreSlim(1);

            return apiClient;
        }
        
        /// <summary>
        /// Loads each service type at most once. A later instance of an already registered type is
        /// ignored and the first instance stays.
        /// </summary>
        public async Task RegisterService(IApiService theService, string configFileName)
        {
            try
            {
                // A count of one lets one caller through at a time. The finally block releases it
                // even when LoadConfiguration throws.
                await _registrationMutex.WaitAsync();
                if (!_registeredServices.ContainsKey(theService.GetType()))
                {
                    // The service is added once its configuration has loaded, so if loading throws,
                    // a later call with it tries again.
                    LoadConfiguration(theService, configFileName);
                    _registeredServices.Add(theService.GetType(), theService);
                }
            }
            finally
            {
                _registrationMutex.Release();
            }
        }

        /// <summary>
        /// Looks up typeof(T) exactly. Asking by a base class or interface of the registered type
        /// returns default, which is null for reference types.
        /// </summary>
        public T GetService<T>() where T : IApiService
	    {
		    return _registeredServices.ContainsKey(typeof(T)) ? (T) _registeredServices[typeof(T)] : default(T);
	    }

	    /// <summary>
	    /// Each pair goes through AddEndpoint, so keys that already exist keep their current
	    /// templates.
	    /// </summary>
	    public void AddEndpoints(string moduleName, Dictionary<string, string> endpoints)
        {
            foreach (var key in endpoints.Keys)
            {
                AddEndpoint(moduleName, key, endpoints[key]);
            }
        }

        /// <summary>
        /// Stores the template under moduleName + "." + key; for example, ("Billing", "GetInvoice")
        /// gives "Billing.GetInvoice". A key already present keeps its old value, and the new one
        /// is dropped without error.
        /// </summary>
        public void AddEndpoint(string moduleName, string key, string value)
        {
            var finalKey = moduleName + "." + key;
            if (!Endpoints.ContainsKey(finalKey))
            {
                Endpoints.Add(finalKey, value);
            }
        }
        
        /// <summary>
        /// Reads the whole body first, then EnsureSuccessStatusCode throws HttpRequestException for
        /// any status outside 2xx. No 400 or 500 reply is turned into a typed exception here.
        /// </summary>
        public async Task<byte[]> GetBytes(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters = null)
        {
            var response = await Request(moduleName, pathName, parameters);
            var content = await response.Content.ReadAsByteArrayAsync();

            response.EnsureSuccessStatusCode();

            return content;
        }

        /// <summary>
        /// A 400 reply is not parsed on this path, so it surfaces as the generic
        /// HttpRequestException from the status check.
        /// </summary>
        public async Task<string> Get(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters = null)
        {
            var response = await Request(moduleName, pathName, parameters);
            var content = await response.Content.ReadAsStringAsync();
            
            // A 500 response becomes a LorraVikServerException carrying the server's message
            // before the generic status check can throw.
            CheckForTeltaLorInternalServerException(response, content);
            
            response.EnsureSuccessStatusCode();

            return content;
        }
       
        /// <summary>
        /// Goes through the string Get, so all of its error checks run before the body is
        /// deserialized into T.
        /// </summary>
        public async Task<T> Get<T>(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters = null)
        {
            var stringContent = await Get(moduleName, pathName, parameters);
            return CSJsonConvert.Deserialize<T>(stringContent);
        }

        /// <summary>
        /// parameters must be non-null because Payload is read from it, and the body is sent as
        /// UTF-8 application/json. Checks run in this order: 400 as ModelStateException, 500 as
        /// LorraVikServerException, then any other status outside 2xx.
        /// </summary>
        public async Task<string> Post(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters)
        {
            var url = GetUrl(moduleName, pathName, parameters);
            Trace.WriteLine(TraceHelper.Message(moduleName, pathName, url, parameters));
            var httpClient = Authentication.GetHttpClient(url);
            var response = await httpClient.PostAsync(url, new StringContent(parameters.Payload, Encoding.UTF8, APPLICATION_JSON));
            var content = await response.Content.ReadAsStringAsync();

            CheckForTeltaLorModelStateErrors(response, content);
            CheckForTeltaLorInternalServerException(response, content);
            response.EnsureSuccessStatusCode();

            return content;
        }

        public async Task<T> Post<T>(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters)
        {
            var stringContent = await Post(moduleName, pathName, parameters);
            return CSJsonConvert.Deserialize<T>(stringContent);
        }

        /// <summary>
        /// Same flow as Post but with PUT. QuerystringParams fill the URL template and Payload is
        /// the JSON body.
        /// </summary>
        public async Task<string> Put(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters)
        {
            var url = GetUrl(moduleName, pathName, parameters);
            Trace.WriteLine(TraceHelper.Message(moduleName, pathName, url, parameters));

            var httpClient = Authentication.GetHttpClient(url);
            var response = await httpClient.PutAsync(url, new StringContent(parameters.Payload, Encoding.UTF8, APPLICATION_JSON));
            var content = await response.Content.ReadAsStringAsync();

            CheckForTeltaLorModelStateErrors(response, content);
            CheckForTeltaLorInternalServerException(response, content);
            response.EnsureSuccessStatusCode();

            return content;
        }

        public async Task<T> Put<T>(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters)
        {
            var stringContent = await Put(moduleName, pathName, parameters);
            return CSJsonConvert.Deserialize<T>(stringContent);
        }

        /// <summary>
        /// Sends no body. parameters only fill URL placeholders, but the body checks still run in
        /// the same order as Post.
        /// </summary>
        public async Task<string> Delete(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters)
        {
            var url = GetUrl(moduleName, pathName, parameters);
            Trace.WriteLine(TraceHelper.Message(moduleName, pathName, url, parameters));

            var httpClient = Authentication.GetHttpClient(url);
            var response = await httpClient.DeleteAsync(url);
            var content = await response.Content.ReadAsStringAsync();

            CheckForTeltaLorModelStateErrors(response, content);
            CheckForTeltaLorInternalServerException(response, content);
            response.EnsureSuccessStatusCode();

            return content;
        }
       
        public async Task<T> Delete<T>(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters)
        {
            var stringContent = await Delete(moduleName, pathName, parameters);
            return CSJsonConvert.Deserialize<T>(stringContent);
        }

        public async Task<T> Get<T, U>(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters = null)
        {
            var response = await Request(moduleName, pathName, parameters);

            // Only PageModel is handled; any other T returns default without reading the body.
            if (typeof(T) == typeof(PageModel))
            {
                // The 500 check runs before EnsureSuccessStatusCode so the server's exception text
                // is kept.
                var content = await response.Content.ReadAsStringAsync();
                CheckForTeltaLorInternalServerException(response, content);                
                response.EnsureSuccessStatusCode();

                // U is the shape of the body. PagingUtility combines it with the response's paging
                // headers into the PageModel that is returned.
                var deserializedContent = CSJsonConvert.Deserialize<U>(content);
                PageModel pm = PagingUtility.CapturePagingHeaders(response.Headers, deserializedContent);

                return (T)Convert.ChangeType(pm, typeof(T));
            }

            return default(T);
        }

        /// <summary>
        /// FirstPage is appended directly after the server address, so it must start with the path,
        /// e.g. "/api/items?page=1". The scheme is whatever _protocol holds at the time. The cast
        /// to T succeeds only when PagingUtility returns an object that is a T.
        /// </summary>
        public async Task<T> First<T,U>(T pageModel) where T : PageModel
        {
            if (pageModel != null && !string.IsNullOrEmpty(pageModel.FirstPage))
            {
                var fullUrl = _protocol + "://" + _serverUri + pageModel.FirstPage;
                Trace.WriteLine("Paging - First Url: " + fullUrl);

                var response = await Request(fullUrl);
                var content = await response.Content.ReadAsStringAsync();
                CheckForTeltaLorInternalServerException(response, content);
                response.EnsureSuccessStatusCode();

                var deserializedContent = CSJsonConvert.Deserialize<U>(content);
                PageModel pm = PagingUtility.CapturePagingHeaders(response.Headers, deserializedContent);

                return (T)pm;
            }

            return default(T);
        }

        /// <summary>
        /// Same flow as First but following NextPage. An empty NextPage returns default without a
        /// request, so callers can loop until they get null.
        /// </summary>
        public async Task<T> Next<T,U>(T pageModel) where T : PageModel
        {
            if (pageModel != null && !string.IsNullOrEmpty(pageModel.NextPage))
            {
                var fullUrl = _protocol + "://" + _serverUri + pageModel.NextPage;
                Trace.WriteLine("Paging - Next Url: " + fullUrl);

                var response = await Request(fullUrl);
                var content = await response.Content.ReadAsStringAsync();
                CheckForTeltaLorInternalServerException(response, content);
                response.EnsureSuccessStatusCode();

                var deserializedContent = CSJsonConvert.Deserialize<U>(content);
                PageModel pm = PagingUtility.CapturePagingHeaders(response.Headers, deserializedContent);

                return (T)pm;
            }

            return default(T);
        }

        /// <summary>
        /// Same flow as Next, following PrevPage.
        /// </summary>
        public async Task<T> Prev<T,U>(T pageModel) where T : PageModel
        {
            if (pageModel != null && !string.IsNullOrEmpty(pageModel.PrevPage))
            {
                var fullUrl = _protocol + "://" + _serverUri + pageModel.PrevPage;
                Trace.WriteLine("Paging - Prev Url: " + fullUrl);

                var response = await Request(fullUrl);
                var content = await response.Content.ReadAsStringAsync();
                CheckForTeltaLorInternalServerException(response, content);
                response.EnsureSuccessStatusCode();

                var deserializedContent = CSJsonConvert.Deserialize<U>(content);
                PageModel pm = PagingUtility.CapturePagingHeaders(response.Headers, deserializedContent);

                return (T)pm;
            }

            return default(T);
        }

        /// <summary>
        /// Same flow as First, following LastPage.
        /// </summary>
        public async Task<T> Last<T,U>(T pageModel) where T : PageModel
        {
            if (pageModel != null && !string.IsNullOrEmpty(pageModel.LastPage))
            {
                var fullUrl = _protocol + "://" + _serverUri + pageModel.LastPage;
                Trace.WriteLine("Paging - Last Url: " + fullUrl);

                var response = await Request(fullUrl);
                var content = await response.Content.ReadAsStringAsync();
                CheckForTeltaLorInternalServerException(response, content);
                response.EnsureSuccessStatusCode();

                var deserializedContent = CSJsonConvert.Deserialize<U>(content);
                PageModel pm = PagingUtility.CapturePagingHeaders(response.Headers, deserializedContent);

                return (T)pm;
            }

            return default(T);
        }

        public async Task<T> Page<T,U>(T pageModel, int page) where T : PageModel
        {
            if (pageModel != null && RequestedPageValid(pageModel, page))
            {
                var fullUrl = string.Format("{0}://{1}{2}?page_size={3}&page={4}", _protocol, _serverUri, pageModel.BaseRoute, pageModel.PageSize, page);
                Trace.WriteLine("Paging - Page Number Url: " + fullUrl);

                var response = await Request(fullUrl);
                var content = await response.Content.ReadAsStringAsync();
                CheckForTeltaLorInternalServerException(response, content);
                response.EnsureSuccessStatusCode();

                var deserializedContent = CSJsonConvert.Deserialize<U>(content);
                PageModel pm = PagingUtility.CapturePagingHeaders(response.Headers, deserializedContent);

                return (T)pm;
            }

            return default(T);
        }

        /// <summary>
        /// The last page number is TotalMessages / PageSize rounded up. For example, 51 messages at
        /// 25 per page gives 2.04, rounded up to 3, so page 3 passes and page 4 fails. With
        /// TotalMessages 0 the last page is 0, so every page from 1 up fails. PageSize must be
        /// above zero for the count to mean anything.
        /// </summary>
        private bool RequestedPageValid(PageModel pageModel, int reqPage)
        {
            var totalMsgs = pageModel.TotalMessages;
            var pageSize = pageModel.PageSize;
            var totalPages = (double)totalMsgs / (double)pageSize;
            var finalPage = (int)Math.Ceiling(totalPages);

            return reqPage <= finalPage;                
        }

        /// <summary>
        /// GetUrl is called without parameters, so any placeholders in the template stay as
        /// written. The stream becomes the "file" form part with the given file name and MIME type.
        /// It is read while the request is sent, so it must stay readable until the call completes.
        /// </summary>
        public async Task<T> Upload<T>(string moduleName, string pathName, string mimeType, Stream attachment, string fileName, Dictionary<string, string> parameters = null)
        {
            var url = GetUrl(moduleName, pathName);
            Trace.WriteLine(TraceHelper.Message(moduleName, pathName, url, null));

            var httpClient = Authentication.GetHttpClient(url);
            HttpContent fileStreamContent = new StreamContent(attachment);
            fileStreamContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data") { Name = "file", FileName = fileName };
            fileStreamContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType);
            var formData = new MultipartFormDataContent();
            formData.Add(fileStreamContent);

            //Adding other form parameters to the form data.
            if (parameters != null)
            {
                // Each extra field becomes its own form-data part named by its key. Entries with a
                // null or empty value are left out.
                foreach (var item in parameters)
                {
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        var sc = new StringContent(item.Value);
                        sc.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data") { Name = item.Key };
                        formData.Add(sc);
                    }
                }
            }
                        
            var response = await httpClient.PostAsync(url, formData);
            var content = await response.Content.ReadAsStringAsync();

            // Same check order as Post, after which the body is deserialized into T.
            CheckForTeltaLorModelStateErrors(response, content);
            CheckForTeltaLorInternalServerException(response, content);
            response.EnsureSuccessStatusCode();

            return CSJsonConvert.Deserialize<T>(content);
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Reads the named resource from the assembly that defines the service's type and
        /// deserializes it as a JSON array of endpoints, each giving a PathId and a TemplateUrl.
        /// The service must derive from ApiServiceBase, or the cast throws InvalidCastException.
        /// Being protected virtual, it can be overridden by a subclass.
        /// </summary>
        protected virtual void LoadConfiguration(IApiService theService, string configFileName)
        {
            var assembly = Assembly.GetAssembly(theService.GetType());
            var jsonContent = ResourceHelper.ReadEmbeddedResource(configFileName, assembly);
            var endPoints = JsonConvert.DeserializeObject<List<TeltaLorApiEndpoint>>(jsonContent);
            foreach (var endPoint in endPoints)
            {
                // Keys use the ModuleName fixed in the service's constructor. Endpoints added
                // before a failure stay in Endpoints, and a retry leaves them unchanged because
                // AddEndpoint keeps the first value.
                AddEndpoint(((ApiServiceBase)theService).ModuleName, endPoint.PathId, endPoint.TemplateUrl);
            }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an unregistered key. So the
        /// ApplicationException below fires only for a registered key whose template is null or
        /// empty.
        /// </summary>
        private string GetUrl(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters = null)
        {
            var url = Endpoints[moduleName + "." + pathName];
            if (string.IsNullOrEmpty(url))
            {
                throw new ApplicationException("Invalid path:  " + moduleName + "." + pathName);
            }

            if (parameters != null && parameters.QuerystringParams != null)
            {
                // Each key replaces its {key} placeholder verbatim, with no URL encoding; for
                // example, template "/api/orders/{id}" with id "42" gives "/api/orders/42". Keys
                // with no matching placeholder are ignored, and placeholders with no key remain in
                // the URL.
                foreach (var key in parameters.QuerystringParams.Keys)
                {
                    url = url.Replace("{" + key + "}", parameters.QuerystringParams[key]);
                }
            }

            // Local environments switch the shared _protocol to http, and nothing switches it
            // back. The paging methods read this same field.
            if(_options.Environment == TeltaLorApiServerEnvironment.LocalModule || _options.Environment == TeltaLorApiServerEnvironment.LocalCore)
            {
                _protocol = "http";
            }

            return _protocol + "://" + _serverUri + url;
        }

        /// <summary>
        /// Starts as https, and only GetUrl changes it.
        /// </summary>
        private string _protocol = "https";

        /// <summary>
        /// Returns the response without any check, because every caller reads the body and runs its
        /// own status checks.
        /// </summary>
        private async Task<HttpResponseMessage> Request(string url)
        {
            var httpClient = Authentication.GetHttpClient(url);
            return await httpClient.GetAsync(url);
        }

        private async Task<HttpResponseMessage> Request(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters = null)
        {
            var url = GetUrl(moduleName, pathName, parameters);
            Trace.WriteLine(TraceHelper.Message(moduleName, pathName, url, parameters));
            return await Request(url);
        }

        /// <summary>
        /// Throws on every 400 reply. With a ModelState object, Errors receives its
        /// field-to-messages map and the message stays the reason phrase. Otherwise a Message
        /// property replaces the reason phrase. Any other status passes through untouched.
        /// </summary>
        private void CheckForTeltaLorModelStateErrors(HttpResponseMessage response, string responseContent)
        {
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                var message = response.ReasonPhrase;
                Dictionary<string, IList<string>> errors = null;
                // Parsing is guarded because a 400 body may be HTML, plain text or empty; then the
                // message stays the reason phrase.
                try
                {
                    var obj = JObject.Parse(responseContent);
                    if (obj != null)
                    {
                        if (obj.ContainsKey("ModelState"))
                        {
                            errors = obj["ModelState"].ToObject<Dictionary<string, IList<string>>>();
                        }
                        else if (obj.ContainsKey("Message"))
                        {
                            message = obj["Message"].ToString();
                        }
                    }
                }
                catch (JsonException)
                {
                }
                var ex = new ModelStateException(message);
                ex.Errors = errors;
                Trace.WriteLine(TraceHelper.Message(ex));
                throw ex;
            }
        }

        /// <summary>
        /// Throws on every 500 reply, taking message, type and stack from ExceptionMessage,
        /// ExceptionType and StackTrace where they are present. Fields missing from the JSON keep
        /// their placeholder text.
        /// </summary>
        private void CheckForTeltaLorInternalServerException(HttpResponseMessage response, string responseContent)
        {
            if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                var message = "Could not find ExceptionMessage in content";
                var stack = "Could not find StackTrace in content";
                var type = "Could not find ExceptionType in content";

                try
                {
                    var obj = JObject.Parse(responseContent);
                    if (obj != null)
                    {
                        if (obj.ContainsKey("ExceptionMessage"))
                        {
                            message = obj["ExceptionMessage"].ToString();
                        }
                        if (obj.ContainsKey("ExceptionType"))
                        {
                            type = obj["ExceptionType"].ToString();
                        }
                        if (obj.ContainsKey("StackTrace"))
                        {
                            stack = obj["StackTrace"].ToString();
                        }
                    }
                }
                catch (JsonException)
                {
                    // A body that is not JSON becomes the message itself unless it is empty. Type
                    // and stack keep their placeholder text.
                    message = !string.IsNullOrEmpty(responseContent) ? responseContent : message;
                }

                var ex = new LorraVikServerException(message);
                ex.ServerExceptionType = type;
                ex.ServerStackTrace = stack;
                Trace.WriteLine(TraceHelper.Message(ex));

                throw ex;
            }
        }

        #endregion

    }
}

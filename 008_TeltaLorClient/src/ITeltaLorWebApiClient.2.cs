using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using TeltaLor.Client.Models;
using TeltaLor.Client.Models.Pagination;

namespace TeltaLor.Client {
    /// <summary>
    /// <para>Defines the method signatures for a the  web api client class that consume REST/JSON Responses for primary data transfer</para>
    /// </summary>
    public interface ITeltaLorWebApiClient {
        Guid FacilityId { get; }
        Dictionary<string, string> Endpoints { get; }
        /// <summary>
        /// Endpoints are grouped by module name, mapping a path key to a path value.
        /// </summary>
        void AddEndpoints(string moduleName, Dictionary<string, string> endpoints);
        void AddEndpoint(string moduleName, string key, string value);
        /// <summary>
        /// Loads the service's endpoint configuration from the named file.
        /// </summary>
        Task RegisterService(IApiService theService, string configFileName);
        T GetService<T>() where  T : IApiService;
        /// <summary>
        /// Returns the raw response body without deserialising it.
        /// </summary>
        Task<byte[]> GetBytes(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters = null);
        Task<string> Get(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters = null);
        Task<T> Get<T>(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters = null);

        Task<string> Post(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters);
        Task<T> Post<T>(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters);
        Task<string> Put(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters);
        Task<T> Put<T>(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters);
        Task<string> Delete(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters);
        Task<T> Delete<T>(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters);

        //paging specific
        Task<T> Get<T, U>(string moduleName, string pathName, TeltaLorWebApiClientHttpParms parameters = null);
        /// <summary>
        /// The navigation methods take a page model from an earlier paged call and fetch the page
        /// it relates to.
        /// </summary>
        Task<T> First<T, U>(T pageModel) where T : PageModel;

        Task<T> Next<T, U>(T pageModel) where T : PageModel;

        Task<T> Prev<T, U>(T pageModel) where T : PageModel;

        Task<T> Last<T, U>(T pageModel) where T : PageModel;

        /// <summary>
        /// page is the page number to fetch.
        /// </summary>
        Task<T> Page<T, U>(T pageModel, int page) where T : PageModel;

        /// <summary>
        /// Sends the stream under the given file name and mime type; parameters are plain string
        /// pairs.
        /// </summary>
        Task<T> Upload<T>(string moduleName, string pathName, string mimeType, Stream attachment, string fileName,
            Dictionary<string, string> parameters = null);
       
    }
}

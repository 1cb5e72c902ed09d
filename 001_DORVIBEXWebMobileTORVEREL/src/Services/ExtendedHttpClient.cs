/*
 * Wraps HttpClient for the app's JSON API. Each typed call resolves its URL against a base address
 * read from settings, writes any body as camel-case JSON, sends it with the user's bearer token
 * and deserialises the reply into T. The overridden SendAsync attaches the token and, on a 401,
 * refreshes it once and sends a copy of the request. When the IsAppRunningDemo setting is true,
 * requests are answered from JSON files packaged with the app, falling back to the network on any
 * failure. DownLoadFileAsync returns raw bytes instead of JSON.
 */
using IdentityModel.Client;

using Microsoft.AppCenter.Crashes;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using DORVIBEX.Web.Mobile.TORVEREL.Models;

using Xamarin.Essentials;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public class ExtendedHttpClient : HttpClient
    {
        private const string JsonMediaType = "application/json";
        /// <summary>
        /// Base for relative request URLs, read once in the constructor from the ApiBaseUrl
        /// setting.
        /// </summary>
        private readonly Uri ApiBaseUri;

        private HttpMethod PatchMethod;
        private JsonSerializer JsonSerializer;
        private IUserService _userService;
        private IAppSettingsService _appSettingsService;

        /// <summary>
        /// The handler decompresses gzip replies automatically.
        /// </summary>
        public ExtendedHttpClient(IUserService userService, IAppSettingsService appSettingsService) : base(
            new HttpClientHandler
            {
                AutomaticDecompression = System.Net.DecompressionMethods.GZip
            }
        )
        {
            _userService = userService;
            _appSettingsService = appSettingsService;            
            PatchMethod = new HttpMethod("PATCH");

            // Setup Serializer
            var jsonSeriallizerSettings = new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Local,
                Error = (sender, evtArgs) =>
                {
                    Crashes.TrackError(evtArgs.ErrorContext.Error);
                }
            };

            // This one serializer both writes request bodies and reads replies. Outgoing names
            // become camelCase, nulls are omitted and dates are read as local time. Errors are
            // reported to App Center Crashes by the Error handler above.
            JsonSerializer = JsonSerializer.CreateDefault(jsonSeriallizerSettings);

            // A built-in default is used when no ApiBaseUrl is stored. The value must be an
            // absolute URI or the constructor throws.
            ApiBaseUri = new Uri(_appSettingsService.GetSettingAsync<string>("ApiBaseUrl", @"https://api.healthplan.example/").Result);
            DefaultRequestHeaders.Add("market", "hpn"); // Need for Global Code, to resolve few API, those API expect a header called 'market'
        }

        #region Public Methods & Operators        

        public async Task<byte[]> DownLoadFileAsync(string url, CancellationToken cancellationToken = default(CancellationToken))
        {
            var userToken = await _userService.GetUserTokenAsync();
            var request = new HttpRequestMessage(HttpMethod.Get, GetRequestUri(url));

            // A missing or blank token sends the request without an Authorization header instead
            // of failing.
            if (!string.IsNullOrWhiteSpace(userToken?.AccessToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", userToken.AccessToken);
            }

            // This calls base.SendAsync directly, so a 401 here is not retried with a refreshed
            // token and demo mode does not apply. Any non-2xx status throws.
            using (var response = await base.SendAsync(request, cancellationToken))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync();
            }
        }

        public async Task<T> GetAsync<T>(string url, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendAsync<T>(url, HttpMethod.Get, default(object), cancellationToken);
        }

        public async Task<T> PostAsync<T>(string url, object data = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendAsync<T>(url, HttpMethod.Post, data, cancellationToken);
        }

        public async Task<T> PutAsync<T>(string url, object data = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendAsync<T>(url, HttpMethod.Put, data, cancellationToken);
        }

        public async Task<T> PatchAsync<T>(string url, object data = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendAsync<T>(url, PatchMethod, data, cancellationToken);
        }

        /// <summary>
        /// DELETE can carry a JSON body, like POST and PUT.
        /// </summary>
        public async Task<T> DeleteAsync<T>(string url, object data = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendAsync<T>(url, HttpMethod.Delete, data, cancellationToken);
        }

        #endregion Public Methods & Operators


        #region Private Methods
        /// <summary>
        /// Builds the request, adds a body only when data is non-null (GET passes null), then sends
        /// it either to the demo files or to the network.
        /// </summary>
        private async Task<T> SendAsync<T>(string url, HttpMethod method, object data = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var request = new HttpRequestMessage(method, GetRequestUri(url));

            if (data != null)
            {
                using (var stringWriter = new StringWriter())
                using (var jsonWriter = new JsonTextWriter(stringWriter))
                {
                    JsonSerializer.Serialize(jsonWriter, data);
                    request.Content = new StringContent(stringWriter.ToString(), Encoding.UTF8, JsonMediaType);
                }
            }

            // The demo flag is read on every request, so changing the setting takes effect on the
            // next call.
            if (await _appSettingsService.GetSettingAsync<bool>("IsAppRunningDemo", false))
            {
                // Demo replies go through the same parser as real ones, so the demo files must
                // hold JSON shaped like the real responses.
                using (var response = await SendDemoRequestAsync(request, cancellationToken))
                {
                    return await ParseResponseAsync<T>(response);
                }
            }
            else
            {
                using (var response = await SendAsync(request, cancellationToken))
                {
                    return await ParseResponseAsync<T>(response);
                }
            }
        }

        /// <summary>
        /// Throws HttpRequestException on a non-success status before reading anything. On success
        /// the body is streamed straight into the deserializer.
        /// </summary>
        public async Task<T> ParseResponseAsync<T>(HttpResponseMessage response)
        {
            response.EnsureSuccessStatusCode();

            using (var responseStream = await response.Content.ReadAsStreamAsync())
            using (var streamReader = new StreamReader(responseStream))
            using (var jsonReader = new JsonTextReader(streamReader))
            {
                return JsonSerializer.Deserialize<T>(jsonReader);
            }
        }

        /// <summary>
        /// Every typed call and the demo fallback pass through here, so each gets the current
        /// token. At most one retry happens, and a 401 from the retry is returned as it is.
        /// </summary>
        public override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var userToken = await _userService.GetUserTokenAsync();
            if (!string.IsNullOrWhiteSpace(userToken?.AccessToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", userToken.AccessToken);
            }

            // Read before sending: a runtime may dispose the content of a sent request.
            var body = request.Content == null ? null : await request.Content.ReadAsStringAsync();
            var response = await base.SendAsync(request, cancellationToken);
            // A sent request cannot be sent again, so the retry sends a copy of it (method, URI,
            // headers, body) with the new token.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // The first response is disposed because only the retry's response is returned.
                response.Dispose();
                userToken = await _userService.RefreshUserTokenAsync();
                if (string.IsNullOrWhiteSpace(userToken?.AccessToken))
                {
                    // With no new token, a synthetic 401 tied to the original request is returned,
                    // so ParseResponseAsync throws just as it would for a real 401.
                    response = new HttpResponseMessage(HttpStatusCode.Unauthorized) { RequestMessage = request };
                }
                else
                {
                    // The body is rebuilt from the string read before sending and typed
                    // application/json, matching what SendAsync<T> creates.
                    var retry = new HttpRequestMessage(request.Method, request.RequestUri) { Content = body == null ? null : new StringContent(body, Encoding.UTF8, JsonMediaType) };
                    // The stale Authorization header is copied too, but the next line replaces it.
                    foreach (var header in request.Headers) retry.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    retry.Headers.Authorization = new AuthenticationHeaderValue("Bearer", userToken.AccessToken);
                    response = await base.SendAsync(retry, cancellationToken);
                }
            }

            return response;
        }

        /// <summary>
        /// When running in Demo mode, API calls are not made. Instead the JSON data is returned from pre-defined files.
        /// Eg: If api base uri is https://api.healthplan.example/ and the url is facets/api/v1/Users/GetProfile/prod, the file path 
        /// will be ^facets^api^v1^Users^GetProfile^prod.json
        /// </summary>        
        private async Task<HttpResponseMessage> SendDemoRequestAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var relativePath = new Uri($"{BaseAddress}{request.RequestUri}").LocalPath; // this gives the relative URL from the API base
            if (relativePath == "/facets/api/v1/Users/GetProfile") // If self view user profile, the json path name ends with prod
                relativePath += "/prod";

            try
            {   //Read the file from project folder and return
                // LocalPath leaves out the query string, so requests that differ only in their
                // query map to the same demo file.
                var demoFile = await FileSystem.OpenAppPackageFileAsync("DemoJson\\" + relativePath.Replace('/', '^') + ".json");

                var response = new HttpResponseMessage(HttpStatusCode.OK);
                response.Content = new StreamContent(demoFile); // read the file content
                return response;
            }
            catch (Exception ex)
            {   // No file is found, then the request will be forwarded to network call
                System.Diagnostics.Debug.WriteLine(ex);
                // Any exception, not only a missing file, lands here. The request then goes
                // through the overridden SendAsync, so token handling still applies.
                return await SendAsync(request, cancellationToken);
            }
        }

        private Uri GetRequestUri(string relativeOrAbsoluteUri)
        {
            // A relative path is appended after the last '/' of the base, while one starting with
            // '/' replaces the base's whole path. An absolute URL passed in is used as it is.
            if (Uri.TryCreate(ApiBaseUri, relativeOrAbsoluteUri, out Uri requestUri))
                return requestUri;
            // Reached only when combining fails. This throws UriFormatException if the string is
            // not a valid absolute URI either.
            return new Uri(relativeOrAbsoluteUri);
        }

        #endregion Private Methods
    }
}

using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Authentication;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace PodcastDiscovery
{
   /// <summary>
   /// Wraps the Discovery Web API for one signed-in user. Every public call goes through GetClient,
   /// so any request may first trigger a sign-in or a token refresh. A refused sign-in surfaces as
   /// an HttpRequestException from that call.
   /// </summary>
   public class ClsWebApiClient
   {
       #region Props.
       private readonly log4net.ILog      _log;
       private readonly string            _username;
       private readonly string            _password;
       private readonly string            _baseAddress;

       /// <summary>
       /// Assigned by GetNewClient before its request is sent, and set to null when sign-in is
       /// refused.
       /// </summary>
       private HttpClient                 _client;
       /// <summary>
       /// Taken from the token's "sub" claim. A value of 0 means no usable ID.
       /// </summary>
       private int                        _userId;
       /// <summary>
       /// Token expiry from the "exp" claim, with offset zero. DateTimeOffset comparisons use the
       /// UTC instant, so comparing it with the local Now in GetClient is consistent.
       /// </summary>
       private DateTimeOffset             _dtClientExpiration;

       // Number of minutes the token needs to have left 
       // in order for it to be refreshed.
       private const double               NumMinutesRefreshToken = 15;

       /// <summary>
       /// Sent as a query value on every fingerprint lock.
       /// </summary>
       private const string               ApplicationName = "Podcast Discovery TAT";
       private const int                  PodcastMediaSetId = 19;

       #endregion
       #region Constructor.
       /// <summary>
       /// Constructor to initialize the ClsWebApiClient class.
       /// </summary>
       /// <param name="log"></param>
       /// <param name="username"></param>
       /// <param name="password"></param>
       /// <param name="url"></param>
       public ClsWebApiClient( log4net.ILog log,
                               string username, 
                               string password, 
                               string url)
      {

         _log          = log       ?? throw new ArgumentNullException(nameof(log));
         _username     = username;
         _password     = password;
         _baseAddress  = url;
         _client       = null;  // Lazy Initialization will occur in GetClient method 
                                // i.e. until it is actually needed.

      } // end constructor.

      #endregion
        #region Auth methods.

        /// <summary>
        /// Get a new instance of the web api client.
        /// This will return the HttpClient instance stored in the property, 
        /// or create a new instance if one does not exist.
        /// </summary>
        private async Task<HttpClient> GetClient()
         {

            // Three states are handled here. With no client, or a token already past its expiry,
            // the client signs in again. With fewer than NumMinutesRefreshToken minutes left, it
            // refreshes. Otherwise the cached client is reused. Example: the token expires at
            // 10:00 and it is now 09:50, so 10 minutes are left, which is under 15, and a refresh
            // is sent.
            if (_client == null || DateTimeOffset.Now >= _dtClientExpiration)
            {

                // Authenticate a new user, and get a new token.
                try
                {
                    _client = await GetNewClient();
                }
                catch (Exception ex)
                {
                     _log.Error($"An error occurred: {ex}");
                    throw;  
                }

            }
            else if (_dtClientExpiration.Subtract(DateTimeOffset.Now).TotalMinutes < NumMinutesRefreshToken)
            {
                
                // Refresh the token to keep it valid, 
                // as there are less than 15 minutes left on the server-side.
                //
                try
                { 
                   var refresh = await RefreshToken();
                   // If the refresh call answers with anything other than 200, the client falls
                   // back to a full sign-in with the stored credentials. An exception thrown by
                   // the refresh call does not fall back; it is logged and rethrown.
                   if (!refresh.Success)
                   { 
                      _client = null;
                      // GetNewClient assigns _client itself before it returns. If it throws,
                      // _client may already be null (set just above, or by GetNewClient on a
                      // non-200 answer) or may hold a new client that has no bearer header. A
                      // network exception leaves it in that second state with the old expiry, so
                      // the next call goes straight back to the refresh branch.
                      _client = await GetNewClient();
                   }
                }
               catch (Exception ex)
               {
                     _log.Error($"An error occurred: {ex}");
                    throw;
               }
            }

            return _client;

         }  // end GetClient()

         /// <summary>
         /// Builds a fresh HttpClient and exchanges the stored username and password for a bearer
         /// token. It stores the client in _client before the request is sent. On success it also
         /// sets _userId and _dtClientExpiration from the token's claims.
         /// </summary>
         private async Task<HttpClient> GetNewClient()
         {
            _log.Info("GetNewClient method called");

            // A null or malformed base URL makes the Uri constructor throw here, before _client is
            // replaced.
            _client = new HttpClient
            {
               BaseAddress = new Uri(_baseAddress)
            };

            // Send credentials to get a Web API token.
            var credentials = new
            {
                username                = _username,
                password                = _password,
                agentLocalTime          = GetSerializedDateFormat(DateTimeOffset.Now)
            };

            // agentLocalTime goes out in the round-trip "O" format, which keeps the local offset.
            var authBody = new StringContent(JsonConvert.SerializeObject(credentials),
                                             Encoding.UTF8, "application/json");

            // Send a request to authenticate the user with the API server.
            HttpResponseMessage authResponse;
            try
            {
                authResponse = await _client.PostAsync("api/authentication/token", authBody);
            }
            catch (Exception ex)
            {
                _log.Error($"An error occurred: {ex}");
                throw;
            }
            // The null-conditional handles a missing response. In that case the status compares as
            // not OK, so the failure path is taken and the generic message is thrown.
            if (authResponse?.StatusCode != HttpStatusCode.OK)
            {
               // The first request is actually for authentication/authorization, hence it can only be successful if the user is valid.
               _client = null;

               // A 404 on the token route is reported as a wrong site URL rather than as bad
               // credentials, so the user is pointed at the address setting.
               if (authResponse?.StatusCode == HttpStatusCode.NotFound)
               {
                  throw new HttpRequestException(authResponse.ReasonPhrase+"\nInvalid Discovery Site provided: '" + _baseAddress + "'");
               } else if (authResponse?.StatusCode == HttpStatusCode.Unauthorized)
               {
                  throw new HttpRequestException(authResponse.ReasonPhrase + " user for Discovery Site provided: '" + _baseAddress + "'");
               }

               // When there is no content the body is not read, so errorContent is null and adds
               // nothing to the message.
               var errorContent = authResponse?.Content != null ? await authResponse.Content.ReadAsStringAsync() : null;
               throw new HttpRequestException(authResponse?.ReasonPhrase + "\nCould not authenticate user at provided Discovery Site: '" + _baseAddress + "'\n" + errorContent);
            }

            var authContent = await authResponse.Content.ReadAsStringAsync();
            // Newtonsoft.Json matches property names case-insensitively, so a "token" key fills
            // Token.
            var tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(authContent);

            // The header is added to DefaultRequestHeaders, so every later request on this client
            // carries the token until a refresh replaces it.
            _client.DefaultRequestHeaders.Add("Authorization", "Bearer " + tokenResponse.Token);
            _log.Info("GetNewClient successful");

            // The token is only read, not validated. The client takes its user ID and expiry from
            // the claims and leaves trust decisions to the server. If the token is not a JWT,
            // token is null and the calls below receive a null list.
            var token = new JwtSecurityTokenHandler().ReadToken(tokenResponse.Token) as JwtSecurityToken;
            _userId = ExtractUserId(token?.Claims.ToList());

            // This expiry drives the refresh-or-sign-in decision in GetClient.
            _dtClientExpiration = ExtractExpirationDate(token?.Claims.ToList());

            return _client;

       }  // end GetNewClient()

         /// <summary>
         /// Extracts the user ID from 
         /// the claims stored in the token.
         /// </summary>
         /// <param name="claims"></param>
         /// <returns></returns>
         private int ExtractUserId(List<Claim> claims)
         {
            // A missing or non-numeric "sub" claim leaves the ID at 0. HasActiveSession then
            // reports no session, and log lines show "User-0".
            int userId = 0;

            // claims must not be null. FirstOrDefault on a null list throws ArgumentNullException.
            var userData = claims.FirstOrDefault(claim => claim.Type == "sub");
            if (userData != null)
                 if (Int32.TryParse(userData.Value, out var result))
                    userId = result;

            return userId;

         }  // end ExtractUserId()

         /// <summary>
         /// Extracts the expiration date from
         /// the claims stored in the token.
         /// </summary>
         /// <param name="claims"></param>
         /// <returns></returns>
         private DateTimeOffset ExtractExpirationDate(List<Claim> claims)
         {
            // Without a usable "exp" claim, the expiry defaults to the current time. GetClient
            // then treats the client as expired and signs in again on the next call.
            DateTimeOffset expiryTime = DateTimeOffset.UtcNow;

            // claims must not be null here either, for the same reason as in ExtractUserId.
            var expData = claims.FirstOrDefault(claim => claim.Type == "exp");

            // "exp" holds seconds since the Unix epoch. A value outside the DateTimeOffset range
            // makes FromUnixTimeSeconds throw ArgumentOutOfRangeException.
            if (expData != null)
               if (long.TryParse(expData.Value, out var result))
                  expiryTime = DateTimeOffset.FromUnixTimeSeconds(result);

            return expiryTime;

         }  // end ExtractExpirationDate()

      /// <summary>
      /// Calls the end-point to refresh the token.
      /// </summary>
      private async Task<SessionResult> RefreshToken()
      {
         // Uses _client directly, so it relies on GetClient having built it. The refresh request
         // itself carries the current bearer header.
         _log.Info("RefreshToken method called");

         SessionResult sessionResult = new SessionResult();
         string        route         = "api/authentication/refresh-token";

         LogActivity($"Token refresh in progress", "POST", route, LogLevel.Info);

         var body = new StringContent(JsonConvert.SerializeObject(new { agentLocalTime = GetSerializedDateFormat(DateTimeOffset.Now) }), 
                                      Encoding.UTF8, "application/json");

         // Refresh the token.
         HttpResponseMessage postResponse = await _client.PostAsync(route, body);

         // The body is read before the status check because it serves both as the new token and as
         // the error text.
         string content = await postResponse.Content.ReadAsStringAsync();

         if (postResponse.StatusCode == HttpStatusCode.OK)
         {
            sessionResult.Success = true;

            _log.Info("RefreshToken successful");

            var tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(content);

            // The old Authorization header is removed first. Adding a second one would send two
            // bearer values on every request.
            _client.DefaultRequestHeaders.Remove("Authorization");
            _client.DefaultRequestHeaders.Add("Authorization", "Bearer " + tokenResponse.Token);

            var token = new JwtSecurityTokenHandler().ReadToken(tokenResponse.Token) as JwtSecurityToken;

            // Only the expiry is updated on refresh. _userId is kept from the sign-in.
            _dtClientExpiration = ExtractExpirationDate(token?.Claims.ToList());
         }
         else
         {
            sessionResult.Success = false;
            sessionResult.ErrorMessage = content;

            _log.Error($"RefreshToken failed:\n {content}");

            LogActivity($"Error getting refresh token: {content}", "POST", route, LogLevel.Error);
         }

         return sessionResult;

      }  // end RefreshToken

        #endregion
        #region Local methods.
        /// <summary>
        /// Enum to determine if a string
        /// is written at the appropriate log level.
        /// </summary>
        private enum LogLevel
        {
            /// <summary>
            /// LogActivity writes Default, Info and Debug all at Info level. Only Warning, Error
            /// and Critical change the level and the prefix.
            /// </summary>
            Default,
            Info,
            Debug,
            Warning,
            Error,
            Critical
        }  // end LogLevel enum

        /// <summary>
        /// Logs messages for the requests made to the server.
        /// </summary>
        private void LogActivity(string message, string requestType, string requestUrl, LogLevel logLevel)
        {
            _log.Info("LogActivity method called");

            bool isErrorText   = logLevel == LogLevel.Error || logLevel == LogLevel.Critical;
            bool isWarningText = logLevel == LogLevel.Warning;

            bool isMessageEmpty = String.IsNullOrWhiteSpace(message);
            bool isRequestUrlEmpty = String.IsNullOrWhiteSpace(requestUrl);
            var requestTypeString = String.IsNullOrWhiteSpace(requestType) ? "" : requestType + " ";

            var errorTextString = isErrorText ? "ERROR: " : isWarningText ? "WARN: " : "";
            // The message takes one of four shapes, depending on which of message and URL are
            // blank. Trailing slashes are trimmed from the base address, so exactly one "/" joins
            // it to the route. Every line carries "User-" and the current _userId, which is 0
            // before sign-in.
            if (isRequestUrlEmpty && !isMessageEmpty)
                message = $"{errorTextString}User-{_userId}: {message}";
            else if (!isRequestUrlEmpty && isMessageEmpty)
                message = $"{errorTextString}User-{_userId}: {requestTypeString}Request at ({_baseAddress.TrimEnd(new char[] {'/'})}/{requestUrl})\n" +
                          $"Token expiration time ({_dtClientExpiration.ToLocalTime()})";
            else if (!isRequestUrlEmpty && !isMessageEmpty)
                message = $"{errorTextString}User-{_userId}: {requestTypeString}Request at ({_baseAddress.TrimEnd(new char[] {'/'})}/{requestUrl})\n" +
                          $"'{message}'\nToken expiration time ({_dtClientExpiration.ToLocalTime()})";
            else
                message = $"{errorTextString}User-{_userId}";

            if (isErrorText)
                _log.Error(message);
            else if (isWarningText)
                _log.Warn(message);
            else
                _log.Info(message);

        }  // end LogActivity()

      /// <summary>
      /// Converts the DateTimeOffset into a string
      /// with the overridden format specifier "O".
      /// </summary>
      /// <param name="dateTimeOffset"></param>
      /// <returns></returns>
      private string GetSerializedDateFormat(DateTimeOffset dateTimeOffset)
      {
         // "O" writes seven fractional-second digits and ends with the offset, such as "+02:00",
         // so local times reach the server with their offset.
         return string.Format("{0:O}", dateTimeOffset);

      }  // end GetSerializedDateFormat

        #endregion

        /// <summary>
        /// Checks to see if there is an established session with the Discovery WEB API server.
        /// </summary>
        /// <returns></returns>
        public bool HasActiveSession()
        {

            // A session counts as active only after a sign-in produced a positive "sub" ID and the
            // client has not been dropped. Token expiry is not checked here.
            return _userId > 0 && _client != null;

        }  // end HasActiveSession()

      /// <summary>
      /// Gets the administrative parameters.
      /// </summary>
      /// <returns></returns>
      public async Task<AdminParameters> GetAdministrativeParameters()
      {
         _log.Info("GetAdministrativeParameters method called");

         // On a non-200 answer this default instance is returned, with all four parameter groups
         // null.
         AdminParameters adminParams = new AdminParameters();

         var client   = await GetClient();
         var requestUrl = $"api/admin-parameters";

         LogActivity("", "GET", requestUrl, LogLevel.Info);

         // Request administrative parameters.
         HttpResponseMessage getResponse = await client.GetAsync(requestUrl);

         if (getResponse.StatusCode == HttpStatusCode.OK)
         {
            // A body holding the JSON literal null makes this return null.
            adminParams = JsonConvert.DeserializeObject<AdminParameters>(
               await getResponse.Content.ReadAsStringAsync());
            _log.Info("GetAdministrativeParameters successful");
         }
         else
         {
            string errMsg = "GetAdministrativeParameters failed:\n" + await getResponse.Content.ReadAsStringAsync();
            LogActivity(errMsg, "GET", requestUrl, LogLevel.Error);
         }

         return adminParams;

      }  // end GetAdministrativeParameters()


      /// <summary>
      /// Gets all the markets.
      /// </summary>
      /// <returns></returns>
      public async Task<List<MarketInfo>> GetAllMarkets()
      {
         _log.Info("GetAllMarkets method called");

         // An error answer returns this empty list.
         List<MarketInfo> markets = new List<MarketInfo>();

         var client = await GetClient();
         // The markets query is always scoped to media set 19 through PodcastMediaSetId.
         var requestUrl = $"api/media-selection/markets?mediasetId={PodcastMediaSetId}";

         LogActivity("", "GET", requestUrl, LogLevel.Info);

         // Request markets.
         HttpResponseMessage getResponse = await client.GetAsync(requestUrl);

         if (getResponse.StatusCode == HttpStatusCode.OK)
         {
            markets = JsonConvert.DeserializeObject<List<MarketInfo>>(
               await getResponse.Content.ReadAsStringAsync());
            _log.Info("GetAllMarkets successful");
         }
         else
         {
            string errMsg = "GetAllMarkets failed:\n" + await getResponse.Content.ReadAsStringAsync();
            LogActivity(errMsg, "GET", requestUrl, LogLevel.Error);
         }

         return markets;

      }  // end GetAllMarkets()


      /// <summary>
      /// Gets a list of all IDs across all markets
      /// if -1 was given for marketId, otherwise it'll
      /// get the list of fingerprint IDs for the specified market.
      /// </summary>
      /// <param name="marketId"></param>
      /// <returns></returns>
      public async Task<List<int>> GetFingerprintIDs(int marketId, int sortOrder = 2, int languageId = (int)DiscoveryLanguage.All)
      {
         _log.Info("GetFingerprintIDs method called");

         List<int> fingerprintIDs = new List<int>();

         var client     = await GetClient();
         // Example: marketId -1, sortOrder 2 and languageId 3 give "SortOrder=2&LanguageId=3". Any
         // other market adds MarketId between the two.
         var query =  marketId == -1 ? $"SortOrder={sortOrder}&LanguageId={languageId}" 
                                     : $"SortOrder={sortOrder}&MarketId={marketId}&LanguageId={languageId}";
         var requestUrl = $"api/podcast/creatives?{query}";

         LogActivity("", "GET", requestUrl, LogLevel.Info);
         HttpResponseMessage getResponse = await client.GetAsync(requestUrl);

         if (getResponse.StatusCode == HttpStatusCode.OK)
         {
            var ids = JsonConvert.DeserializeObject<List<FingerprintId>>(
               await getResponse.Content.ReadAsStringAsync());

            // If the body is the JSON literal null, ids is null and this loop throws.
            foreach (var id in ids)
               fingerprintIDs.Add(id.Id);
            _log.Info("GetFingerprintIDs successful");
         }
         else
         {
            string errMsg = "GetFingerprintIDs failed:\n" + await getResponse.Content.ReadAsStringAsync();
            LogActivity(errMsg, "GET", requestUrl, LogLevel.Error);
         }

         // An error answer returns an empty list, which ClsCreative reports as an empty queue.
         return fingerprintIDs;

      }  // end GetFingerprintIDs()


      /// <summary>
      /// Gets a fingerprint from the server.
      /// </summary>
      /// <param name="fingerprintId"></param>
      /// <returns></returns>
      public async Task<LockAndRetrievalResult> GetFingerprint(int fingerprintId, long sessionId = 0, bool isGoBack = false)
      {                  
         _log.Info($"GetFingerprint " + (isGoBack ? "(Go Back) " : "") + "method called");

         LockAndRetrievalResult fp = new LockAndRetrievalResult();

         var client   = await GetClient();
         var requestUrl = $"api/podcast/creative/{fingerprintId}";

         // The URL is built from _client.BaseAddress, which GetClient has just set, and relies on
         // the base address ending in "/". ParseQueryString's ToString URL-encodes the values,
         // including the spaces in ApplicationName and the "+" of the timestamp offset.
         var request = new UriBuilder($"{_client.BaseAddress}{requestUrl}");
         var query   = HttpUtility.ParseQueryString(request.Query);

         query["PodcastSessionId"]   = sessionId.ToString();
         // PodcastSessionMode is always "1".
         query["PodcastSessionMode"] = "1";
         query["ProcessStartTime"]   = GetSerializedDateFormat(DateTimeOffset.Now);
         query["ApplicationName"]    = ApplicationName;
         query["IsGoBack"]           = isGoBack ? "true" : "false";

         // The route has no query of its own, so the query holds only the five values set above.
         requestUrl += $"?{query}";

         LogActivity("", "GET", requestUrl, LogLevel.Info);

         // Request fingerprint object.
         HttpResponseMessage fetchResponse = await client.GetAsync(requestUrl);
         // The body is read before the status check because both the success and the error path
         // use it.
         var content = await fetchResponse.Content.ReadAsStringAsync();

         if (fetchResponse.StatusCode == HttpStatusCode.OK)
         {
            // On any non-200 answer fp keeps its default, so Success stays false.
            fp = JsonConvert.DeserializeObject<LockAndRetrievalResult>(content);
            _log.Info($"GetFingerprint " + (isGoBack ? "(Go Back) " : "") + "successful");
         }
         else
         {
            var errMsg = $"GetFingerprint {(isGoBack ? "(Go Back) " : "")}failed for Fingerprint ID {fingerprintId}. \n{content}";
            try
            {
               // The error body may not be JSON, or may be a JSON array or value without a
               // "message" key. Both the parse and the indexing can throw, and the catch falls
               // back to errMsg.
               dynamic obj = JsonConvert.DeserializeObject(content);
               fp.ErrorMessage = obj != null
                                 ? (string)(obj["message"] ?? errMsg)
                                 : errMsg;
            } 
            catch
            {
               fp.ErrorMessage = errMsg;
            }

            // A blank "message" from the server is replaced with the generic text, so ErrorMessage
            // is never left blank on failure.
            fp.ErrorMessage = !String.IsNullOrWhiteSpace(fp.ErrorMessage) 
                              ? fp.ErrorMessage 
                              : $"{(isGoBack ? "Go Back failed: " : "")}Could not lock Fingerprint ID {fingerprintId}.";

            // The log receives errMsg with the raw body, while fp.ErrorMessage may hold the
            // server's own message instead.
            LogActivity(errMsg, "GET", requestUrl, LogLevel.Error);
         }

         return fp;

      }  // end GetFingerprint

      /// <summary>
      /// Adds to the SkippedPlays for the fingerprint on the server-side.
      /// </summary>
      /// <param name="fingerprintId"></param>
      /// <param name="adSessionId"></param>
      /// <param name="cumulativeTime"></param>
      /// <param name="adProcessStartTime"></param>
      /// <param name="adProcessEndTime"></param>
      /// <returns></returns>
      public async Task<bool> SkipFingerprint( int fingerprintId, long adSessionId, TimeSpan cumulativeTime, DateTimeOffset adProcessStartTime, DateTimeOffset adProcessEndTime, bool isGoBack = false )
      {                  
         _log.Info( $"SkipFingerprint method called" );

         var client = await GetClient();

         // On a go-back, the real elapsed time is replaced with -1 second, so the server receives
         // a negative CumulativeAdTime whenever IsGoBack is true.
         cumulativeTime = isGoBack ? new TimeSpan(0, 0, -1) : cumulativeTime;    
         // The TimeSpan values are serialized by Newtonsoft.Json as "c"-format strings, for
         // example "00:01:30", or "-00:00:01" for the go-back value.
         var body = new StringContent( JsonConvert.SerializeObject(new
         {
            AdSessionId           = adSessionId,
            ProcessingStartTime   = GetSerializedDateFormat(adProcessStartTime), 
            ProcessingEndTime     = GetSerializedDateFormat(adProcessEndTime), 
            CumulativeAdTime      = cumulativeTime,
            IsGoBack              = isGoBack
         } ), Encoding.UTF8, "application/json" );

         var requestUrl = $"api/podcast/creative/skipped/{fingerprintId}";
         // Make the request with the body containing the extra
         // parameters.
         LogActivity($"", "PUT", requestUrl, LogLevel.Info);
         HttpResponseMessage putResponse = await client.PutAsync( requestUrl, 
                                                                  body );

         // Only 200 counts as success. Any other code, including other 2xx codes, is reported as a
         // failure.
         bool success = putResponse.StatusCode == HttpStatusCode.OK;

         if (!success)
         {
            string content = await putResponse.Content.ReadAsStringAsync();
            string errMsg = "SkipFingerprint failed:\n" + content;
            LogActivity( errMsg, "PUT", requestUrl, LogLevel.Error );
         }
         else
            _log.Info( "SkipFingerprint successful" );

         return success;

      }  // end SkipFingerprint

      /// <summary>
      /// Sends a DELETE request to remove the file lock on the
      /// server-side. If anything goes wrong i.e. read-timeout,
      /// Entity Framework error, etc. then the file remains locked
      /// until its session expires.
      /// </summary>
      /// <param name="fingerprintId"></param>
      /// <returns></returns>
      public async Task<bool> UnlockFingerprint( int fingerprintId )
      {
         _log.Info( "UnlockFingerprint method called" );
         
         var client = await GetClient();

         // Make the request to remove the lock.
         string requestUrl = $"api/podcast/creative/{fingerprintId}/lock";
         LogActivity( $"Unlocking fingerprint ID '{fingerprintId}'", 
                      "DELETE", requestUrl, LogLevel.Info );
         HttpResponseMessage deleteResponse = await client.DeleteAsync(requestUrl);

         bool success = deleteResponse.StatusCode == HttpStatusCode.OK;

         if (!success)
         {
            string content = await deleteResponse.Content.ReadAsStringAsync();
            string errMsg = "UnlockFingerprint failed:\n" + content;
            // Method and URL are left blank here, so the log line has only the user prefix and
            // errMsg.
            LogActivity( errMsg, "", "", LogLevel.Error );
         }
         else
            _log.Info("UnlockFingerprint successful");


         return success;

      }  // end UnlockFingerprint

      /// <summary>
      /// Adds to the JunkedPlays for the fingerprint on the server-side.
      /// The fingerprint will also be unlocked when this method completes.
      /// </summary>
      /// <param name="fingerprintId"></param>
      /// <param name="adSessionId"></param>
      /// <param name="cumulativeTime"></param>
      /// <param name="adProcessStartTime"></param>
      /// <param name="adProcessEndTime"></param>
      /// <returns></returns>
      public async Task<bool> JunkFingerprint(int fingerprintId, long adSessionId, TimeSpan cumulativeTime, DateTimeOffset adProcessStartTime, DateTimeOffset adProcessEndTime)
      {
         _log.Info("JunkFingerprint method called");

         var client = await GetClient();

         // Unlike the skip body, this body has no IsGoBack field.
         var body = new StringContent(JsonConvert.SerializeObject(new 
         {
            AdSessionId        = adSessionId, 
            ProcessingStartTime= GetSerializedDateFormat(adProcessStartTime), 
            ProcessingEndTime  = GetSerializedDateFormat(adProcessEndTime), 
            CumulativeAdTime   = cumulativeTime
         } ), Encoding.UTF8, "application/json");

         var requestUrl = $"api/podcast/creative/junked/{fingerprintId}";
         // Make the request with the body containing the extra
         // parameters.
         LogActivity("", "PUT", requestUrl, LogLevel.Info);
         HttpResponseMessage putResponse = await client.PutAsync( requestUrl, 
                                                                  body);

         bool success = putResponse.StatusCode == HttpStatusCode.OK;

         if (!success)
         {
            string content = await putResponse.Content.ReadAsStringAsync();
            string errMsg = "JunkFingerprint failed:\n" + content;
            LogActivity(errMsg, "PUT", requestUrl, LogLevel.Error);
         }
         else
            _log.Info("JunkFingerprint successful");

         return success;

      }  // end JunkFingerprint

      /// <summary>
      /// Sends a request to split the fingerprint into two across the server-side.
      /// The IDs for the new Afp records is given as having "null" for the segments.
      /// </summary>
      /// <param name="fingerprintId"></param>
      /// <param name="adSessionId"></param>
      /// <param name="sessionId"></param>
      /// <param name="afpUrl"></param>
      /// <param name="sourceId"></param>
      /// <param name="segments"></param>
      /// <param name="cumulativeTime"></param>
      /// <param name="adProcessStartTime"></param>
      /// <param name="adProcessEndTime"></param>
      /// <returns></returns>
      public async Task SplitFingerprint( int fingerprintId, 
                                          long adSessionId,
                                          long sessionId,
                                          string afpUrl,
                                          int sourceId,
                                          List<PodcastSplit> segments,
                                          TimeSpan cumulativeTime,
                                          DateTimeOffset adProcessStartTime,
                                          DateTimeOffset adProcessEndTime )
      {
         _log.Info("SplitFingerprint method called");

         var client = await GetClient();

         // Besides AdSessionId, the split body carries the podcast session ID, the AFP URL and the
         // source.
         var body = new
         {
            AdSessionId          = adSessionId,
            PodcastSessionId     = sessionId,
            AfpUrl               = afpUrl,
            SourceId             = sourceId,
            ProcessingStartTime  = GetSerializedDateFormat(adProcessStartTime),
            ProcessingEndTime    = GetSerializedDateFormat(adProcessEndTime),
            CumulativeAdTime     = cumulativeTime,
            SplitSegments        = segments
         };

         var requestUrl = $"api/podcast/creative/split/{fingerprintId}";
         // Make the request with the body containing the extra
         // parameters.
         LogActivity("", "PUT", requestUrl, LogLevel.Info);
         var putBody = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
         HttpResponseMessage putResponse = await client.PutAsync( requestUrl, 
                                                                  putBody);

         // A non-200 answer is only logged. The task completes normally in both cases, so callers
         // do not learn the outcome.
         if (putResponse.StatusCode != HttpStatusCode.OK)
         {
            string content = await putResponse.Content.ReadAsStringAsync();
            string errMsg = "SplitFingerprint failed:\n" + content;
            LogActivity(errMsg, "PUT", requestUrl, LogLevel.Error);
         }
         else
            _log.Info("SplitFingerprint method completed");

      }  // end SplitFingerprint

      /// <summary>
      /// Adds to the TitledPlays for the fingerprint on the server-side.
      /// </summary>
      /// <param name="fingerprintId"></param>
      /// <param name="titleId"></param>
      /// <param name="adTypeId"></param>
      /// <param name="adSessionId"></param>
      /// <param name="cumulativeTime"></param>
      /// <param name="adProcessStartTime"></param>
      /// <param name="adProcessEndTime"></param>
      /// <returns></returns>
      public async Task<bool> TitleFingerprint(int fingerprintId, int titleId, AdType adTypeId, long adSessionId, TimeSpan cumulativeTime, DateTimeOffset adProcessStartTime, DateTimeOffset adProcessEndTime)
      {
         _log.Info("TitleFingerprint method called");
         // The enum is sent as its integer value, so reordering or renumbering AdType changes what
         // the server receives.
         int adType = (int)adTypeId;

         var client = await GetClient();

         var body = new StringContent(
            JsonConvert.SerializeObject(new
            {
               AdSessionId        = adSessionId, 
               ProcessingStartTime= GetSerializedDateFormat(adProcessStartTime), 
               ProcessingEndTime  = GetSerializedDateFormat(adProcessEndTime), 
               CumulativeAdTime   = cumulativeTime,
               AdTypeId           = adType,
               TitleId            = titleId
            }),
            Encoding.UTF8, "application/json");

         var requestUrl = $"api/podcast/creative/titled/{fingerprintId}";
         // Make the request with the body containing the extra
         // parameters.
         LogActivity("", "PUT", requestUrl, LogLevel.Info);
         HttpResponseMessage putResponse = await client.PutAsync( requestUrl, 
                                                                  body);

         bool success = putResponse.StatusCode == HttpStatusCode.OK;

         if (!success)
         {
            string content = await putResponse.Content.ReadAsStringAsync();
            string errMsg = "TitleFingerprint failed:\n" + content;
            LogActivity(errMsg, "PUT", requestUrl, LogLevel.Error);
         }
         else
            _log.Info("TitleFingerprint successful");

         return success;

      }  // end TitleFingerprint


        /// <summary>
        /// Gracefully logs out the user from the PodcastDiscovery Session.
        /// This means having the server end whatever temporary tasks it has
        /// in memory and updating the relevant records.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> EndDiscoverySession()
        {                  
             _log.Info("EndDiscoverySession method called");

             var client = await GetClient();

             // ClosingTime is always sent as 0.
             var body = new StringContent(
                JsonConvert.SerializeObject(new
                {
                    ClientTime = new
                            {
                                ClosingTime = 0
                            }
                }),
                Encoding.UTF8, "application/json");

             LogActivity("Terminating Discovery Session", "", "", LogLevel.Info);

            // GetClient runs first, so logging out can trigger a sign-in or refresh when the token
            // is near or past expiry.
            HttpResponseMessage postResponse = await client.PostAsync("api/logout", body);

            bool success = postResponse.StatusCode == HttpStatusCode.OK;

            if (!success)
            {
                string content = await postResponse.Content.ReadAsStringAsync();
                string errMsg = "EndDiscoverySession failed:\n" + content;
                LogActivity(errMsg, "", "", LogLevel.Error);
            }
             else
            _log.Info("EndDiscoverySession successful");

            return success;

        }  // end EndDiscoverySession()

      /// <summary>
      /// Creates a new PodcastSession on the Web API server-side.
      /// </summary>
      public async Task<SessionResult> StartPodcastSession(DateTimeOffset agentLocalTime)
      {
         _log.Info("StartPodcastSession method called");

         SessionResult     sessionResult   = new SessionResult();

         var client   = await GetClient();
         // The executing assembly's four-part version is reported to the server.
         var version  = Assembly.GetExecutingAssembly().GetName().Version.ToString();

         // agentTypeId is always 1.
         var obj = new
         {
            agentLocalTime      = GetSerializedDateFormat(agentLocalTime),
            agentVersionNumber  = version,
            agentTypeId         = 1
         };

         var body = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");

         try
         {
             // Start a new Podcast Session
             LogActivity($"Creating PodcastDiscovery Session at {obj.agentLocalTime}", "", "", LogLevel.Info);
             HttpResponseMessage postResponse = await client.PostAsync("api/podcast/sessions", body);
                
             string content = await postResponse.Content.ReadAsStringAsync();

             // Any answer other than 200 throws, so a returned result always has Success true.
             if (postResponse.StatusCode == HttpStatusCode.OK)
             {
                 sessionResult.PodcastSessionData  = JsonConvert.DeserializeObject<PodcastSessionData>(content);
                 sessionResult.Success  = true;
                 _log.Info("StartPodcastSession successful");
             }
             else
             {
                _log.Error($"An error occurred: {content}");
                string errMsg = "StartPodcastSession failed:\n" + postResponse.ReasonPhrase + content;
                LogActivity(errMsg, "", "", LogLevel.Error);
                // This throw is caught by the surrounding catch, so the same failure is logged
                // twice before it reaches the caller.
                throw new HttpRequestException(errMsg);
             }
         }
         catch (Exception ex)
         {
             _log.Error($"An error occurred: {ex}");
             throw;
         }

      return sessionResult;

      }  // end StartPodcastSession

   }  // end class
}  // end namespace

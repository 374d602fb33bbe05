/*
 * Sends GET, POST and PUT requests with JSON bodies and results. Network failures, timeouts,
 * cancels and unparsable base addresses become failed HttpQueryResponse values instead of
 * exceptions. Each request registers its own CancellationTokenSource in a shared list while it
 * runs. A UserCanceledActionMessage cancels every source in that list, so one user cancel aborts
 * all requests then in flight. Failures set StatusCode 0 when no HTTP response arrived, and
 * otherwise the HTTP status and reason phrase. UserCanceled tells a user cancel apart from a
 * timeout.
 */
namespace CalriRex.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    using CalriRex.Data.Services;
    using CalriRex.Models;
    using CalriRex.Messages;


    public class RestClient : IRestClient
    {
        #region Fields

        /// <summary>
        /// Null when the testing constructor is used, which also leaves cancel messages
        /// unsubscribed.
        /// </summary>
        private IMessagingService _messagingService;
        private IJsonService _jsonService;
        /// <summary>
        /// May be null; ReportError checks for it before reporting.
        /// </summary>
        private IErrorReportingService _errorReportingService;

        /// <summary>
        /// Shared by all requests and the cancel handler; every access takes a lock on the list
        /// itself.
        /// </summary>
        private List<CancellationTokenSource> _cancellationTokens;
        #endregion

        #region Constructors

        /// <summary>
        /// Non-messaging constructor mainly for testing purposes
        /// </summary>
        public RestClient(IJsonService jsonService)
        {
            _jsonService = jsonService;
            _cancellationTokens = new List<CancellationTokenSource>();
        }

        public RestClient(IMessagingService messagingService, IJsonService jsonService, IErrorReportingService errorReportingService)
        {
            _messagingService = messagingService;
            _jsonService = jsonService;
            _errorReportingService = errorReportingService;
            _cancellationTokens = new List<CancellationTokenSource>();

            SubscribeToMessages();
        }
        #endregion

        #region Private Methods

        private void SubscribeToMessages()
        {
            // Runs for every UserCanceledActionMessage and affects only the requests registered at
            // that moment.
            _messagingService.Subscribe<UserCanceledActionMessage>(this, (UserCanceledActionMessage message) =>
                {
                    // ToList takes a snapshot, under the lock, because requests finishing concurrently
                    // remove their entries from the list.
                    List<CancellationTokenSource> sources;
                    lock (_cancellationTokens)
                    {
                        sources = _cancellationTokens.ToList();
                    }
                    foreach (var cts in sources)
                    {
                        if (cts.Token.CanBeCanceled)
                        {
                            // Cancelling makes the matching GetAsync, PostAsync or PutAsync end
                            // with TaskCanceledException, which the request reports as
                            // UserCanceled.
                            cts.Cancel();
                        }
                    }
                });
        }
        #endregion

        #region IRestClient Implementation

        /// <summary>
        /// Builds the request URI, sends a GET with this call's token, and deserializes a
        /// successful body into TResult.
        /// </summary>
        public async Task<HttpQueryResponse<TResult>> Get<TResult>(HttpQueryBase query) where TResult : class
        {
            HttpQueryResponse<TResult> queryResponse = new HttpQueryResponse<TResult>();
            // One source per call, so a cancel message ends only the requests registered when it
            // arrives.
            var cts = new CancellationTokenSource();
            // The source is added before the URI is parsed, so the FormatException path below
            // removes it too.
            lock (_cancellationTokens)
            {
                _cancellationTokens.Add(cts);
            }

            Uri baseAddress = null;
            try
            {
                baseAddress = new Uri(query.BaseAddress);
                UriBuilder queryBuilder = new UriBuilder(baseAddress);
                // The query replaces the base address's path, so Request is the base scheme, host
                // and port plus the query path; any path in the base address is not kept.
                queryBuilder.Path = query.Query;
                queryResponse.Request = queryBuilder.Uri;
            }
            catch (FormatException e)
            {
                // ReportError fills in the failure fields, and reports the error when an error
                // reporting service exists.
                lock (_cancellationTokens)
                {
                    _cancellationTokens.Remove(cts);
                }
                ReportError(queryResponse, e, query);
                return queryResponse;
            }

            // A new handler and client are created and disposed for each request, so no connection
            // state is shared between calls.
            using (HttpClientHandler handler = new HttpClientHandler())
            using (HttpClient client = new HttpClient(handler))
            {
                client.BaseAddress = baseAddress;
                // 30000 ms, that is 30 seconds. Reaching it also raises TaskCanceledException, but
                // without cancelling cts.
                client.Timeout = TimeSpan.FromMilliseconds(30000);

                HttpResponseMessage responseMessage;
                try
                {
                    responseMessage = await client.GetAsync(query.Query, cts.Token);
                }
                catch (TaskCanceledException)
                {
                    queryResponse.Success = false;
                    queryResponse.StatusCode = 0;
                    // HttpClient's own timeout does not cancel cts, so IsCancellationRequested is
                    // true only when a cancel message reached this source; only a timeout gets the
                    // error text.
                    queryResponse.UserCanceled = cts.Token.IsCancellationRequested;
                    if (!queryResponse.UserCanceled)
                    {
                        queryResponse.ErrorText = "Connection timed out";
                    }
                    return queryResponse;
                } 
                catch (WebException we)
                {
                    // StatusCode 0 marks that no HTTP response was received.
                    queryResponse.Success = false;
                    queryResponse.StatusCode = 0;
                    queryResponse.UserCanceled = false;
                    queryResponse.ErrorText = we.Message;
                    return queryResponse;
                }
                catch (HttpRequestException hre)
                {
                    return GetErrorResult(queryResponse, hre);
                }
                finally
                {
                    // Runs on every exit from the send, including the early returns, so the list
                    // holds only requests still sending.
                    lock (_cancellationTokens)
                    {
                        _cancellationTokens.Remove(cts);
                    }
                }

                // A response with any status counts as received, and its status code is stored for
                // failures too.
                queryResponse.StatusCode = (int) responseMessage.StatusCode;
                if (responseMessage.IsSuccessStatusCode)
                {
                    var jsonResult = await responseMessage.Content.ReadAsStringAsync();
                    queryResponse.Success = true;
                    // Deserialized only for 2xx statuses; for other statuses Result is not set.
                    queryResponse.Result = _jsonService.DeserializeObject<TResult>(jsonResult);
                }
                else
                {
                    // Response Code Failed, set error message and leave.
                    queryResponse.Success = false;
                    // ReasonPhrase is the server's status text, for example "Not Found" for 404.
                    queryResponse.ErrorText = responseMessage.ReasonPhrase;
                }
            }

            return queryResponse;
        }

        /// <summary>
        /// Common failure shape for exceptions thrown while sending: no status, not a user cancel,
        /// and the exception's message as the error text.
        /// </summary>
        private HttpQueryResponse<TResult> GetErrorResult<TResult>(HttpQueryResponse<TResult> queryResponse, Exception e)
        {
            queryResponse.Success = false;
            queryResponse.StatusCode = 0;
            queryResponse.UserCanceled = false;
            queryResponse.ErrorText = e.Message;
            return queryResponse;
        }

        /// <summary>
        /// Sends the model as JSON by POST or PUT, chosen by query.Method, with the same
        /// cancellation, timeout and error handling as Get.
        /// </summary>
        public async Task<HttpQueryResponse<TResult>> Post<TModel, TResult>(HttpPostBase<TModel> query) where TModel : class where TResult : class
        {
            HttpQueryResponse<TResult> queryResponse = new HttpQueryResponse<TResult>();
            var cts = new CancellationTokenSource();
            // The source is registered before the method check, so the method check and the
            // FormatException path below remove it again.
            lock (_cancellationTokens)
            {
                _cancellationTokens.Add(cts);
            }

            Uri baseAddress = null;
            // Only POST and PUT are accepted; any other method throws a plain Exception instead of
            // returning a failed response.
            if (query.Method != HttpMethod.Post && query.Method != HttpMethod.Put)
            {
                lock (_cancellationTokens)
                {
                    _cancellationTokens.Remove(cts);
                }
                throw new Exception("Invalid Http Method");
            }

            try
            {
                // Only the base address is parsed here; the query is resolved against it when the
                // request is sent.
                baseAddress = new Uri(query.BaseAddress);
            }
            catch (FormatException e)
            {
                lock (_cancellationTokens)
                {
                    _cancellationTokens.Remove(cts);
                }
                ReportError(queryResponse, e, query);
                return queryResponse;
            }

            using (HttpClientHandler handler = new HttpClientHandler())
            using (HttpClient client = new HttpClient(handler))
            {
                client.BaseAddress = baseAddress;
                client.Timeout = TimeSpan.FromMilliseconds(30000);

                HttpResponseMessage responseMessage = null;
                // Serialized before the try, so a serialization error is not caught by the
                // handlers below.
                var updateJson = _jsonService.SerializeObject(query.Model);
                // Sent as UTF-8 with the application/json content type.
                var jsonContent = new StringContent(updateJson, Encoding.UTF8, "application/json");
                try
                {
                    if (query.Method == HttpMethod.Post)
                    {
                        // The token lets a user cancel abort posts and puts, as it does gets.
                        responseMessage = await client.PostAsync(query.Query, jsonContent, cts.Token);
                    }
                    else if (query.Method == HttpMethod.Put)
                    {
                        responseMessage = await client.PutAsync(query.Query, jsonContent, cts.Token);
                    }
                }
                catch (TaskCanceledException)
                {
                    queryResponse.Success = false;
                    queryResponse.StatusCode = 0;
                    // As in Get, only a cancel message sets UserCanceled; a 30-second timeout sets
                    // the error text instead.
                    queryResponse.UserCanceled = cts.Token.IsCancellationRequested;
                    if (!queryResponse.UserCanceled)
                    {
                        queryResponse.ErrorText = "Connection timed out";           
                    }
                    return queryResponse;
                }
                catch (WebException we)
                {
                    queryResponse.Success = false;
                    queryResponse.StatusCode = 0;
                    queryResponse.UserCanceled = false;
                    queryResponse.ErrorText = we.Message;
                    return queryResponse;
                }
                catch (HttpRequestException hre)
                {
                    return GetErrorResult(queryResponse, hre);
                }
                finally
                {
                    // Removed on every exit from the send, as in Get.
                    lock (_cancellationTokens)
                    {
                        _cancellationTokens.Remove(cts);
                    }
                }

                // responseMessage is non-null here, because the method check above leaves only
                // POST or PUT and both branches assign it.
                queryResponse.StatusCode = (int)responseMessage.StatusCode;
                if (responseMessage.IsSuccessStatusCode)
                {
                    var jsonResult = await responseMessage.Content.ReadAsStringAsync();
                    TResult result = _jsonService.DeserializeObject<TResult>(jsonResult);
                    queryResponse.Success = true;
                    queryResponse.Result = result;
                }
                else
                {
                    // Failed
                    queryResponse.Success = false;
                    queryResponse.ErrorText = responseMessage.ReasonPhrase;
                }
            }

            return queryResponse;
        }

        /// <summary>
        /// The response is always marked as failed; the error is reported only when a reporting
        /// service is set.
        /// </summary>
        private void ReportError<TResult>(HttpQueryResponse<TResult> queryResponse, Exception e, HttpQueryBase query)
        {
            // Same failure fields as GetErrorResult; used for base addresses that fail to parse.
            queryResponse.Success = false;
            queryResponse.StatusCode = 0;
            queryResponse.UserCanceled = false;
            queryResponse.ErrorText = e.Message;

            if (_errorReportingService == null)
            {
                return;
            }

            // Report the error
            _errorReportingService.Report(e, new Dictionary<string, string>
                {
                    { "baseAddress", query.BaseAddress },
                    { "query", query.Query }
                }, ErrorSeverity.WARNING);
        }
        #endregion
    }
}

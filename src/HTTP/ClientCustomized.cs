/*
 * Wraps HttpClient to make blocking HTTP calls: Invoke picks the verb, sends the request through
 * the async methods and waits on their Result, then reads the body within its own time limit.
 * Every exception is traced and swallowed, so a failed call returns null instead of a
 * ResponseResult. A reply with an error status is not an exception: it still comes back, with its
 * status set.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Dravelor.HTTP
{
    /// <summary>
    /// Each instance sets BaseAddress once, on its first call: HttpClient rejects a change after
    /// the first request, and every call passes an absolute Uri.
    /// </summary>
    internal class ClientCustomized : HttpClient, IInvokeMethode
    {
        /// <summary>
        /// Limit for each whole request; a request still running after 15 seconds is cancelled,
        /// ends in the catch blocks, and Invoke returns null.
        /// </summary>
        private const int _TimeOutSec = 15;
        public ClientCustomized() : base()
        {
            Timeout = new TimeSpan(0, 0, _TimeOutSec);
        }

        // Synchronous HTTP call.
        public ResponseResult Invoke(string method, string uri, string body, string contentType)
        {
            string content;
            ResponseResult response=null;
            try
            {
                if (BaseAddress == null)
                    BaseAddress = new Uri(uri);
                HttpResponseMessage responseMessage;

                // HttpMethod.ToString() gives the method name, upper-cased here to match the cases below.
                switch (new HttpMethod(method).ToString().ToUpper())
                {
                    case "GET":
                    case "HEAD":
                        responseMessage = GetAsync(uri).Result;
                        break;
                    case "POST":
                        // A null body makes StringContent throw.
                        HttpContent postBody = new StringContent(body);
                        postBody.Headers.ContentType = new MediaTypeHeaderValue(contentType);
                        responseMessage = PostAsync(uri, postBody).Result;
                        break;
                    case "PUT":
                        HttpContent putBody = new StringContent(body);
                        putBody.Headers.ContentType = new MediaTypeHeaderValue(contentType);
                        responseMessage = PutAsync(uri, putBody).Result;
                        break;
                    case "DELETE":
                        responseMessage = DeleteAsync(uri).Result;
                        break;
                    // other methods are not supported
                    default:
                        // Reached for verbs such as PATCH or OPTIONS; the exception is caught
                        // below, so the caller sees only a null result.
                        throw new NotSupportedException();
                       
                }
                // Reading the body gets a separate 10-second limit; on expiry the
                // TimeoutException, wrapped by Result, reaches the general catch and the method
                // returns null.
                content =  responseMessage.Content.ReadAsStringAsync().WithTimeout(TimeSpan.FromSeconds(10)).Result;
                response = new ResponseResult { Content = content, Status = responseMessage.StatusCode };
            }
            catch (HttpRequestException  httpreqEx)
            {
                Trace.TraceError("ClientCustomized.Invoke Methode - HttpRequestException Catch : " + httpreqEx.Message);
            }
            catch (WebException webEx )
            {
                Trace.TraceError("ClientCustomized.Invoke Methode - WebException Catch : " + webEx.Message);
            }
            catch (Exception ex)
            {
                Trace.TraceError("ClientCustomized.Invoke Methode - Exception Catch : " + ex.Message);

            }
            // Null here means the call failed, and the reason went only to the trace listeners.
            return response;
        }
    }
}

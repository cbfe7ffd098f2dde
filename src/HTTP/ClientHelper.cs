/*
 * Builds one ClientCustomized with bearer token, no-cache, user agent and accept-all headers, and
 * returns its Invoke as a delegate, so every call through it shares that client and those headers;
 * a null token or user agent becomes empty.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Dravelor.HTTP
{
    internal class ClientHelper
    {
        public static Func<string, string, string, string, ResponseResult> GetClientWithTokenUserAgentContentType(string pToken,string pUserAgent)
        {
            ClientCustomized client = new ClientCustomized();

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", pToken??string.Empty);
            client.DefaultRequestHeaders.Add("Cache-Control", "no-cache");
            client.DefaultRequestHeaders.Add("User-Agent", pUserAgent??string.Empty);
            client.DefaultRequestHeaders.Add("Accept", "*/*");
            return client.Invoke;
        }
    }


}

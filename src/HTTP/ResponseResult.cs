/*
 * Holds the body text and HTTP status of one call; ToString prints both.
 */
using System.Net;

namespace Dravelor.HTTP
{
    public class ResponseResult
    {
        public string Content { get; set; }
        public HttpStatusCode Status { get; set; }
        public override string ToString() => $"[Status Response : {Status} ; Content {Content}]";

    }
}

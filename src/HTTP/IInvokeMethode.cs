/*
 * Declares one call: method, URI, body and content type in, ResponseResult out.
 */
namespace Dravelor.HTTP
{
  internal interface IInvokeMethode
  {
    ResponseResult Invoke(string method, string uri, string body, string contentType);
  }
}

/*
 * Holds one environment's API token and active flag, as SaveParam writes them.
 */
namespace Dravelor.Transport
{
  internal interface IDravelorParam
  {
    string Environment { get; set; }
    bool Is_Active { get; set; }
    string Api_Token { get; set; }
  }
}

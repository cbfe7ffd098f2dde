/*
 * Newtonsoft.Json serializes only Label here; id, extId and IsActive are skipped.
 */
using Newtonsoft.Json;

namespace Dravelor.Transport
{
  public interface IType
  {
    [JsonIgnore]
    int id { get; set; }
    string Label { get; set; }
    [JsonIgnore]
    string extId { get; set; }
    [JsonIgnore]
    bool IsActive { get; set; }
  }
}

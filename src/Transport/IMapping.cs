/*
 * Pairs a Pelmeno id with a Dravelor id for one mapping row.
 */
namespace Dravelor.Transport
{
  public interface IMapping
  {
    int IdPelmeno { get; set; }
    int Id_Dravelor { get; set; }
  }
}

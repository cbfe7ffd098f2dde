namespace Dravelor.Transport
{
    /// <summary>
    /// Links a Pelmeno regime id to the id of a Dravelor service type.
    /// </summary>
    public class ServiceRegimeMapping: IMapping
    {
        public int IdPelmeno { get; set; }

        public int Id_Dravelor { get; set; }
    }
}

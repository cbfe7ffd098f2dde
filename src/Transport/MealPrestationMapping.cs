namespace Dravelor.Transport
{
    /// <summary>
    /// Links a Pelmeno prestation id to the id of a Dravelor meal type.
    /// </summary>
    public class MealPrestationMapping: IMapping
    {
        public int IdPelmeno  { get; set; }

        public int Id_Dravelor { get; set; }
    }
}

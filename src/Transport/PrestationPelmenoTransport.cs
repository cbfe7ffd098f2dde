namespace Dravelor.Transport
{
    /// <summary>
    /// Row read from the Pelmeno side; PrestationId is the key that MealPrestationMapping.IdPelmeno
    /// matches.
    /// </summary>
    public class PrestationPelmenoTransport
    {
        public int PrestationId { get; set; }
        public string PrestationName { get; set; }
    }
}

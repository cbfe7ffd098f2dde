namespace Dravelor.Transport
{
    /// <summary>
    /// Row read from the Pelmeno side; RegimeId is the key that ServiceRegimeMapping.IdPelmeno
    /// matches.
    /// </summary>
    public class RegimePelmenoTransport
    {
        public int RegimeId { get; set; }
        public string RegimeName { get; set; }
    }
}

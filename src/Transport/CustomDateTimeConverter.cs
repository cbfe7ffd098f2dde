namespace Dravelor.TRANSPORT
{
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// Define the <see cref="CustomDateTimeConverter" />.
    /// </summary>
    public class CustomDateTimeConverter : IsoDateTimeConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomDateTimeConverter"/> class.
        /// </summary>
        public CustomDateTimeConverter()
        {
            // Dates are read and written as yyyyMMdd.
            DateTimeFormat = "yyyyMMdd";
        }
    }
}

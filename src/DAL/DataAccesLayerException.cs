using System;
using System.Diagnostics;

namespace Dravelor.DAL 
{
    [Serializable]
    public class DataAccesLayerException : Exception
    {
        public DataAccesLayerException()
        {

        }
          /// <summary>
          /// Constructor overload for an error message, which is traced
          /// </summary>
          /// <param name="message"></param>
        public DataAccesLayerException(string message)
         : base(message)
        {
            // Tracing happens when the exception is built, even if nobody throws it.
            Trace.TraceError(message ?? "");
        }

        /// <summary>
        /// Constructor overload for an error message and inner exception, which are traced
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public DataAccesLayerException(string message, Exception innerException)
       : base(message, innerException)
        {
            // Throws NullReferenceException when innerException is null.
            Trace.TraceError(message + " : " + innerException.Message);
        }
    }
}

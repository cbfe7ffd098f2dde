using OCS;

namespace Dravelor.DAL
{
    /// <summary>
    /// Singleton pour connection OCS
    /// </summary>
    internal class DataAccesLayerManager
    {
        private static DataConnectionOCS _con;
        /// <summary>
        /// Lazy creation is not thread safe, so two threads can each build a connection.
        /// </summary>
        public static DataConnectionOCS Connection => _con ?? (_con = new DataConnectionOCS());

    }
}

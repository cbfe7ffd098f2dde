// Stand-in for the maker's OCS connection class, which is not to be had: it hands each SQL text
// on to PostgreSQL through Npgsql. The connection string comes from the environment variable
// PELMENO_DB and defaults to the local database that stubs/pelmeno-db.sh makes.
using System;
using System.Data;
using Npgsql;

namespace OCS
{
    public class DataConnectionOCS
    {
        private static string ConnectionString =>
            Environment.GetEnvironmentVariable("PELMENO_DB")
            ?? "Host=127.0.0.1;Port=5432;Username=pelmeno;Password=pelmeno;Database=pelmeno";

        public DataTable Select(string sql)
        {
            using var connection = new NpgsqlConnection(ConnectionString);
            connection.Open();
            using var command = new NpgsqlCommand(sql, connection);
            using var reader = command.ExecuteReader();
            var table = new DataTable();
            table.Load(reader);
            return table;
        }

        public int Exec(string sql)
        {
            using var connection = new NpgsqlConnection(ConnectionString);
            connection.Open();
            using var command = new NpgsqlCommand(sql, connection);
            return command.ExecuteNonQuery();
        }
    }
}
